using UnityEngine;

public class ArrowRotation_script : MonoBehaviour {

	public ArrowRotation_script () {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// 144 degrees per second about local X, so one full turn takes 2.5 seconds regardless of
		// frame rate.
		transform.rotation *= Quaternion.Euler(144 *Time.deltaTime,0,0);
	}
}
