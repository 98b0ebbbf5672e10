/*
 * Holds audio clips, textures, a font and movies assigned in the inspector and has no per-frame
 * behaviour of its own; window classes such as WorldOption read them as fields of WA.S, e.g.
 * overButton1Asset on hover and buttonPress1Asset on click.
 */
using UnityEngine;

/// <summary>
/// Asset holder of the shell and the TA windows, set in the inspector. SynchronizedAwake
/// publishes the scene's instance through WA.S before any window reads its assets.
/// </summary>
public class ShellWindows_script : MonoBehaviour
{
	public	AudioClip		escapeAsset;
	public	AudioClip		buttonPress1Asset;
	public	AudioClip		buttonPress2Asset;
	public	AudioClip		buttonPress3Asset;
	public	AudioClip		overButton1Asset;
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
	public	Texture2D		mousePointerAsset;
	/// <summary>
	/// Each button has three textures: normal, mouse-over and pressed.
	/// </summary>
	public	Texture2D		button_YesAsset, button_YesOverAsset, button_YesDownAsset;
	public	Texture2D		button_NoAsset, button_NoOverAsset, button_NoDownAsset;
	public	Font			fontArial_NarrowBold32Black;

	// The recycle screens (RecycleFrame2 three worlds, RecycleFrame four).
	public	Texture2D		recycleFrameAsset, recycleFrameAsset2, recycleBackgroundAsset, mapAvailableInUpgradeAsset;
	/// <summary>
	/// WorldOption shows the On texture while the mouse is over its button and the Off texture
	/// otherwise.
	/// </summary>
	public	Texture2D		recycleButtonDungeonOnAsset, recycleButtonDungeonOffAsset, recycleScreenshotDungeonAsset;
	public	Texture2D		recycleButtonMachineOnAsset, recycleButtonMachineOffAsset, recycleScreenshotMachineAsset;
	public	Texture2D		recycleButtonLavaOnAsset, recycleButtonLavaOffAsset, recycleScreenshotLavaAsset;
	public	Texture2D		recycleButtonRuinsOnAsset, recycleButtonRuinsOffAsset, recycleScreenshotRuinsAsset;
	public	Texture2D		recycleButtonLoadOnAsset, recycleButtonLoadOffAsset;
	public	MovieTexture	movieTexture_Dungeon, movieTexture_Machine, movieTexture_Lava, movieTexture_Ruins;

	public static void SynchronizedAwake()
	{
		// FindObjectOfType returns just one instance when the scene has several and null when it
		// has none, so the scene should hold exactly one before windows read WA.S.
		WA.S = (ShellWindows_script)FindObjectOfType(typeof(ShellWindows_script));
	}
}
