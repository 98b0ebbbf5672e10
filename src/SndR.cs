/*
 * Static R holds the sound asset component registered in its Awake.
 */
using UnityEngine;

public class SndR : SoundAssets_Ruins_script {

	public static SoundAssets_Ruins_script R;
}
