/*
 * Declares a class with no state and only an empty constructor.
 */
using UnityEngine;

public class ThoughtParticleSystem_script {

//Construction/Destruction
	public ThoughtParticleSystem_script() {}

}
