using UnityEngine;

/// <summary>
/// Pickup frame of the game HUD. Setting lowerPickupFrame asks TAWindowBase to take it down.
/// </summary>
public class GameHUD_Pickups
{
	public static bool lowerPickupFrame;
}
