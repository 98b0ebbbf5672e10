/*
 * Drives a run of 13 hinged platforms that tip as the player crosses them, each platform turned by
 * its own SigmoidTransform between rotations[0, i] and rotations[1, i]. Walking near startLoc
 * while idle tips platform 0. From then on, each frame a downward raycast finds the platform or
 * hinge under the player: the one behind is raised and the one ahead is lowered. Stepping onto any
 * other collider away from the start lowers every platform back to rotations[0, i]. After the run
 * the transforms are rebuilt. Reaching the last platform ends the run, and the next return to the
 * start resets it. Total time spent on platforms past WARPTIME seconds plays a short hop that
 * carries the player to scratchStartAtTopLoc.
 */
using UnityEngine;

public class PlatformController_script
{
	protected GameObject[] platforms;
	protected GameObject[] hinges;
	protected Quaternion[,] rotations;
	protected SigmoidTransform[] transforms;
	/// <summary>
	/// Per platform, 1 means raised (rotations[0, i]) and 0 means lowered (rotations[1, i]); only
	/// Update and ResetTransforms write it.
	/// </summary>
	protected int[] state;
	protected bool started;
	protected int currTrans;
	protected Vector3 startLoc;
	protected bool resetting;
	protected bool lastOne;
	protected AudioClip platformUp;
	protected AudioClip platformDown;
	protected bool warping;
	protected Vector3 warpStartLoc;
	protected float warpStartTime;
	protected float timeOnPlatform;

	protected GameObject scratchWrapper;
	protected GameObject scratchStartAtTopLoc;
	protected GameObject scratchLoc;

	protected Material[] platformShaders;
	
	protected float WARPTIME = 30;
	
	// Use this for initialization
	public PlatformController_script ()
	{
	}

	// Update is called once per frame
	public void Update ()
	{
		// Every transform is advanced each frame, even while idle, and a platform's sound is cut
		// as soon as its transform stops moving.
		for (int i = 0; i < 13; i++) {
			transforms [i].DoFrame ();
			if (!transforms [i].IsMoving () && platforms [i].audio.isPlaying) {
				platforms [i].audio.Stop ();
			}
		}
		
		UpdateShaders ();
		
		if (warping) {
			// The hop lasts 0.5 seconds: t goes from 0 to 1 over that time and is clamped inside
			// MotionFunction_Parabolic.
			float t = (Time.time - warpStartTime) / 0.5f;
			Vector3 peakOffset = Vector3.up * 5;
			// peakOffset points straight up, so flatOffset ends up zero once its y is cleared and
			// the hop has no sideways part; only yOffset moves the player.
			Vector3 flatOffset = peakOffset;
			flatOffset.y = 0;
			float flatMag = flatOffset.magnitude;
			
			float flatX = flatMag * MotionFunction_Parabolic (t, 0.5f);
			
			flatOffset.Normalize ();
			
			float yPeakMag = peakOffset.y;
			
			
			// 1.1 power is important because of the jump on the platform
			float yOffset = yPeakMag * MotionFunction_Parabolic (t, 1.1f);
			
			scratchWrapper.transform.position = warpStartLoc + flatOffset * flatX + new Vector3 (0, yOffset, 0);
			
			
			// The player shrinks as t grows but never below 0.1: at t = 0.95 the scale would be
			// 0.05 and is held at 0.1.
			float localScale = 1 - t;
			if (localScale < 0.1f) {
				localScale = 0.1f;
			}
			scratchWrapper.transform.localScale = new Vector3 (localScale, localScale, localScale);
			if (t >= 1) {
				// Reposition shell
				float yDiff = warpStartLoc.y - scratchLoc.transform.position.y;
				
				// The player keeps the height it had above scratchLoc when the hop began, now
				// measured from scratchStartAtTopLoc.
				scratchWrapper.transform.position = scratchStartAtTopLoc.transform.position + new Vector3 (0, yDiff, 0);
				scratchWrapper.transform.rotation = scratchStartAtTopLoc.transform.rotation;
				scratchWrapper.transform.localScale = new Vector3 (1, 1, 1);
				FollowScratch_script.followScratch_script.PositionCameraArg (false);
				warping = false;

				// timeOnPlatform is cleared only here, so time spent on platforms adds up across
				// separate runs until a warp fires.
				timeOnPlatform = 0;
			}
		}

		if (resetting) {
			// While resetting, the rest of Update is skipped. Once every transform reports
			// IsAtEnd, CreateTransforms rebuilds them from rotations[0, i] to rotations[1, i],
			// ready for the next start.
			resetting = CheckReset ();
			if (!resetting) {
				CreateTransforms ();
			}
			return;
		}
		
		if (started) {
			string underScratch = UnderScratch ();
			
			int foundIdxAtOrBeforeIdx = -1;
			for (int i = 0; i < 13; i++) {
				// A hit on either the platform or its hinge counts, and the loop stops at the
				// first match, so i is the platform underfoot.
				if (underScratch == platforms [i].name || underScratch == hinges [i].name) {
					timeOnPlatform += Time.deltaTime;
					// This check runs every frame past the limit, so it only starts a warp when
					// none is already running; timeOnPlatform is cleared when the warp ends.
					if(timeOnPlatform > WARPTIME && !warping){
						warping = true;
						warpStartLoc = scratchWrapper.transform.position;
						warpStartTime = Time.time;
					}

					foundIdxAtOrBeforeIdx = i;
					
					// That last one? You get a bonus!
					if (i == 12) {
						lastOne = true;
						started = false;
					}
					break;
				}
			}
			
			// When the raycast hits nothing, for instance mid-jump, underScratch stays empty and
			// no reset happens. The player has to land on some other collider away from the start,
			// before reaching the last platform.
			if (foundIdxAtOrBeforeIdx == -1 && underScratch != "" && !CloseToStart () && !lastOne) {
				resetting = true;
				ResetTransforms ();
				started = false;
				return;
			}
			
			if (foundIdxAtOrBeforeIdx > -1) {
				int idxM1 = foundIdxAtOrBeforeIdx - 1;
				int idxP1 = foundIdxAtOrBeforeIdx + 1;
				
				// Each new SigmoidTransform starts from the platform's current rotation, so a
				// platform caught mid-turn changes direction without snapping.
				if (foundIdxAtOrBeforeIdx > 0 && state [idxM1] == 0) {
					transforms [idxM1] = new SigmoidTransform (platforms [idxM1].transform, platforms [idxM1].transform.rotation, rotations [0, idxM1], 1);	
					transforms [idxM1].StartForward ();
					
					platforms [idxM1].audio.clip = platformUp;
					platforms [idxM1].audio.Play ();
					
					state [idxM1] = 1;	// Small size, aka up
				}
				
				// Only a raised neighbour ahead is lowered; state guards both branches so a
				// platform is not retriggered every frame while the player stands still.
				if (foundIdxAtOrBeforeIdx < 12 && state [idxP1] == 1) {
					
					transforms [idxP1] = new SigmoidTransform (platforms [idxP1].transform, platforms [idxP1].transform.rotation, rotations [1, idxP1], 1);
					transforms [idxP1].StartForward ();
					
					platforms [idxP1].audio.clip = platformDown;
					platforms [idxP1].audio.Play ();
					
					
					state [idxP1] = 0;	// Large size, aka down
				}				
			}
		} else if (CloseToStart ()) {
			// Coming back to the start after the last platform lowers everything and clears
			// lastOne. The run only starts again once that reset finishes and the player is still
			// near the start.
			if (lastOne) {
				// Let's go!
				resetting = true;
				ResetTransforms ();
				lastOne = false;
				return;
			}

			started = true;
			// transforms[0] here is the one built by CreateTransforms, so platform 0 turns from
			// rotations[0, 0] to rotations[1, 0].
			transforms [0].StartForward ();
	
			platforms [0].audio.clip = platformDown;
			platforms [0].audio.Play ();
			currTrans = 0;
			state [0] = 0;	// 0 will ensure that it goes 0 to 2 in the "if" statement above
		}
	}

	protected bool CloseToStart ()
	{
		Vector3 fromStart = GB.scratchWrapper.transform.position - startLoc;
		float sqrMag = fromStart.sqrMagnitude;
		// Comparing squared length avoids a square root; the player counts as near the start
		// within 7 units (49 squared).
		if (sqrMag < 7 * 7) {
			return true;
		}
		
		return false;
	}

	protected string UnderScratch ()
	{
		string underScratch = "";
		RaycastHit hit;
		// The ray starts at the player and reaches at most 2 units down.
		if (Physics.Raycast (GB.scratchWrapper.transform.position, Vector3.down, out hit, 2)) {
			underScratch = hit.collider.name;
		}

		return underScratch;
	}

	protected void CreateTransforms ()
	{
		for (int i = 0; i < 13; i++) {
			// The SigmoidTransform constructor snaps each platform to rotations[0, i] at once.
			transforms [i] = new SigmoidTransform (platforms [i].transform
                , rotations [0, i]
                , rotations [1, i]
                , 1);
		}
	}
	
	protected void ResetTransforms ()
	{
		for (int i = 0; i < 13; i++) {
			state [i] = 1;
			// All platforms are sent from their current rotation back to rotations[0, i] and
			// marked raised.
			transforms [i] = new SigmoidTransform (platforms [i].transform, platforms [i].transform.rotation, rotations [0, i], 1);
			transforms [i].StartForward ();
			
			// Only make a noise if stairs are falling
			if (platforms [i].transform.rotation != rotations [0, i]) {
				platforms [i].audio.clip = platformUp;
				platforms [i].audio.Play ();
			}
		}
	}
	
	protected bool CheckReset ()
	{
		// True while any platform is still turning, which keeps Update in the resetting branch.
		for (int i = 0; i < 13; i++) {
			if (!transforms [i].IsAtEnd ()) {
				return true;
			}
		}
		
		return false;
	}

	protected void UpdateShaders ()
	{
		for (int i = 0; i < 13; i++) {
			
			// The tilt around z is clamped to 0–75 degrees and scaled to 0–1 for the shader: 30
			// degrees gives 30 / 75 = 0.4.
			float t = platforms [i].transform.rotation.eulerAngles.z;
			if (t < 0) {
				t = 0;
			}
			if (t > 75) {
				t = 75;
			}
			t /= 75;
			
			platformShaders [i].SetFloat ("_BlendFactor", t);
			hinges [i].renderer.material.SetFloat ("_BlendFactor", t);
		}
	}

	protected float MotionFunction_Parabolic (float x, float powerFactor)
	{
		// x is clamped to 0–1 and raised to powerFactor; a power above 1 keeps the result below x,
		// for example 0.5 to the 1.1 is about 0.467.
		if (x < 0) {
			x = 0;
		}
		if (x > 1) {
			x = 1;
		}
		return Mathf.Pow (x, powerFactor);
	}
}
