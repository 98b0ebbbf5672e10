using UnityEngine;

/// <summary>
/// Helpers of the older "TA" layer.
/// </summary>
internal class TAUtils
{
	/// <summary>
	/// Eases t (0 to 1) in and out under constant acceleration: shape is the part of the way
	/// spent speeding up and, at the end, slowing down (0 to 0.5). This is LU_Curve_Sigmoid.
	/// </summary>
	public static float AcceleratedMotion(float t, float shape)
	{
		LU_Curve_Sigmoid curve = new LU_Curve_Sigmoid();
		curve.shape = shape;
		return curve.Sample(t);
	}
}
