using UnityEngine;

/// <summary>
/// Pickup frame of the game HUD. Setting lowerPickupFrame asks TAWindowBase to take it down.
/// </summary>
public class GameHUD_Pickups
{
	public static bool lowerPickupFrame;
	public static int numPickedUp;		// picked up and not thrown away (a hit gives it back)
	public static int numThrown;		// thrown and hit

	// Enough picked up: one for each of the timeser's tiles.
	public static bool AllPickupUp()
	{
		return numPickedUp == LevelControl_script.GetTimeser();
	}
}
