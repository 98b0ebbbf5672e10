using UnityEngine;

/// <summary>
/// Base of the levels' frame-rate strategies: FPSControl_script.basketSpecificFPSControlScript is
/// the level's one, whose ModifyFPSStrategyLevel lowers (false) or raises (true) the detail one
/// step. The base has no step to take, so it reports that nothing changed.
/// </summary>
public class FPSBasketControl_script : MonoBehaviour
{
	public virtual bool ModifyFPSStrategyLevel(bool increase)
	{
		return false;
	}
}
