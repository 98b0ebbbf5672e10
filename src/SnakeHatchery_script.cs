/*
 * Declares a class with no state and only an empty constructor.
 */
using UnityEngine;

public class SnakeHatchery_script {
//Construction/Destruction
	public SnakeHatchery_script() {}

}
