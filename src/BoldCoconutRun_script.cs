/*
 * Declares an empty class with only a parameterless constructor.
 */
using UnityEngine;

public class BoldCoconutRun_script {
	public BoldCoconutRun_script() {
	}
}
