using UnityEngine;

/// <summary>
/// The motion of a sliding bridge or platform.
/// </summary>
public class Drawbridge_Machine_script : MonoBehaviour
{
	/// <summary>
	/// Share of the way covered (0 to 1) at a share of the slide's time (0 to 1): it speeds up over
	/// the first half and slows down over the second, reaching exactly 1 at the end.
	/// </summary>
	public static float ComputePositionPercentage(float timePercentage)
	{
		return TAUtils.AcceleratedMotion(timePercentage, 0.5f);
	}
}
