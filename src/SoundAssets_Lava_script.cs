using UnityEngine;

/// <summary>
/// Clip registry of the Lava world's sounds, set in the inspector; Awake publishes this instance
/// through SndL.L.
/// </summary>
public class SoundAssets_Lava_script : MonoBehaviour
{
	public	AudioClip		lavaFlowBubbly;
	public	AudioClip		lavaFlow1;
	public	AudioClip		flameThrower;

	public void Awake()
	{
		SndL.L = this;
	}
}
