using UnityEngine;

public class FallingRocks_script : MonoBehaviour {
	public GameObject triggerObj;
	/// <summary>
	/// Update moves to mode 2 after the thirteenth rock, so this array needs at least 13 non-null
	/// entries.
	/// </summary>
	public GameObject[] rocks = new GameObject[13];
	public float timeFall = 0.5f;
	public AudioClip rockSound;
	
	/** Trigger that starts the animation. */
	protected Trigger startTrigger;
	
	/** 
	 * Animation mode
	 * 		0 = waiting for trigger
	 * 		1 = rocks sequentially falling
	 * 		2 = waiting for count down to turn off 
	 */
	protected int mode;
	
	/** Start of animation */
	protected float startTime;
	
	/** index of currently falling rock */
	protected int currIdx;
	
	/** animation is turned off. */
	protected bool off;
	
	protected bool firstFrame;
	
	/** particular bug to fix. */
	protected bool debug;
	
	/** original positions */
	protected Vector3[] startLocs;
	
	/** original rotaions */
	protected Quaternion[] startRots;
	
	void Awake () {
		startTrigger = new Trigger ( triggerObj );
		mode = 0;
		off = false;
		firstFrame = true;
		debug = false;

		// Positions and rotations are saved here so Reset can put the rocks back after they fall.
		startLocs = new Vector3[rocks.Length];
		startRots = new Quaternion[rocks.Length];
		for ( int i = 0; i < rocks.Length; i++ ) {
			startLocs[i] = rocks[i].transform.position;
			startRots[i] = rocks[i].transform.rotation;
		}
	}

	void Update () {

		if ( off ) {
			if ( debug ) {
				// This auto-reset runs only when debug is set, 3 seconds after the rocks shut off.
				if ( Time.time - startTime > 3f ) {
					Reset();
				}				
			}
			return;
		}
		
		if ( firstFrame ) {
			// Destroy only on first frame, becuase if Audio source is started on level 4
			//    on first frame, it doesn't play.
			firstFrame = false;
			if ( LevelControl_script.currentBasket == 4 ) {
				transform.gameObject.SetActiveRecursively(false);
				off = true;
			}
			return;
		}
		
		if ( mode == 0 ) {
			// Waiting for activation
			if ( startTrigger.IsPointInTrigger ( GB.scratchWrapper.transform.position + Vector3.up ) ) {
				mode = 1;
				startTime = Time.time;				
			}
		}
		else if ( mode == 1 ) {
			// falling rocks
			if ( Time.time - startTime > timeFall) {
				// Restarting the timer spaces the drops timeFall apart. At 0.5s, 13 rocks take
				// about 6.5s.
				startTime = Time.time;
				Rigidbody body = rocks[currIdx].AddComponent<Rigidbody>();
				body.useGravity = true;
				// A random axis from the cube, normalized, with an integer torque of 200 to 499,
				// so no two falls spin alike.
				float y = Random.value * 2f - 1f;
				float x = Random.value * 2f - 1f;
				float z = Random.value * 2f - 1f;
				Vector3 vec = new Vector3(x,y,z);
				vec.Normalize();
				body.AddTorque( vec * Random.Range(200,500) );
				AudioSource.PlayClipAtPoint(rockSound, rocks[currIdx].transform.position);
				currIdx++;
				if ( currIdx > 12 ) {
					mode = 2;
				}
			}
		}
		else if ( mode == 2 ) {
			// all rocks have fallen, waiting..
			if ( Time.time - startTime > 5 ){
				transform.gameObject.SetActiveRecursively ( false );
				// The children are switched off but this object is turned back on, so Update keeps
				// running and the debug reset can still fire.
				transform.gameObject.active = true;
				off = true;
				startTime = Time.time;
			}
		}	
	}

	public void Reset () {
		mode = 0;
		firstFrame = true;
		off = false;
		currIdx = 0;		
		transform.gameObject.SetActiveRecursively(true);
		for ( int i = 0; i < rocks.Length; i++ ) {
			rocks[i].transform.position = startLocs[i];
			rocks[i].transform.rotation = startRots[i];
			// Removing the added Rigidbody holds the rock in place until the next trigger adds one
			// again.
			if ( rocks[i].rigidbody ) Destroy ( rocks[i].rigidbody );
		}
	}
}
