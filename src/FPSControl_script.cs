using UnityEngine;

/// <summary>
/// Measures the frame rate, which the level scripts read through fps, and keeps it in the level's
/// band (lowerLimit to upperLimit): below it the level's strategy (basketSpecificFPSControlScript)
/// lowers the detail one step, above it raises it one step, then waits the strategy's delay
/// before the next step.
/// </summary>
public class FPSControl_script : MonoBehaviour
{
	public static float fps;
	public static float lowerLimit;
	public static float upperLimit;
	public static float delayInSecondsForNextPossibleLevelChange;
	public static FPSBasketControl_script basketSpecificFPSControlScript;

	protected float nextChangeTime;

	public void Update()
	{
		fps = 1.0f / Time.smoothDeltaTime;
		if (basketSpecificFPSControlScript == null || Time.time < nextChangeTime)
			return;
		if (fps < lowerLimit || fps > upperLimit)
		{
			basketSpecificFPSControlScript.ModifyFPSStrategyLevel(fps > upperLimit);
			nextChangeTime = Time.time + delayInSecondsForNextPossibleLevelChange;
		}
	}
}
