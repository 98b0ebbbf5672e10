using UnityEngine;

/// <summary>
/// A trigger volume under its earlier name: the same thing as LU_Trigger (the box of the trigger
/// object, taken when it is made, and the point and box tests on it). The player test takes the
/// older prototype's player (Scratch) instead of reading LM_Global, and tests where the player
/// stands now, on the floor plane (its box, GetBounds, is taken once at load).
/// </summary>
public class Trigger : LU_Trigger
{
	public Trigger(GameObject triggerGameObject) : base(triggerGameObject)
	{
	}

	public bool IsScratchInTrigger(Scratch player)
	{
		return IsPointInTrigger(player.GetPosition(), 1);
	}
}
