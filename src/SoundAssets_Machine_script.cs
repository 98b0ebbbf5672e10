using UnityEngine;

/// <summary>
/// Clip registry of the Machine world's sounds (the Rock Tower and the Ruins falls use it too), set
/// in the inspector; Awake publishes this instance through SndM.M.
/// </summary>
public class SoundAssets_Machine_script : MonoBehaviour
{
	public	AudioClip		waaah;

	public void Awake()
	{
		SndM.M = this;
	}
}
