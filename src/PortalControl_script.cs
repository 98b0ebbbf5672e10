using UnityEngine;

/// <summary>
/// Script attached to Scratch which causes the portal top to rise up
/// and create a portal for scratch to fall through.
/// </summary>

public class PortalControl_script : MonoBehaviour {

	// The steps for opening a portal and closing are as follows:
	// 0.  Object is closed.
	// 1.  Rotate locks.
	// 2.  Move top up towards the portal.
	// 3.  Object is open (waiting for close or for scratch to enter portal).
	// 4.  Object closes by rotating portal top and then moving it down closed
	public GameObject portalTop; // portal top game object, must be set in the inspector
	/// <summary>
	/// Exactly four locks are indexed 0..3, so fewer than four throws.
	/// </summary>
	public GameObject[] locks = new GameObject[4]; // 4 lock objects, set in inspector
	public GameObject barrier;
	public Transform start;
	public Transform end;
	public GameObject[] lights = new GameObject[2];
	public float duration = 2.5f;
	
	public GameObject smoke;
	public AudioClip open; // Let's use the open audio clip for both portal scripts
	public AudioClip throb;
	protected float startTime;
	protected int mode;
	protected ParticleEmitter emitter;
	protected Quaternion[] rotations;
	protected Quaternion topRotation;
	protected Quaternion startRotation;
	protected bool rotationStopped;
	protected bool closing;
	protected Vector3 rotationVector;
	protected GameObject mainCam;
	protected GameObject newCam;
	protected Trigger trig;
	
	// Use this for initialization
	void Awake () {
		// Both light slots are dereferenced, so both must be assigned.
		lights[0].active = false;
		lights[1].active = false;
		rotationStopped = false;
		
		rotationVector = Vector3.up * 45.0f;
		
		GameObject trigMain = GameObject.Find("PortalCamTrigger");
		if (trigMain != null) {
			trig = new Trigger(trigMain);
			// Only the Trigger wrapper is kept for point tests; its object is deactivated.
			trigMain.active = false;
		}
		
		mainCam = GameObject.Find("Main Camera");
		newCam = GameObject.Find("Portal Camera");
		// Found by name, so a scene without "Portal Camera" fails here.
		newCam.active = false;
		
		mode = 0;
		emitter = smoke.particleEmitter;
		
		portalTop.transform.position = start.position; // Setup the portal top in the closed position
		topRotation = portalTop.transform.rotation;
		// The close sequence snaps the top to this quarter-turn-offset pose, then slerps back to
		// topRotation while lowering.
		startRotation = topRotation * Quaternion.Euler(0, -90, 0);
		
		// Original lock rotations, used as the slerp start when opening and the target when
		// closing.
		rotations = new Quaternion[4];
		for (int i = 0; i < 4; i++)
			rotations[i] = locks[i].transform.rotation; // Record locks' rotation
		
		// A dedicated looping source for the throb, silent until the top starts rising.
		transform.gameObject.AddComponent<AudioSource>(); // Create an audiosource for the throb
		audio.clip = throb;
		audio.volume = 0.0f;
		audio.loop = true;
		audio.playOnAwake = false;
		audio.Stop();
		closing = false;
	}
	
	void Update () {
		if (!closing) {
			if (mode == 0) { // Closed
				return;
			} else if (mode == 1) { // Open and spin the locks until in correct position
				// Unscaled by duration, so the lock spin lasts one second.
				float progress = (Time.time - startTime);
				if (progress > 1.0f)
					progress = 1.0f;
				if (progress == 1.0f) { // When rotation is complete, move on to next state, opening the top
					for (int i = 0; i < 4; i++)
						locks[i].transform.rotation = Quaternion.identity; // Set rotation of locks to be correct
					startTime = Time.time;
					mode = 2;
					emitter.emit = true; // Turn on smoke
					audio.Play(); // Play throb clip
				} else { // Locks are still spinning
					for (int i = 0; i < 4; i++) {
						locks[i].transform.rotation = Quaternion.Slerp(rotations[i], Quaternion.identity, progress); // Rotate locks
					}
				}
			} else if (mode == 2) { // Opening portal top
				// Rise takes duration seconds; with 2.5 the top is halfway at 1.25 s, with the hum
				// at volume 0.5.
				float progress = (Time.time - startTime) / duration;
				if (progress > 1.0f)
					progress = 1.0f;
				if (progress == 1.0f) { // Done Opening
					mode = 3;
					startTime = Time.time;
					portalTop.transform.position = end.position;
					audio.volume = 1.0f;
					// The barrier raised in Open stays up until the top is fully raised.
					barrier.active = false;
				} else { // Still Opening
					portalTop.transform.position = Vector3.Lerp(start.position, end.position, progress);
					audio.volume = progress; // Fade in sound
				}
			} else if (mode == 3) { // Open, bob up and down a bit
				// Bob period is 2 s and amplitude 0.1 on the y axis around end.position.
				float cycle = (Time.time - startTime) / 2.0f; // How many seconds per wavelength, in this case 2
				float val = Mathf.Sin(Mathf.PI * 2.0f * cycle) * 0.1f; // Amplitude is 0.1f
				portalTop.transform.position = end.position - new Vector3(0.0f, val, 0.0f);
				portalTop.transform.Rotate(rotationVector * Time.deltaTime);
				
				if (trig != null) {
					if (trig.IsPointInTrigger(GB.scratchWrapper.transform.position + Vector3.up))
						Close();
				}
			}
		} else {
			if (mode == 4) { // Done closing
				return;
			} else if (mode == 0) { // Open, bob up and down a bit
				float cycle = (Time.time - startTime) / 2.0f; // How many seconds per wavelength, in this case 2
				float val = Mathf.Sin(Mathf.PI * 2.0f * cycle) * 0.1f; // Amplitude is 0.1f
				portalTop.transform.position = end.position - new Vector3(0.0f, val, 0.0f);
				portalTop.transform.Rotate(rotationVector * Time.deltaTime);
			} else if (mode == 1) { // Closing top up
				float progress = (Time.time - startTime);
				audio.volume = 1.0f - progress;
				
				// Emission steps down every 0.1 s from 18..36 to 2..4 while the hum fades; at 0.9
				// s the smoke stops and volume is zeroed.
				if (progress < 0.1f) {
					emitter.minEmission = 18;
					emitter.maxEmission = 36;
				} else if (progress < 0.2f) {
					emitter.minEmission = 16;
					emitter.maxEmission = 32;
				} else if (progress < 0.3f) {
					emitter.minEmission = 14;
					emitter.maxEmission = 28;
				} else if (progress < 0.4f) {
					emitter.minEmission = 12;
					emitter.maxEmission = 24;
				} else if (progress < 0.5f) {
					emitter.minEmission = 10;
					emitter.maxEmission = 20;
				} else if (progress < 0.6f) {
					emitter.minEmission = 8;
					emitter.maxEmission = 16;
				} else if (progress < 0.7f) {
					emitter.minEmission = 6;
					emitter.maxEmission = 12;
				} else if (progress < 0.8f) {
					emitter.minEmission = 4;
					emitter.maxEmission = 8;
				} else if (progress < 0.9f) {
					emitter.minEmission = 2;
					emitter.maxEmission = 4;
				} else { // Done, begin closing
					startTime = Time.time;
					emitter.emit = false;
					mode = 2;
					audio.volume = 0.0f;
					audio.Stop();
				}
				
				portalTop.transform.Rotate(rotationVector * Time.deltaTime);
			} else if (mode == 2) { // First, we rotate the portal back, then we lower it down to its starting position
				if (!rotationStopped) { // Rotate first
					float diff = Quaternion.Angle(topRotation, portalTop.transform.rotation);
					// Spins until within 1 degree of a multiple of 90 from topRotation, or for at
					// most 10 s, then snaps to startRotation.
					if (!((diff >= 1 && diff <= 89) || (diff >= 91 && diff <= 179) || (diff >= 181 && diff <= 269) || (diff >= 271 && diff <= 359)) || ((Time.time - startTime) > 10)) {
						portalTop.transform.rotation = startRotation;
						rotationStopped = true;
						startTime = Time.time;
					} else {
						portalTop.transform.Rotate(rotationVector * Time.deltaTime);
					}
				} else { // Move down slowly
					float progress = (Time.time - startTime) / duration;
					
					// Rotation completes at 0.9 of duration, 2.25 s with 2.5, before the descent
					// ends at 2.5 s.
					float newProg = progress * 1.0f / 0.9f;
					if (newProg > 1.0f)
						newProg = 1.0f;
					if (newProg == 1.0f) {
						portalTop.transform.rotation = topRotation;
					} else {
						portalTop.transform.rotation = Quaternion.Slerp(startRotation, topRotation, newProg);
					}
					
					if (progress > 1.0f)
						progress = 1.0f;
					// Sigmoid(1) is exactly 1, so the clamped progress reaches the done branch.
					progress = Sigmoid(progress);
					if (progress == 1.0f) { // Done
						mode = 3;
						startTime = Time.time;
						portalTop.transform.position = start.position;
					} else {
						portalTop.transform.position = Vector3.Lerp(end.position, start.position, progress); // Sigmoid for portal top?
					}
				}
			} else if (mode == 3) { // Rotate locks back to original position
				float progress = (Time.time - startTime);
				if (progress > 1.0f)
					progress = 1.0f;
				if (progress == 1.0f) {
					for (int i = 0; i < 4; i++) {
						locks[i].transform.rotation = rotations[i];
						// Close done
						mode = 4;
						// Movement and tilt are restored only once the locks are back.
						WalkScratch_script.canMove = true;
						FollowScratch_script.InputTiltCurrent = 0f;
					}
				} else {
					for (int i = 0; i < 4; i++) {
						locks[i].transform.rotation = Quaternion.Slerp(Quaternion.identity, rotations[i], progress); // Rotate locks
					}
				}
			}
		}
	}
	
	public void Open() {
		// Ignored unless fully closed.
		if (mode != 0)
			return;
		startTime = Time.time;
		barrier.active = true;
		mode = 1;
		AudioSource.PlayClipAtPoint(open, portalTop.transform.position);
	}
	
	public void Close() {
		// Unlike Open, there is no guard, so each call restarts the close sequence and replays the
		// sound.
		mode = 1;
		startTime = Time.time;
		AudioSource.PlayClipAtPoint(open, portalTop.transform.position);
		newCam.active = true; // Enable portal camera
		// Movement stays disabled until the locks finish resetting in closing mode 3.
		WalkScratch_script.canMove = false; // Disable scratch movement controls
		closing = true;
	}
	
	public bool IsClosed() {
		// True only after the whole close sequence completes.
		if (mode == 4)
			return true;
		return false;
	}
	
	/// <summary>
	/// Create a sigmoid function such that it starts slow, then speeds up, then slows down greatly for an ease out
	/// </summary>
	
	protected float Sigmoid(float x) {
		// Ease-in-out on 0..1: f(0.25)=0.125, f(0.5)=0.5, f(0.75)=0.875 and f(1)=1.
		float result = 0.0f;
		
		float portion = 0.5f;
		
		// The first half is 2x² and the second half mirrors it as 1-2(1-x)².
		if (x < 0.5f) { // First half
			float val = x / portion / 2.0f;
			val *= val;
			val *= 2.0f;
			result = val * portion;
		} else if (x > 0.5f) { // Second half
			float val = (1.0f - (x - (1.0f - portion)) * 2.0f) / 2.0f;
			val = 1.0f - val * val - 0.75f;
			val *= 2.0f;
			result = val * portion + (1.0f - portion) - portion / 2.0f;
		} else { // Middle
			result = x - portion * 0.5f;
		}
		
		return result / (1.0f - portion);
	}
}
