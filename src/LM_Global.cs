using UnityEngine;

/// <summary>
/// Holds the objects and flags that the L-layer classes share: the camera and the player built at
/// the start, whether this is a debug build, and whether a game server is in use (set when the
/// play level is read).
/// </summary>
internal class LM_Global
{
	public static L1_Camera camera;
	public static L1_Scratch scratch;
	public static bool debugBuild = false;
	public static bool online = false;
}
