using UnityEngine;

/// <summary>
/// Measures the frame rate, which the level scripts read through fps.
/// </summary>
public class FPSControl_script : MonoBehaviour
{
	public static float fps;

	public void Update()
	{
		fps = 1.0f / Time.smoothDeltaTime;
	}
}
