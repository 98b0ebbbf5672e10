/*
 * Runs one snake enemy through a state machine held in `mode`, advancing a step whenever the
 * current animation has finished playing. Hatch activates and places the snake, adds its hiss
 * audio, and creates a reticle. Each DoFrame turns the snake toward GB.scratchWrapper and switches
 * the reticle's lock from IsSnakeTargetable. Hit starts the hit, die and destroy sequence. The
 * owner must set snakeScale, snakeOrientation and snakeTex before calling Hatch or ChooseTex,
 * because placement, target offsets and materials read them.
 */
using UnityEngine;

public class Snake {
//Public Variables
	public float snakeScale;
	/// <summary>
	/// 0 and 1 choose their own target offset formulas; any other value uses the third formula.
	/// </summary>
	public int snakeOrientation;
	public Material[] snakeTex;

//Private Variables
	protected int mode;

	protected GameObject snakeGameObject;
	protected GameObject snakeLocator;

	protected int battleIdx;

	protected SnakeReticle reticle;

	/// <summary>
	/// Both are absolute Time.time deadlines that the idle loop compares with the current time.
	/// </summary>
	protected float nextBlinkTime;
	protected float nextMenaceTime;
	protected float endTime;

//Construction/Destruction
	public Snake( GameObject _snakeGameObject, GameObject _snakeLocator, int _battleIdx ) {_Snake( _snakeGameObject, _snakeLocator, _battleIdx );}

	public int DoFrame() {return _DoFrame();}
	public void DoPostRenderFrame() {_DoPostRenderFrame();}
	public bool IsSnakeTargetable() {return _IsSnakeTargetable();}
	public Vector3 GetTarget() {return _GetTarget();}
	public Vector3 GetReticleTarget() {return _GetReticleTarget();}
	public void Hit() {_Hit();}
	public void Thrown() {_Thrown();}

	public void Hatch() {_Hatch();}

//Internal Functions
	protected void _Snake( GameObject _snakeGameObject, GameObject _snakeLocator, int _battleIdx ) {
		snakeGameObject = _snakeGameObject;
		snakeLocator = _snakeLocator;
		
		battleIdx = _battleIdx;

		reticle = null;

		snakeOrientation = 0;
		
		mode = 0;

	}
	/// <summary>
	/// Returns 2 once destroyed and 1 before hatching, so neither case touches the game object, and
	/// returns 0 while the snake is alive.
	/// </summary>
	protected int _DoFrame() {
		if ( mode == 5 ) {return 2;}
		if ( mode == 0 ) {return 1;}
// NEW EFFICIENT SNAKE SYSTEM		
		// set snake look at
		snakeGameObject.transform.LookAt(GB.scratchWrapper.transform);
		if ( ( mode == 1 ) || ( mode == 2 ) ) {
			if ( reticle != null ) {
				if ( IsSnakeTargetable() ) {
					reticle.LockOn();
				}
				else {
					reticle.LockOff();
				}
			}
		}
		// The animation runs with WrapMode.Once, so isPlaying goes false when the hatch clip ends
		// and the idle loop can begin.
		if ( ( mode == 1 ) && ( !snakeGameObject.animation.isPlaying ) ) {
			snakeGameObject.animation.wrapMode = WrapMode.Once;
			snakeGameObject.animation.CrossFade("idle");
			endTime = Time.time + 1.0f;
			nextBlinkTime = Time.time + Random.value;
			// The first blink comes within 1 second and the first menace within 5 seconds of
			// entering the loop.
			nextMenaceTime = Time.time + Random.value * 5;
			mode = 2;
		}
		if ( ( mode == 2 ) && ( !snakeGameObject.animation.isPlaying ) ) {
			if ( Time.time >= nextMenaceTime ) {
				// Random.Range with int arguments excludes the upper bound, giving 0, 1 or 2, so
				// menace2 plays one time in three and menace1 two times in three.
				if ( Random.Range( 0, 3 ) == 0 ) {
					snakeGameObject.animation.CrossFade("menace2");
					endTime = Time.time + 0.8333333f;
				}
				else {
					snakeGameObject.animation.CrossFade("menace1");
					endTime = Time.time + 0.6666667f;
				}
				// The next menace comes 2 to 4 seconds later, the same range Hit uses.
				nextMenaceTime = Time.time + 2.0f + Random.value * 2;
				snakeGameObject.audio.Play ();
				}
			else {
				if ( Time.time >= nextBlinkTime ) {
					snakeGameObject.animation.CrossFade("idleBlink");
					endTime = Time.time + 1.0f;
					nextBlinkTime = Time.time + Random.value * 3;
				}
				else {
					snakeGameObject.animation.CrossFade("idle");
					endTime = Time.time + 1.0f;
				}
			}
		}
		// Waits for the hit clip to finish before the die clip starts.
		if ( ( mode == 3 ) && ( !snakeGameObject.animation.isPlaying ) ) {
			snakeGameObject.animation.CrossFade("die");
			endTime = Time.time + 0.5f;
			mode = 4;
		}
		// Moving to mode 5 makes later DoFrame calls return before using the destroyed object.
		if ( ( mode == 4 ) && ( !snakeGameObject.animation.isPlaying ) ) {
			snakeGameObject.SetActiveRecursively(false);
			Object.Destroy(snakeGameObject);
			mode = 5;
		}
		return 0;
	}
	protected void _Hatch() {
		// Only an unhatched snake can hatch, so repeated calls do nothing.
		if (mode > 0) return;
		snakeGameObject.SetActiveRecursively(true);
		snakeGameObject.transform.localPosition = snakeLocator.transform.position;
		snakeGameObject.transform.localScale = new Vector3(snakeScale,snakeScale,snakeScale);
		snakeGameObject.animation.wrapMode = WrapMode.Once;
		snakeGameObject.animation.Play("born3");
		snakeGameObject.AddComponent( typeof( AudioSource ) );

		snakeGameObject.audio.clip = SndR.R.snakeHiss;
		snakeGameObject.audio.loop = false;

		snakeGameObject.audio.PlayOneShot(SndR.R.snakeSpawn);
		// The reticle is placed at GetReticleTarget, which depends on snakeScale and
		// snakeOrientation as they stand at this moment.
		reticle = new SnakeReticle( GetReticleTarget() );
		mode = 1;
	}
	protected bool _IsSnakeTargetable() {
		if ( ( mode != 1 ) && ( mode != 2 ) ) {return false;}
// NEW EFFICIENT SNAKE SYSTEM
		Vector3 target = GetTarget();
		// A snake more than 25 units from the scratchWrapper can never be targeted.
		if ( ( GB.scratchWrapper.transform.position - target ).magnitude > 25.0f ) {return false;}
// NEW EFFICIENT SNAKE SYSTEM
		Vector3 shot = GB.scratchWrapper.transform.TransformDirection(Vector3.right);
		if ( reticle != null ) {
			shot = reticle.GetReticleRestLocation() - Camera.main.transform.position;
		}
		Vector3 gizmo = target - Camera.main.transform.position;
		// The easy camera drops the vertical parts, so only the horizontal bearing has to match.
		if (FileIO_script.IsCurrentCameraEasy()) {
			shot.y = 0;
			gizmo.y = 0;
		}
		shot.Normalize();
		gizmo.Normalize();
		float dot = Vector3.Dot(shot,gizmo);
		// A dot of 0.975 between unit vectors is an angle of about 12.8 degrees, so the aim must
		// fall within that cone around the snake.
		if (dot < 0.975f) {return false;}
		return true;
	}
	protected Vector3 _GetTarget() {
		// Orientation 0 offsets along the locator's up axis only; with snakeScale 1.75 the point
		// lies 0.4 × 1.75 = 0.7 units above the locator.
		if ( snakeOrientation == 0 ) {
			return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 0.4f * snakeScale;
		}
		if ( snakeOrientation == 1 ) {
			return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 0.75f * snakeScale + Vector3.up * -0.3f * snakeScale;
		}
		return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 1.0f * snakeScale + Vector3.up * -0.3f * snakeScale;
	}
	protected Vector3 _GetReticleTarget() {
		if ( snakeOrientation == 0 ) {
			return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 1.25f * snakeScale;
		}
		if ( snakeOrientation == 1 ) {
			return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 0.8f * snakeScale + Vector3.up * 0.6f * snakeScale;
		}
		return snakeLocator.transform.position + snakeLocator.transform.TransformDirection( Vector3.up ) * 0.8f * snakeScale  + Vector3.up * 0.6f;
	}
	protected void _Hit() {
		// A snake that is already hit ignores further hits; in any other mode the hit clip
		// replaces the current animation.
		if ( mode == 3 ) {return;}
		snakeGameObject.animation.CrossFade("hit");
		endTime = Time.time + 0.8333333f;
		mode = 3;
		nextMenaceTime = Time.time + 2.0f + Random.value * 2;
		reticle = null;
	}
	protected void _Thrown() {
		// Clearing the reticle stops its lock updates and drawing, but the snake stays in its
		// current mode.
		reticle = null;
	}
	protected void _DoPostRenderFrame() {
		if ( reticle != null ) {
			reticle.DoPostRenderFrame();
		}
	}
//Mutation
	public void ChooseTex () {
		float rand = Random.value;
		if ( rand < 0.25f ) {
			RecursivelyChangeMat( 0 );
		}
		else if ( rand < 0.5f ) {
			RecursivelyChangeMat( 1 );
		}
		else if ( rand < 0.75f ) {
			RecursivelyChangeMat( 2 );
		}
	}
	protected void RecursivelyChangeMat( int matIdx ) {
		RecursivelyChangeMat( snakeGameObject.transform, matIdx );
	}
	/// <summary>
	/// Walks the whole hierarchy depth first and gives every node that has a renderer the same
	/// material.
	/// </summary>
	protected void RecursivelyChangeMat( Transform node, int matIdx ) {
		GameObject gameObjectOuter =  ( (GameObject)( node.gameObject ) );
		if ( ( (GameObject)gameObjectOuter ).renderer ) {
			( (GameObject)gameObjectOuter ).renderer.material = snakeTex[ matIdx ];
		}
		foreach (Transform child in node) {
			RecursivelyChangeMat( child, matIdx );			
		}
	}
}
