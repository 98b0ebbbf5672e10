/*
 * Drives one berry object through a frame-by-frame state machine kept in mode: it is launched with
 * physics, grows, shakes on landing and wanders between random goals. Touching the scratchWrapper
 * object picks it up and fades it out; a thrown berry can instead follow a Bezier curve to a snake
 * target. Callers construct it, call Launch or Throw to start a phase, then call DoFrame every
 * update and DoPostRenderFrame after rendering. The helpers share Time.time stamps (launchTime,
 * throwTime, startTime, goalStartTime, shakeStartTime), so each phase depends on the stamp its
 * entry method set. The eye child shows the motion, while berryGameObject carries the rigidbody
 * and collider.
 */
using UnityEngine;
using System.Collections;

public class Berry
{
	/// <summary>
	/// When true, LaunchBerry clamps the sideways factor u to at least -0.2 and slows launches
	/// whose u is above 0.5.
	/// </summary>
	public bool smallArena;
	/// <summary>
	/// Texture handed to each BerryPickup created on pickup.
	/// </summary>
	public Texture2D berryFlash;
	protected int				mode; //-1 = sitting, 0 = launched, 1 = touched, 2 = not occupied, 3 = thrown, 4 = in transit, 5 = hit, 6 = timeout
	protected GameObject                  berryGameObject;
	/// <summary>
	/// Entries are cast to GameObject; the Collider of each active entry is set to ignore the berry
	/// at launch and the eye when thrown.
	/// </summary>
	protected ArrayList ignoreColliderListForBerries;
	protected float				startTime;
	protected float				launchTime;
	protected float				throwTime;
	protected float				throwDuration;
	protected float				throwStopEarlyTime; //how far in time do we should stop drawing the berry on the journey
	/// <summary>
	/// Multiplier for the voiced and floated number: timesee times the current pickup or throw
	/// count.
	/// </summary>
	protected int    timesee;
	protected FactFloater      factFloater;  //the 213 kind of thing that flys away when a berry is picked up.
	protected FactFloater      factFloater2; //see comments in DoFrame one mode = 4.
	protected GameObject		numberBillboard;
	
	protected Vector3			throwStartLocation;
	protected Vector3			throwStopLocation;
	protected SnakeHatchery		snake;
	protected FactTiles			factTiles;
	protected TABezier			bezier;
	/// <summary>
	/// Control points start, cp1, cp2 and end, built by the snake ThrowBerry overload and evaluated
	/// in mode 4.
	/// </summary>
	protected Vector3[]			cps;
	/// <summary>
	/// Base size factor; a launch starts at .25*.25*berryScale and ScaleUp grows it to
	/// .25*berryScale.
	/// </summary>
	protected float				berryScale;
	protected DropShadow		dropShadow;
	protected bool				drawDropShadow;
	protected BerrySplat		berrySplat = null;
	protected float				berryRadius;
	/// <summary>
	/// Time.time after which the next blink may start; after each blink it is set 1.5 to 3.5 s
	/// ahead.
	/// </summary>
	protected float blinkTime;
	protected Renderer          meshRend;
	
	//EYE
	protected GameObject eye;
	/// <summary>
	/// Target the berry rolls toward; CloseToGoal compares against it ignoring height.
	/// </summary>
	protected Vector3		goal;
	protected Quaternion 	goalRotation;
	protected Quaternion 	startRotation;
	protected float			goalStartTime;
	protected bool			firstGoal;
	protected bool			shaking;
	protected bool			doneShaking;
	protected float			shakeStartTime;
	/// <summary>
	/// Offset of the eye from the body when a new goal is chosen; InterpolateEye blends it to zero
	/// during the first half second.
	/// </summary>
	protected Vector3		startEyePosition;
	protected GameObject shell;
    protected GameObject eyeAnimation;
	protected int                     numberToVoice;
	protected AudioUtils_script audioUtilsScript;
  	protected BerryPickup       berryPickup = null;

	protected GameObject[] colliderObjs;
	/// <summary>
	/// Set for each new goal so the rolling sound starts once when movement begins.
	/// </summary>
	protected bool			startMove;
	/// <summary>
	/// Marks that the ignore call against scratchWrapper's collider was made during this launch;
	/// cleared on pickup.
	/// </summary>
	protected bool			ignoreCollision;
	
	/// <summary>
	/// The public members only forward to the protected implementations below.
	/// </summary>
	public Berry (GameObject template, ArrayList _ignoreColliderListForBerries, int _timesee, GameObject _numberBillboard,
      GameObject[] _colliderObjs) { _Berry(template, _ignoreColliderListForBerries, _timesee, _numberBillboard, _colliderObjs); }
	
	public int DoFrame()  { return _DoFrame(); }
	
	public void DoPostRenderFrame() { _DoPostRenderFrame(); }
	
	public void Launch(Vector3 launchPoint, Vector3 launchNormal) { LaunchBerry(launchPoint, launchNormal); }

	public void Throw() { ThrowBerry(); }
	
	public void Throw(SnakeHatchery _snake, FactTiles _factTiles) { ThrowBerry(_snake, _factTiles); }
	
	
	/// <summary>
	/// Instantiates a copy of template and finds its children, leaving it inactive in mode -1 until
	/// Launch.
	/// </summary>
	protected void _Berry (GameObject template, ArrayList _ignoreColliderListForBerries, int _timesee, GameObject _numberBillboard,
      GameObject[] _colliderObjs) {
		ignoreColliderListForBerries = _ignoreColliderListForBerries;
		timesee = _timesee;
		numberBillboard = _numberBillboard;
		berryGameObject = (GameObject) Object.Instantiate(template);

		// FindChild logs and calls Application.Quit when a child is missing, so the template needs
		// both Berry and Berry/Root.
		eye = FindChild(berryGameObject, "Berry/Root");
        eyeAnimation = FindChild(berryGameObject,"Berry");
		meshRend = eye.renderer;
		// Alpha 1 in _Darkening is full visibility; FadeOut lowers it toward 0.
		meshRend.material.SetColor("_Darkening", new Color(1, 1, 1, 1));

		// From here eye is the Berry child that plays the animations, while meshRend keeps the
		// Berry/Root renderer.
		eye = eyeAnimation;

        startMove = false;
        numberToVoice = 0;

        audioUtilsScript = (AudioUtils_script)berryGameObject.GetComponent(typeof(AudioUtils_script));
        

        // Layer 2 is Unity's Ignore Raycast layer, so default raycasts, including CheckShake's ray
        // cast from inside the berry, pass through it.
        berryGameObject.layer = 2; // ignore raycasts
	
		berryRadius = .25f;
		berryGameObject.SetActiveRecursively(false);
		factFloater = null;
		factFloater2 = null;
		bezier = null;
		berryScale = 10f;
		berrySplat = null;
			firstGoal = true;
			shaking = false;
			doneShaking = false;
		ignoreCollision = false;
		
		colliderObjs = _colliderObjs;
		// DropShadow receives colliderObjs; any count other than three is only logged.
		if (colliderObjs.Length != 3)  Debug.Log("Berry Collider Objs != 3");
		dropShadow = new DropShadow(colliderObjs, 1, 2f, .25f, 1f, 2f);
		drawDropShadow = false;
		mode = -1;
		smallArena = false;
		blinkTime = Time.time + 2f;
	}
	
	protected int _DoFrame() 
	{
		// A blink starts only when no clip is playing, so it never interrupts another animation.
		if( Time.time > blinkTime && berryGameObject != null && berryGameObject.active && !( eyeAnimation.animation.isPlaying ) ) {
			eyeAnimation.animation.wrapMode = WrapMode.Once;
			eyeAnimation.animation.CrossFade("Blink");
			blinkTime = Time.time + 1.5f + 2 * Random.value;
		}
		int retVal = 0;
		if (mode == -1) {
			retVal = 3;   //sitting around
		} else if (mode == 0) { //launched
			// After three seconds of flight the berry stops facing scratchWrapper and begins
			// wandering between goals.
			if (Time.time - launchTime > 3f) { //now we're looking for our goal.
				// The first pass records the landing spot as goal and re-activates the object;
				// later passes run the landing shake until it ends.
				if (firstGoal) {
					goal = berryGameObject.transform.position;
					goalRotation = eye.transform.rotation;
						ScaleUp();
					firstGoal = false;
					berryGameObject.SetActiveRecursively(false);
					berryGameObject.SetActiveRecursively(true);
					Physics.IgnoreCollision((SphereCollider) berryGameObject.GetComponent(typeof(SphereCollider)), GB.scratchWrapper.collider);
				} else if (doneShaking == false)
					DoShake();
				CloseToGoal();
			}
			if (Time.time - launchTime < 3f) {
				// Between .5 and 3 s the berry grows; at 1 s after launch ScaleUp gives .625 of
				// full size.
				if (Time.time - launchTime > .5f) ScaleUp();
				if (!ignoreCollision) {
					Physics.IgnoreCollision((SphereCollider) berryGameObject.GetComponent(typeof(SphereCollider)), GB.scratchWrapper.collider);
					ignoreCollision = true;
				}
				// Turns the eye toward a point 2 units above the scratchWrapper object.
				eye.transform.LookAt(GB.scratchWrapper.transform.position + Vector3.up * 2);
			}
			// Contact is checked before the 30 s timeout, so a pickup on the same frame wins.
			if (CheckForBerryScratchCollision()) {
				ignoreCollision = false;
				mode = 1; //now we collided
				startTime = Time.time;
				GameHUD_Pickups.numPickedUp++;
				// The count goes up before the product, so with timesee 7 the third pickup voices
				// 21.
				numberToVoice = timesee * GameHUD_Pickups.numPickedUp;
				factFloater = new FactFloater(numberToVoice, numberBillboard, eye.transform.position + Vector3.up, 5f);
				drawDropShadow = false;
				AudioSource.PlayClipAtPoint(SndC.C.pickup2, Camera.main.transform.position);
				retVal = 1;//that's for healing
  				berryPickup = new BerryPickup( berryGameObject.transform.position, berryFlash );
				if (GameHUD_Pickups.AllPickupUp()) AudioSource.PlayClipAtPoint(SndC.C.enoughPickups, Camera.main.transform.position);
			} else if (Time.time - launchTime > 30f) {
				retVal = 2; //it's out of the arena
				mode = 6; //timeout
				startTime = Time.time;
			}
		} else if (mode == 1) {  //touched
			// FadeOut returns 1 only when the fade is complete; the number is voiced then, not at
			// contact.
			if (FadeOut() == 1) {
				mode = 2;//not occupied anymore
				retVal = 1;
				audioUtilsScript.PlayNumber(numberToVoice);
				AudioSource.PlayClipAtPoint(SndR.R.eyePickup, berryGameObject.transform.position);
			}
		} else if (mode == 2) {
			retVal = 1; //not occupied anymore
		} else if (mode == 3) { //thrown
			// A physics throw reports busy for two seconds, then idle.
			if (Time.time - throwTime > 2f) {
				retVal = 3;
			} else {
				retVal = 0;
			}
		} else if (mode == 4) { //in transit
			// p is the clamped fraction of throwDuration; a 20-unit throw lasts 1 s, so at 0.5 s p
			// is .5.
			float p = (Time.time - throwTime) / throwDuration;
			if (p < 0f) p = 0f;
			if (p > 1f) p = 1f;

			eye.transform.position = bezier.Eval(cps, p);
			// The hit fires once p reaches throwStopEarlyTime, before the curve's end on shorter
			// throws.
			if (p >= throwStopEarlyTime) {
				berryGameObject.SetActiveRecursively(false);
				snake.Hit();
				GameHUD_Pickups.numPickedUp++;
				GameHUD_Pickups.numThrown++;
				if (factFloater != null) //then there are actually 2 of these flying in at the same time - HOORAY - ONLY ONE THING IS MOVED INTO THE PICKUP.
					factFloater2 = factFloater;
				
				// Throws use numThrown, so their numbers count separately from pickups.
				numberToVoice = timesee * GameHUD_Pickups.numThrown;
				factFloater = new FactFloater(numberToVoice, numberBillboard, eye.transform.position, 3f);
				
				audioUtilsScript.PlayNumber(numberToVoice);
				factTiles.SetHit();
				mode = 5; //hit
				retVal = 2;
				bezier = null;
				berrySplat = new BerrySplat(eye.transform.position);
				AudioSource.PlayClipAtPoint(SndR.R.snakeHit, eye.transform.position);
				// The object is destroyed here; mode 5 afterwards only reports the hit.
				UnityEngine.Object.Destroy(berryGameObject);
			}
		} else if (mode == 5) { //hit
			retVal = 2;
		} else if (mode == 6) {
			// A timed-out berry fades and returns to mode -1, so it can be launched again.
			if (FadeOut() == 1) {
				retVal = 3;
				mode = -1;
			} else {
				retVal = 2;
			}
		}
		
		// Floaters animate regardless of mode until their DoFrame returns a positive value.
		if (factFloater != null) {
			int factFloaterRes = factFloater.DoFrame();
			if (factFloaterRes > 0) factFloater = null;
		}
		
		if (factFloater2 != null) {
			int factFloaterRes2 = factFloater2.DoFrame();
			if (factFloaterRes2 > 0) factFloater2 = null;
		}
		
		// Set only during a curve throw and cleared at the hit.
		if (bezier != null) bezier.DoFrame();
		
		

		return retVal;
	}
	
	/// <summary>
	/// Lowers _Darkening alpha from 1 to 0 over 0.05 s from startTime, e.g. 0.025 s in gives .5;
	/// when done it deactivates the object and returns 1, otherwise 0.
	/// </summary>
	protected int				FadeOut	(
	)
	{
		float p = (Time.time - startTime) / .05f;
		if (p < 0) {
			p = 0;
		}
		if (p > 1) {
			p = 1;
		}

		meshRend.material.SetColor("_Darkening", new Color(1, 1, 1, 1 - p));
		
		if (p >= 1) {
			meshRend.material.SetColor("_Darkening", new Color(1, 1, 1, 0));
			berryGameObject.SetActiveRecursively(false);
			return 1;
		}
		
		return 0;
	}

	
	/// <summary>
	/// s runs from .25 at launchTime+.5 to 1 at launchTime+1.5, and full size is set exactly to
	/// .25*berryScale. It also runs CheckShake until landing is found, then DoShake.
	/// </summary>
	protected void ScaleUp() 
	{
		float p = (Time.time - launchTime - .5f) / 1f;
		if (p < 0) p = 0;
		if (p > 1) p = 1;
		
		float s = .25f + .75f * (float) p;
		if (p >= 1) {
			berryGameObject.transform.localScale = new Vector3(.25f, .25f, .25f) * berryScale;
		} else {
			berryGameObject.transform.localScale = new Vector3(.25f, .25f, .25f) * berryScale * s;
		}
		if (shaking) DoShake();//look for splat sound
		else CheckShake();
	}
	
	/// <summary>
	/// Starts the shake once the ground straight below is closer than the berry's scaled collider
	/// radius.
	/// </summary>
	protected void CheckShake() 
	{
		RaycastHit hit;
		if(Physics.Raycast(berryGameObject.transform.position, Vector3.down, out hit))
		{
			// Only the x scale is read; every scale set in this class is uniform.
			float berryRadius = ((SphereCollider) berryGameObject.collider).radius * berryGameObject.transform.localScale.x;
			if (berryRadius > hit.distance) {
				shaking = true;
				shakeStartTime = Time.time;
				eye.audio.PlayOneShot(SndR.R.eyeLand);
			}
		}
	}
	
	/// <summary>
	/// Bobs the eye vertically with a 3 Hz sine whose 0.2 amplitude shrinks linearly to 0 over 1.5
	/// s (0.1 at 0.75 s); afterwards it keeps the eye on the body.
	/// </summary>
	protected void DoShake() 
	{
		if (doneShaking) {
			eye.transform.position = berryGameObject.transform.position;
			return;
		}
		float rad = 0.2f;
		float freq = 3f;
		float sec = 1.5f;
		
		float t = Time.time - shakeStartTime;
		float p = t / sec;
		if (p < 0) p = 0;
		if (p > 1) p = 1;
		
		if (p >= 1) {
			doneShaking = true;
			eye.audio.Stop();
		}
		
		float z = Mathf.Sin(Mathf.PI*2*t*freq);
		z *= rad * (1f-p);
		Vector3 pos = berryGameObject.transform.position;
		pos.y -= z;
		eye.transform.position = pos;
	}
	
	/// <summary>
	/// The drop shadow draws only while drawDropShadow is set and the object is active; splat and
	/// pickup effects draw until their DoPostRenderFrame returns 1.
	/// </summary>
	protected void _DoPostRenderFrame() {
		if (dropShadow != null && drawDropShadow && berryGameObject.active) {
			dropShadow.DoPostRenderFrame(berryGameObject.transform.position);
		}
		
		if (berrySplat != null) {
			int retVal = berrySplat.DoPostRenderFrame();
			if (retVal == 1) {
				berrySplat = null;
			}
		}
      if( berryPickup != null )  {
        int retVal = berryPickup.DoPostRenderFrame();
         if( retVal == 1 ) berryPickup = null;
      }
	}
	
	protected void LaunchBerry(Vector3 launchPoint, Vector3 launchNormal) 
	{
		berryGameObject.SetActiveRecursively(true);
		berryGameObject.rigidbody.velocity = Vector3.zero;
		berryGameObject.transform.rotation = Quaternion.identity;
	  
		
		// The eye loses its own rigidbody and collider so it follows the body; ThrowBerry adds
		// them back.
		if (eye.rigidbody != null) {
			Rigidbody r = (Rigidbody) eye.GetComponent(typeof(Rigidbody));
			UnityEngine.Object.Destroy(r);
		}
		if (eye.collider != null) {
			SphereCollider c = (SphereCollider) eye.GetComponent(typeof(SphereCollider));
			UnityEngine.Object.Destroy(c);
		}
		
		
		eye.transform.position = berryGameObject.transform.position;
		eye.transform.rotation = berryGameObject.transform.rotation;
		Physics.IgnoreCollision((SphereCollider) berryGameObject.GetComponent(typeof(SphereCollider)), GB.scratchWrapper.collider);
		
		meshRend.material.SetColor("_Darkening", new Color(1, 1, 1, 1));
		
		Collider c1 = (Collider) berryGameObject.GetComponent(typeof(Collider));
		
		for (int i = 0; i < ignoreColliderListForBerries.Count; i++) {
			if (!(bool) ((GameObject) ignoreColliderListForBerries[i]).active) {
				continue;
			}
			Collider c2 = (Collider) ((GameObject) ignoreColliderListForBerries[i]).GetComponent(typeof(Collider));
			Physics.IgnoreCollision(c1, c2);
		}
		
		// Changes the global seed so each launch draws a new random sequence.
		Random.seed++;
		// u lies in [-0.5, 1.0) and sets both the sideways factor and the speed: u below 0 gives
		// exactly 8, 0 to .5 gives 7 to 10, and otherwise 7 to 9, or 7 to 8 in a small arena.
		float u = Random.value * 1.5f - .5f;
		float speed = 2f;
		float outSpeed = 7f;
		if (smallArena) {
			if (u < -0.2f) u = -0.2f;
			if (u > 0.5f) speed = 1f;
		}
		
		if (u >= 0f && u < .5f) speed = 3f;
		if (u < 0) {
			speed = 0f;
			outSpeed += 1f;
		}
		
		speed = Random.value * speed + outSpeed;
		// Global physics settings are overwritten on every launch; gravity is twice the standard
		// 9.81.
		Vector3 gravity = new Vector3(0f, -19.62f, 0f);
		Physics.gravity = gravity;
		Physics.solverIterationCount = 7;
		Physics.bounceThreshold = .5f;
		

		berryGameObject.transform.localPosition = launchPoint;
		berryGameObject.transform.localRotation = Quaternion.identity;
		// Starts at the .25 factor where ScaleUp begins, so no jump in size occurs at .5 s.
		berryGameObject.transform.localScale = new Vector3(.25f, .25f, .25f) * .25f * berryScale;
		Vector3 horizDir = Vector3.Cross(Vector3.up, launchNormal).normalized;
		// Velocity mixes the launch normal, a doubled upward part and u times the sideways
		// direction, all scaled by speed.
		berryGameObject.rigidbody.velocity = (launchNormal + Vector3.up * 2f + horizDir * u) * speed;
      	berryGameObject.rigidbody.angularVelocity = Vector3.zero;
		berryGameObject.rigidbody.useGravity = true;
		berryGameObject.rigidbody.drag = 0f;
		berryGameObject.rigidbody.angularDrag = 5f + Random.value * 10f;
		launchTime = Time.time;
		
		drawDropShadow = true;
		
		// Entering mode 0 with reset goal and shake flags restarts the landing sequence in
		// DoFrame.
		mode = 0;
		
		firstGoal = true;
		shaking = false;
		doneShaking = false;
		
		AudioSource.PlayClipAtPoint(SndR.R.eyeLaunch, Camera.main.transform.position);
    }

  /// <summary>
  /// Adds physics components back to the eye and fires it from an offset beside the scratchWrapper
  /// object with velocity (20, 20, 0) in that object's local frame, entering mode 3.
  /// </summary>
  protected void	ThrowBerry	(
								)
	{
		if (eye.collider == null) {
			eye.AddComponent(typeof(SphereCollider));
		}
		if (eye.rigidbody == null) {
			eye.AddComponent(typeof(Rigidbody));
		}
		eye.SetActiveRecursively(true);
		
		meshRend.material.SetColor("_Darkening", new Color(1, 1, 1, 1));
		
		Collider c1 = (Collider) eye.GetComponent(typeof(Collider));
		for (int i = 0; i < ignoreColliderListForBerries.Count; i++) {
			if (!(bool) ((GameObject) ignoreColliderListForBerries[i]).active) {
				continue;
			}
			Collider c2 = (Collider) ((GameObject) ignoreColliderListForBerries[i]).GetComponent(typeof(Collider));

			// Colliders with names shorter than seven characters or starting with jagHead keep
			// colliding with the eye.
			if (c2.name.Length >= 7 && !c2.name.Substring(0, 7).Equals("jagHead")) {
				Physics.IgnoreCollision(c1, c2);
			}
		}
	
      	Vector3 gravity = new Vector3(0f, -19.62f, 0f);
		Physics.gravity = gravity;
		Physics.solverIterationCount = 7;
		Physics.bounceThreshold = .5f;
		
		eye.transform.position = GB.scratchWrapper.transform.position + GB.scratchWrapper.transform.TransformDirection(new Vector3(1.5f, 1.75f, -1f));
		eye.transform.rotation = GB.scratchWrapper.transform.rotation;
		eye.rigidbody.velocity = GB.scratchWrapper.transform.TransformDirection(new Vector3(20f, 20f, 0f));
		eye.rigidbody.useGravity = true;
		eye.rigidbody.drag = 0f;
		
		throwTime = Time.time;
		// A throw spends one picked-up berry from the shared count.
		GameHUD_Pickups.numPickedUp--;
		mode = 3;
		
		shaking = false;
		doneShaking = false;

		eye.audio.PlayOneShot(SndC.C.ballSwoosh);
	}
	
	/// <summary>
	/// Runs the plain throw for setup, then makes the eye kinematic and replaces physics flight
	/// with a curve to snake.GetTarget() evaluated in mode 4.
	/// </summary>
	protected void		ThrowBerry	(
										SnakeHatchery	_snake,
										FactTiles		_factTiles
	)
	{
		snake = _snake;
		factTiles = _factTiles;
		ThrowBerry();
		eye.rigidbody.isKinematic = true;
		throwStartLocation = eye.transform.position;
		throwStopLocation = snake.GetTarget();
		float dist = (throwStartLocation - throwStopLocation ).magnitude;
		// Speed is 20 units per second, so a 30-unit throw takes 1.5 s.
		throwDuration = dist / 20f;
		// The hit fraction grows with distance, e.g. 10 units gives 0.65 and 20 units gives 0.85;
		// from about 27.5 units on it is held at 1, which the clamped p reaches on the last frame.
		throwStopEarlyTime = Mathf.Min(1f, .65f + ((dist - 10f) / 10f) * .2f);
		mode = 4;
		bezier = new TABezier();
		Vector3 start = throwStartLocation;
		Vector3 end = throwStopLocation;
		float len = ( end - start ).magnitude;
		Vector3 horizDir = ( end - start ).normalized; 
		Vector3 up = Vector3.Cross( Vector3.up, horizDir ).normalized;
		// perp is the direction across the throw nearest world up, so lifting cp1 (at 85% of the
		// way) and cp2 (at the end) by a quarter of the length arcs the curve upward.
		Vector3 perp = Vector3.Cross( horizDir, up ).normalized;
		Vector3 cp1 = Vector3.Lerp( start, end, .85f ) + perp * len / 4f;
		Vector3 cp2 = end + perp * len / 4f;
		cps = new Vector3[]{ start, cp1, cp2, end };
		snake.Thrown();
	}
	
	/// <summary>
	/// Models the scratchWrapper body as a cylinder 1.4 high and 0.8 in radius centred 1.5 up,
	/// capped by spheres of radius 0.8 at 0.8 and 2.2 up; true on the first overlap.
	/// </summary>
	protected bool				CheckForBerryScratchCollision	(
	)
	{
		Vector3 berryLocation = berryGameObject.transform.position;
		Vector3 sphere1Loc = GB.scratchWrapper.transform.position + Vector3.up * 2.2f;
        
      	Vector3 sphere2Loc = GB.scratchWrapper.transform.position + Vector3.up * 0.8f;
      	
      	Vector3 cylinderLoc = GB.scratchWrapper.transform.position + Vector3.up * 1.5f;
		float cylHgt = 1.4f;
		float cylRad = 0.8f;
		// The collider radius is used unscaled here.
		berryRadius = ((SphereCollider) berryGameObject.collider).radius;
		
		if (SphereCylinderCollision(berryLocation, berryRadius, cylinderLoc, cylHgt, cylRad) == true) return true;
		if (SphereSphereCollision(berryLocation, berryRadius, sphere2Loc, cylRad) == true) return true;
		if (SphereSphereCollision(berryLocation, berryRadius, sphere1Loc, cylRad) == true) return true;
		
		return false;
	}
	
	/// <summary>
	/// Touching counts: the spheres overlap when the centre distance is at most the sum of the
	/// radii.
	/// </summary>
	protected bool				SphereSphereCollision	(
										Vector3		s1,
							            float		r1,
							            Vector3		s2,
							            float		r2
	)
	{
		float dist = (s1 - s2).magnitude;
		if (dist <= r1 + r2) return true;
		return false;
	}
	
	/// <summary>
	/// Rejects a sphere wholly above or below the cylinder's height band, then compares horizontal
	/// distance with r1+cylRad; at 1.0 away with radii .25 and .8 it hits, as 1.0 &lt;= 1.05.
	/// </summary>
	protected bool				SphereCylinderCollision	(
										Vector3		s1,
							          	float		r1,
							         	Vector3		cyl,
							          	float 		cylHgt,
							          	float 		cylRad
	)
	{
		if (s1.y - r1 > cyl.y + cylHgt/2) return false;
		if (s1.y + r1 < cyl.y - cylHgt/2) return false;
		
		Vector3 flat= s1 - cyl;
		flat.y = 0;
		if (flat.magnitude <= r1 + cylRad) return true;
		return false;
	}
	
	/// <summary>
	/// Looks up childName under obj; if either is missing it logs the path and calls
	/// Application.Quit.
	/// </summary>
	protected GameObject		FindChild	(
	                                        GameObject	obj,
											string		childName
	)
	{
		string objName = "obj(null)";
		if (obj)
			objName = obj.name;
		
		Transform t = null;
		if (obj)
			t = obj.transform.FindChild(childName);
		
		if (!obj || !t) { 
			Debug.Log(objName + "/" + childName+ " is null in Ruins"+LevelControl_script.currentBasket);
			Application.Quit();
		}
		return t.gameObject;
	}

	/// <summary>
	/// Keeps steering while the berry is at least 2 units from goal horizontally and under 3.5 s
	/// into this goal. Otherwise it picks a random heading, places goal 10 units along it and
	/// restarts the timers; after 20 s since launch the goal becomes scratchWrapper's position.
	/// Always returns false.
	/// </summary>
	protected		bool		CloseToGoal(
								)
	{
		Vector3 difference = berryGameObject.transform.position - goal;
		difference.y = 0;
		float distance = difference.sqrMagnitude;
		
		if (distance >= 4f && Time.time - goalStartTime <= 3.5f) {
			InterpolateEye();
			return false;
		}
		eye.transform.rotation = goalRotation;
		Quaternion randRot = Random.rotation;
		Vector3 euler = randRot.eulerAngles;
		euler.x = 0;
		euler.z = 0;
		startRotation = goalRotation;
		goalRotation = Quaternion.Euler(euler);
		goalStartTime = Time.time;
		// A temporary object turns the rotation into a direction; it is destroyed below.
		GameObject obj = new GameObject();
		obj.transform.rotation = goalRotation;
		Vector3 direction = obj.transform.TransformDirection(Vector3.forward);
		direction *= 10f;
		goal = direction + berryGameObject.transform.position;
		startEyePosition = eye.transform.position - berryGameObject.transform.position;
		startMove = true;
		if (Time.time - launchTime > 20f) { //do back to Scratch
			goal = GB.scratchWrapper.transform.position;
			obj.transform.position = berryGameObject.transform.position;
			obj.transform.LookAt(goal);
			goalRotation = obj.transform.rotation;
		}
		UnityEngine.Object.Destroy(obj);
		return false;
	}
	
	/// <summary>
	/// In the first second of a goal the eye turns from startRotation to face the goal (yaw only)
	/// and slides onto the body. After that, torque and force of deltaTime*2000 roll the body
	/// toward the goal, and the eye leans up to 0.2 ahead over 3 s, e.g. .1 at 1.5 s.
	/// </summary>
	protected void				InterpolateEye	(
									  )
	{
		float p = (Time.time - goalStartTime)/ 1f;
		if (p > 1f) {
			eye.transform.rotation = goalRotation;
			Vector3 dir = goal - berryGameObject.transform.position;
			dir.Normalize();
			Vector3 left = Vector3.Cross(Vector3.up, dir);
			float torque = Time.deltaTime * 2000f;
			if (startMove) { //starting to move
				startMove = false;
				eye.audio.loop = true;
				eye.audio.PlayOneShot(SndR.R.eyeRolling);
			}
			berryGameObject.rigidbody.AddTorque(left * torque);
			berryGameObject.rigidbody.AddForce(dir * torque);
			eye.transform.position = berryGameObject.transform.position;
			p = (Time.time - goalStartTime) / 3f;
			float eyeOffset = .2f;
			if (p > 1f) p = 1f;
			eye.transform.position += dir * p * eyeOffset;
			return;
		}
		GameObject obj = new GameObject();
		obj.transform.position = berryGameObject.transform.position;
		obj.transform.LookAt(goal);
		Vector3 euler = obj.transform.rotation.eulerAngles;
		UnityEngine.Object.Destroy(obj);
		euler.x = 0;
		euler.z = 0;
		goalRotation = Quaternion.Euler(euler);
		eye.transform.rotation = Quaternion.Slerp(startRotation, goalRotation, p);
		if (p < .5f) {
			eye.transform.position = Vector3.Lerp(berryGameObject.transform.position + startEyePosition, berryGameObject.transform.position, p * 2f);
			return;
		}
		eye.transform.position = berryGameObject.transform.position;
		
	}
}
