using UnityEngine;

/// <summary>
/// Coconuts rolling down one hall of the Ruins. runIdx (0 to 2) is hall and gazebo A to C, which
/// the level keeps shown while the run is on. The coconuts take turns along the hall's locators,
/// from the first to the last in rollTime seconds each, and start again from the first; one that
/// meets the player knocks it back, as the goo does. flash is the hit flash the level hands over.
/// </summary>
public class CoconutRun
{
	public int runIdx;
	public Texture2D flash;

	protected GameObject[] rollers;
	protected GameObject[] locs;
	protected AudioClip hitClip;
	protected float startTime;
	protected bool off;
	protected const float rollTime = 4.0f;

	public CoconutRun(int runIdx, GameObject[] coconuts, GameObject[] hallLocs)
		: this(runIdx, coconuts, hallLocs, SndR.R.coconutHit)
	{
	}

	public CoconutRun(int _runIdx, GameObject[] _rollers, GameObject[] _locs, AudioClip _hitClip)
	{
		runIdx = _runIdx;
		rollers = _rollers;
		locs = _locs;
		hitClip = _hitClip;
		startTime = Time.time;
	}

	public void DoFrame()
	{
		if (off)
			return;

		for (int i = 0; i < rollers.Length; i++)
		{
			// Each roller is a share i/n of a roll behind the first.
			float t = ((Time.time - startTime) / rollTime + (float)i / rollers.Length) % 1.0f;
			float along = t * (locs.Length - 1);
			int seg = (int)along;
			Vector3 from = locs[seg].transform.position;
			Vector3 to = locs[seg + 1].transform.position;
			rollers[i].transform.position = Vector3.Lerp(from, to, along - seg);

			if (!WalkScratch_script.blasted
				&& LU_Trigger.DoTheseBoundsIntersect(rollers[i].renderer.bounds, GB.scratchWrapper.collider.bounds))
			{
				WalkScratch_script.blasted = true;
				WalkScratch_script.hitVec = (to - from).normalized;
				WalkScratch_script.hitVec.y = 0;
				AudioSource.PlayClipAtPoint(hitClip, rollers[i].transform.position);
			}
		}
	}

	public void TurnOff()
	{
		off = true;
	}
}
