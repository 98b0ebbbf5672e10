using UnityEngine;

/// <summary>
/// Static access point for the Lava world's sound clips.
/// </summary>
public class SndL : SoundAssets_Lava_script
{
	public static	SoundAssets_Lava_script		L;
}
