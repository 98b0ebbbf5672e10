using UnityEngine;

/// <summary>
/// Static access point for the Machine world's sound clips.
/// </summary>
public class SndM : SoundAssets_Machine_script
{
	public static	SoundAssets_Machine_script		M;
}
