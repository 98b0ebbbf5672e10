using UnityEngine;

/// <summary>
/// Asset holder of the shell and the TA windows, set in the inspector. SynchronizedAwake
/// publishes the scene's instance through WA.S before any window reads its assets.
/// </summary>
public class ShellWindows_script : MonoBehaviour
{
	public	AudioClip		escapeAsset;
	public	AudioClip		buttonPress3Asset;
	public	AudioClip		stoneBounce1Asset;
	public	AudioClip		stoneBounce2Asset;
	public	AudioClip		stoneBounce3Asset;
	public	AudioClip		stoneBounce4Asset;
	public	AudioClip		stoneBounce5Asset;
	public	AudioClip		stoneBounce6Asset;
	public	AudioClip		stoneBounce7Asset;
	public	AudioClip		stoneBounce8Asset;
	public	AudioClip		stoneBounce9Asset;
	public	AudioClip		stoneBounce10Asset;

	public	Texture2D		solidColorBlackAsset;
	public	Texture2D		resultsPanelAsset;

	public static void SynchronizedAwake()
	{
		WA.S = (ShellWindows_script)FindObjectOfType(typeof(ShellWindows_script));
	}
}
