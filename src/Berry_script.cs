/*
 * Declares an empty class with only a parameterless constructor.
 */
using UnityEngine;

public class Berry_script {
	public Berry_script() {
	}
}
