using UnityEngine;

/// <summary>
/// One rock of the final boss (rocky), lying where it fell. InitiateGather sends it flying, after
/// a short random wait, in an arc to its place in the assembled boss (targetCenter, the centre of
/// its bounds, and targetRotation), which moves with the boss; ResetPosition lays it back where
/// it lay.
/// </summary>
public class RockyPiece
{
	public Vector3 targetCenter;
	public Quaternion targetRotation;

	protected GameObject piece;
	protected Vector3 bossStart;		// the boss's position when the targets were taken
	protected Vector3 offset;
	protected Vector3 startPosition;
	protected Quaternion startRotation;
	protected Vector3 flightStartCenter;
	protected float gatherStartTime;
	protected bool gathering;

	protected const float flightTime = 2.0f;
	protected const float maxWait = 1.5f;
	protected const float arcHeight = 4.0f;

	public RockyPiece(GameObject _piece, Vector3 bossPosition, Vector3 _offset)
	{
		piece = _piece;
		bossStart = bossPosition;
		offset = _offset;
		startPosition = piece.transform.position;
		startRotation = piece.transform.rotation;
		gathering = false;
	}

	public string GetName()
	{
		return piece.name;
	}

	public void InitiateGather()
	{
		gathering = true;
		gatherStartTime = Time.time + Random.value * maxWait;
		flightStartCenter = Center();
	}

	// Moves the piece on its flight; 1 once it is in its place, 0 before.
	public int DoFrame(Vector3 bossPosition)
	{
		if (!gathering)
			return 0;
		float t = (Time.time - gatherStartTime) / flightTime;
		if (t < 0)
			t = 0;
		if (t > 1)
			t = 1;
		Vector3 target = targetCenter + (bossPosition - bossStart) + offset;
		Vector3 center = Vector3.Lerp(flightStartCenter, target, t) + Vector3.up * (arcHeight * 4 * t * (1 - t));
		piece.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
		piece.transform.position += center - Center();
		return (t == 1) ? 1 : 0;
	}

	public void ResetPosition()
	{
		gathering = false;
		piece.transform.position = startPosition;
		piece.transform.rotation = startRotation;
	}

	protected Vector3 Center()
	{
		return piece.renderer.bounds.center;
	}
}
