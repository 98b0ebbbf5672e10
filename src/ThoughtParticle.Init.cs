using UnityEngine;

/// <summary>
/// The constructor half of ThoughtParticle: a white particle at the cloud's corner, one second
/// long, starting now; its system then sets its extents, route and times.
/// </summary>
public partial class ThoughtParticle
{
	protected void _ThoughtParticle()
	{
		lowerLft = Vector3.zero;
		forward = Vector3.forward;
		up = Vector3.up;
		right = Vector3.right;
		offsetStart = Vector3.zero;
		offsetEnd = Vector3.zero;
		sizeStart = 1.0f;
		sizeEnd = 1.0f;
		duration = 1.0f;
		color = Color.white;
		startTime = Time.time;
		zTest = false;
		extents = Vector3.one;
	}
}
