using UnityEngine;

/// <summary>
/// A torch flame. It starts its looping light sound once, and again after startedLightSound is
/// cleared (as when the flame is moved to the other level of detail).
/// </summary>
public class Torch_script : MonoBehaviour
{
	public bool startedLightSound;

	public void Update()
	{
		if (startedLightSound || audio == null) return;
		audio.loop = true;
		audio.Play();
		startedLightSound = true;
	}
}
