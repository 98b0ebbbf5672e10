using UnityEngine;

/// <summary>
/// Health frame of the game HUD. Setting lowerFrame asks TAWindowBase to take it down.
/// </summary>
public class GameHUD_Health
{
	public static bool lowerFrame;
}
