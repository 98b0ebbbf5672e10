using UnityEngine;

/// <summary>
/// Static access point for the common sound clips.
/// </summary>
public class SndC : SoundAssets_Common_script
{
	public static	SoundAssets_Common_script		C;
}
