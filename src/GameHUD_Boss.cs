using UnityEngine;

/// <summary>
/// Boss frame of the game HUD. Setting lowerFrame asks TAWindowBase to take it down.
/// </summary>
public class GameHUD_Boss
{
	public static bool lowerFrame;
}
