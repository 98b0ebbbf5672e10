/*
 * Lowers 11 step objects in stages and can send them all back up to where they began.
 * InitAfterSettingPublicVariables must run after steps is filled: it records the starting
 * positions and builds a looping stair sound. Each StepDown moves the first cutoff steps one unit
 * down and advances location. StartOver returns every step to its recorded start. While the steps
 * are rising, DoFrame lifts the player to keep it 0.15 units above the surface below.
 */
using UnityEngine;
using System;

public class TempleStairs
{
	protected const int NUMSTEPS = 11;
	public GameObject[] steps;
	protected Vector3[] startLocations;
	protected Vector3[] currEnd;
	protected Vector3[] currStart;
	protected int location;
	protected int cutoff;
	protected Vector3 stepDistance;
	protected Transform01[] currTransforms;
	protected bool goingUp;
	protected GameObject audioLocs;
	protected AudioSource audio;
	protected bool playedEnd;
	
	
	// Use this for initialization
	public TempleStairs ()
	{
		_TempleStairs ();
	}
	
	// Update is called once per frame
	public void DoFrame ()
	{
		_DoFrame ();
	}
	
	public void InitAfterSettingPublicVariables ()
	{
		_InitAfterSettingPublicVariables ();
	}
	
	public void StartOver ()
	{
		_StartOver ();
	}
	
	public void StepDown ()
	{
		_StepDown ();
	}
	
	public bool FinishedStep ()
	{
		return _FinishedStep ();
	}
	
	public bool AtBottom ()
	{
		// Following cutoff through StepDown, location reaches 9 just as cutoff falls to 1, so this
		// is the final step; the sound object is destroyed here.
		if (location == NUMSTEPS - 2 && FinishedStep ()) {
			UnityEngine.Object.Destroy (audioLocs);
			return true;
		}
		return false;
	}

	public bool GoingUp ()
	{
		return goingUp;
	}

	public bool FinishedMiniBoss ()
	{
		if (location == 4) {
			return true;
		}
		return false;
	}
	
	//----------------------------
	
	protected void _TempleStairs ()
	{
	}
	
	protected void _DoFrame ()
	{
		if (currTransforms == null) {
			return;
		}
		
		// Only the first cutoff steps are advanced. The end sound plays once per descent, when
		// step 0 finishes while going down; StepDown clears playedEnd for the next step.
		for (int i = 0; i < cutoff; i++) {
			float isDone = currTransforms [i].DoFrame ();
			if (isDone == 1) {
				audio.Stop ();
				if (!goingUp && !playedEnd && i == 0) {
					AudioSource.PlayClipAtPoint (SndR.R.miniBossDStairsDone, audioLocs.transform.position);
					playedEnd = true;
				}
			}
		}
		
		if (_FinishedStep ()) {
			goingUp = false;
		}
		
		RaycastHit hit;
		// The ray starts 1 unit above the player and reaches 5 units down. If the player is 0.05
		// above the hit, it is moved up 0.1 to reach 0.15.
		if (goingUp && Physics.Raycast (GB.scratchWrapper.transform.position + Vector3.up, Vector3.down, out hit, 5f)) {
			float height = GB.scratchWrapper.transform.position.y - hit.point.y;
			if (height < 0.15f) {
				WalkScratch_script.controller.Move (Vector3.up * (0.15f - height));
			}
		}
	}
	
	protected void _InitAfterSettingPublicVariables ()
	{
		startLocations = new Vector3[NUMSTEPS];
		currStart = new Vector3[NUMSTEPS];
		currEnd = new Vector3[NUMSTEPS];
		for (int i = 0; i < NUMSTEPS; i++) {
			startLocations [i] = steps [i].transform.position;
			currStart [i] = steps [i].transform.position;
			currEnd [i] = steps [i].transform.position;
		}
		cutoff = NUMSTEPS;
		
		audioLocs = new GameObject ("Stair Sounds");
		audio = (AudioSource)audioLocs.AddComponent (typeof(AudioSource));
		audio.loop = true;
		audio.playOnAwake = false;
		audio.clip = SndR.R.miniBossDStairs;
		audio.rolloffFactor = 0.5f;
		
		playedEnd = false;
		
		stepDistance = Vector3.down;
		goingUp = false;
	}
	
	protected void _StartOver ()
	{
		// At location 0 the steps have not moved, so nothing is started.
		if (location == 0) {
			return;
		}
		
		for (int i = 0; i < NUMSTEPS; i++) {
			currStart [i] = steps [i].transform.position;
		}
		currEnd = new Vector3[NUMSTEPS];
		// currEnd gets a copy rather than startLocations itself. StepDown later makes currStart
		// this same array, and the loop above would then overwrite the recorded start positions.
		Array.Copy (startLocations, currEnd, startLocations.Length);
		
		currTransforms = null;
		
		currTransforms = new Transform01[NUMSTEPS];
		for (int i = 0; i < NUMSTEPS; i++) {
			currTransforms [i] = new Transform01 (steps [i].transform
				, currStart [i]
				, currEnd [i]
				, location);
			currTransforms [i].StartForward ();
		}
		
		audio.Play ();
		
		location = 0;
		cutoff = NUMSTEPS;
		goingUp = true;
	}
	
	protected void _StepDown ()
	{
		
		
		// Trace from cutoff 11: location 0 keeps 11, location 1 drops to 8, and each later step
		// drops 1. Location 8 brings cutoff to 1, and that last move is shortened to 0.9 units.
		if (location == 1) {
			cutoff -= 3;
		} else if (location > 1) {
			cutoff--;
		}
		
		currTransforms = new Transform01[NUMSTEPS];
		// currStart takes over the previous end array, so each step starts where the last one
		// stopped.
		currStart = currEnd;
		currEnd = new Vector3[NUMSTEPS];
		Vector3 localStepDistance = stepDistance;
		if (cutoff == 1) {
			localStepDistance *= 0.9f;
		}
		
		for (int i = 0; i < cutoff; i++) {
			currEnd [i] = currStart [i] + localStepDistance;
			currTransforms [i] = new Transform01 (steps [i].transform
				, currStart [i]
				, currEnd [i]
				, 1f);
			currTransforms [i].StartForward ();
		}
		
		playedEnd = false;
		audio.Play ();
		location++;
	}
	
	protected bool _FinishedStep ()
	{
		// With no transforms yet, the stairs count as finished; only the first cutoff steps are
		// checked, and a finished check also clears goingUp.
		if (currTransforms == null) {
			return true;
		}
		
		for (int i = 0; i < cutoff; i++) {
			if (!currTransforms [i].IsAtEnd ()) {
				return false;
			}
		}
		
		goingUp = false;
		return true;
	}
}
