using UnityEngine;

/// <summary>
/// Boulders rolling through one hall or gazebo of the Ruins. runIdx (0 to 2) is hall and gazebo A
/// to C, which the level keeps shown while the run is on. Each boulder rolls down under physics
/// from where the level put it and is put back there every rollTime seconds to roll again; one
/// that meets the player knocks it back, as the goo does. TurnOff stops them where they stand.
/// </summary>
public class BoulderRun
{
	public int runIdx;

	protected GameObject[] boulders;
	protected Vector3[] starts;
	protected float startTime;
	protected bool off;
	protected const float rollTime = 6.0f;

	public BoulderRun(int _runIdx, GameObject[] _boulders)
	{
		runIdx = _runIdx;
		boulders = _boulders;
		starts = new Vector3[boulders.Length];
		for (int i = 0; i < boulders.Length; i++)
		{
			starts[i] = boulders[i].transform.position;
			if (boulders[i].rigidbody == null)
				boulders[i].AddComponent(typeof(Rigidbody));
		}
		startTime = Time.time;
	}

	public void DoFrame()
	{
		if (off)
			return;

		bool restart = Time.time - startTime >= rollTime;
		if (restart)
			startTime = Time.time;

		for (int i = 0; i < boulders.Length; i++)
		{
			Rigidbody body = boulders[i].rigidbody;
			if (restart)
			{
				boulders[i].transform.position = starts[i];
				body.velocity = Vector3.zero;
				AudioSource.PlayClipAtPoint(SndR.R.boulderRoll, starts[i]);
			}

			if (!WalkScratch_script.blasted
				&& LU_Trigger.DoTheseBoundsIntersect(boulders[i].renderer.bounds, GB.scratchWrapper.collider.bounds))
			{
				WalkScratch_script.blasted = true;
				WalkScratch_script.hitVec = new Vector3(body.velocity.x, 0, body.velocity.z).normalized;
				AudioSource.PlayClipAtPoint(SndR.R.boulderHitScratch, boulders[i].transform.position);
			}
		}
	}

	public void TurnOff()
	{
		off = true;
		foreach (GameObject boulder in boulders)
			boulder.rigidbody.isKinematic = true;
	}
}
