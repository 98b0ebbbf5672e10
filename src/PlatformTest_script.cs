/*
 * Lets a tester tilt this object with page up and page down, at 40 degrees per second between 0
 * and 75 degrees, about the forward axis it had at Start. Left and right change brightness between
 * 0.25 and 0.75. Both global lightmap shader values are set to 0 each frame.
 */
using UnityEngine;

public class PlatformTest_script : MonoBehaviour
{
	public float angle;
	public float brightness;
	
	protected Quaternion initialRotation;
	protected Vector3 axis;

	// Use this for initialization
	public void Start ()
	{
		initialRotation = transform.rotation;
		// The axis is taken once in world space, so later rotations do not change the axis being
		// turned around.
		axis = transform.TransformDirection (Vector3.forward);
		angle = 0;
		brightness = 0.25f;
	}

	// Update is called once per frame
	public void Update ()
	{
		if (Input.GetKey ("page up")) {
			angle += Time.deltaTime * 40;
		}
		if (Input.GetKey ("page down")) {
			angle -= Time.deltaTime * 40;
		}
		
		if (angle < 0) {
			angle = 0;
		}
		if (angle > 75) {
			angle = 75;
		}
		
		if (Input.GetKey ("right")) {
			brightness += Time.deltaTime * 0.25f;
		}
		if (Input.GetKey ("left")) {
			brightness -= Time.deltaTime * 0.25f;
		}
		if (brightness < 0.25f) {
			brightness = 0.25f;
		}
		if (brightness > 0.75f) {
			brightness = 0.75f;
		}
		
		Shader.SetGlobalFloat ("_LightmapBlendFactor", 0);
		Shader.SetGlobalFloat ("_LightmapBlendBrightness", 0);
		
		// The rotation is rebuilt from initialRotation every frame, so angle is an absolute tilt
		// and does not build up.
		transform.rotation = Quaternion.AngleAxis (angle, axis) * initialRotation;
	}
}
