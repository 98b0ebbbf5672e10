/*
 * Declares a class with no state and only an empty constructor.
 */
using UnityEngine;

public class Snake_script {
//Construction/Destruction
	public Snake_script() {}

}
