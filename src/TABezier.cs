using UnityEngine;

/// <summary>
/// A cubic Bézier curve through four control points (start, two pulls, end), as the aimed throws
/// of the berries and spheres follow it. DoFrame traces the curve last evaluated, for debugging.
/// </summary>
public class TABezier
{
	protected Vector3[] lastControlPoints;

	public TABezier()
	{
		lastControlPoints = null;
	}

	// The point at t (0 at the start, 1 at the end) of the curve of the four control points.
	public Vector3 Eval(Vector3[] cps, float t)
	{
		lastControlPoints = cps;
		float u = 1f - t;
		return cps[0] * (u * u * u) + cps[1] * (3f * u * u * t) + cps[2] * (3f * u * t * t) + cps[3] * (t * t * t);
	}

	public void DoFrame()
	{
		if (lastControlPoints == null)
			return;
		Vector3[] cps = lastControlPoints;
		Vector3 from = cps[0];
		for (int i = 1; i <= 10; i++)
		{
			Vector3 to = Eval(cps, i / 10f);
			Debug.DrawRay(from, to - from, Color.white);
			from = to;
		}
	}
}
