using UnityEngine;

/// <summary>
/// Fading of the player (the _ScratchAlphaFac shader value). Each level starts it fully opaque.
/// </summary>
public class AttenuateScratch_script : MonoBehaviour
{
	public static void SynchronousAwake()
	{
		Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f);
	}
}
