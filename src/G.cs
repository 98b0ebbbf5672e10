using UnityEngine;

/// <summary>
/// Globals of the older "TA" layer: the constants that L1_Camera reads, and the player, camera and
/// start world that the boot scene sets up for the levels (Whack).
/// </summary>
internal class G
{
	/// <summary>
	/// The layer of the aiming reticle, which camera rays skip. A user layer that no script
	/// puts scenery on (walls and numerals use 11, torches 12, falling blocks 13).
	/// </summary>
	public const int RETICLE_LAYER = 10;

	// Character states for the camera. Exploring is the plain state, 0.
	public const int TALK_EXPLORE = 0;
	public const int TALK_PROJECT = 1;
	public const int TALK_FULSCREEN = 2;

	public enum GameWorldsEnum { EDITOR_VIEW, WHACKAMOLE }

	/// <summary>
	/// The world the boot scene starts; EDITOR_VIEW until a level loaded without it names itself.
	/// </summary>
	public static GameWorldsEnum startWorld = GameWorldsEnum.EDITOR_VIEW;

	public static Scratch player;
	public static TACamera cam;
}
