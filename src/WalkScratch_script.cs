/*
 * Drives the player character. Update turns it from mouse and keyboard input, tilts the camera,
 * records jump presses, starts throws and triggers sounds. FixedUpdate reads the movement axes,
 * applies gravity, jumps and blast pushes, moves the CharacterController and picks the looping
 * animation. Awake must run first: it finds the Scratch child and caches the Animation and clip
 * states both loops use. jumpedNow carries a space press from Update to the next FixedUpdate, and
 * jumpState set there drives the jump sounds. Flags such as blasted, canMove and
 * restrictMovementIdx are public statics that any script can read or set.
 */
using UnityEngine;

public class WalkScratch_script : MonoBehaviour
{
	public Texture2D S1;
	public Texture2D S2;
	
    public static CharacterController controller;
	private Vector3 moveDirection = Vector3.zero;
    public static Animation animationComp;
	
	private float curForwardSpeed;
	private float curSideSpeed;
	
	/// <summary>
	/// Dead zone: forward or side speeds within ±0.01 count as standing still, and a blast push
	/// below it counts as spent.
	/// </summary>
	private float SpeedEpsilon = 0.01f;
   
	public float SideSlowSpeed = 2.0f;
	public  float SideFastSpeed =5.0f;
	
	/// <summary>
	/// WalkSpeed applies with left shift held and RunSpeed without it. Both are static, so a change
	/// reaches every instance. The run animation plays only above WalkSpeed.
	/// </summary>
	public static float WalkSpeed = 3.0f;
	public static float RunSpeed = 10.0f;

	private float ScratchStartTime;
	private float LastScratchTime;
	private float NextScratch = 30.0f;
	
	private bool Scratching = false;
	
	public static bool isRunningForward = false;
	public static bool isRunningBackward = false;
	
	public static bool forceAJump = false;

	
	public bool isJumping = false;
	
	private float jumpStartTime;
	private bool canJump = true;
	private float jumpSpeed = 0.3f;
	
	public static bool isJumpingForCamera = false;
	
	public static float lastY = 0f;
	
    public enum JumpStateEnum {NOT, ARMS, AIR, AIR_BEGINLAND, TOUCHDOWN};
    public static JumpStateEnum jumpState = JumpStateEnum.NOT;
	protected bool raycastDownHit = false;
	
	
	private float gravity = 1.3f;
	protected Vector3 slipVector = new Vector3(0,0,0);
	
	protected bool onStairs = false;
	
   public static bool throwing = false; 
   public static float startThrowTime = -1f; 
   
   /// <summary>
   /// Set together with throwing when a throw starts, and cleared with it when the throw clip
   /// stops.
   /// </summary>
   public static bool throwingForRuins = false;
  
   public static bool startThinking = false; 
   public static bool thinking = false; 
   public static bool sadThinking = false; 
   public static bool stopThinking = false; 
   public static bool stopThinkingYeah = false; 
  
   public static float startSadTime = -1f;  
   public static bool beSad        = false; 
   
   public static bool blasted      = false; 
   /// <summary>
   /// When set along with blasted, contacts don't queue the impact sound.
   /// </summary>
   public static bool blastedNoSound = false; 
   
   public static bool lyingDown    = false; 
   
   /// <summary>
   /// Seconds to lie down after a blast. With the default of -1, the first check already revives
   /// the player.
   /// </summary>
   public static float lyingDownTime = -1f; 
   
   public static bool revive = false; 
   
   
   public static Vector3 hitVec    = Vector3.zero; 
   
   /// <summary>
   /// Blast timer: -1 between blasts, set at the blast's first step and again when lying down
   /// begins.
   /// </summary>
   public static float startTime    = -1f; 
   public static string hitColliderName = ""; 

   public static bool hitElectricDoor = false; 
   
   public static bool hitElectricDoorEffect = false; 
   
   
   public static float hitElectricDoorStartTime = -1f; 
   
   public static Vector3 hitElectricDoorPoint = Vector3.zero;
   public static Vector3 hitElectricDoorHitPoint = Vector3.zero;
   public static Transform hitElectricDoorHitTransform;
   public static Vector3 hitElectricDoorVec = Vector3.zero;
   
	public static bool inLava = false;
	public static bool inFireVent = false;
   	public static bool inDragonBreath = false;
	
	/// <summary>
	/// Time at which Update plays the ouch clip; -1 means nothing is pending.
	/// </summary>
	public static float timeToPlayOuchSound = -1f;
	
   	public static GameObject scratchWrapper;
   	public static GameObject scratchForUnity;
	
    // The particle emitter that makes our trail.
    public static ParticleEmitter scratchParticleEmitter;
	
	/// <summary>
	/// While false, turning, tilt, walking and jumping all stop.
	/// </summary>
	public static bool canMove = true;
	
    // Stuff for smoothed jumps.
    protected bool justJumped = false;
    /// <summary>
    /// Set in Update when space is pressed, and used and cleared by the next FixedUpdate.
    /// </summary>
    protected bool jumpedNow = false; 

 	/// <summary>
 	/// -1 means movement is free; any other value blocks input in both Update and FixedUpdate.
 	/// </summary>
 	public static int restrictMovementIdx = -1;
	
    protected bool controllerisGrounded = false;
    protected float inputAxisMouseXPrev1 = 0.0f;
    /// <summary>
    /// Blast push in units per second; FixedUpdate scales it by the step time before moving.
    /// </summary>
    protected Vector3 impulseDirection = Vector3.zero; // Accumulates impulse w/in fixed update
    protected float KeyboardInputForRotation = 0.0f;

    protected float rgtRotationStartTime = -1f;
    protected float lftRotationStartTime = -1f;
    protected float rgtRotationLatestTime = -1f;
    protected float lftRotationLatestTime = -1f;
	
	
    public AudioClip breathClip;
    public AudioClip jumpGruntClip;
    public AudioClip jumpLandConcClip;
    public AudioClip jumpLandMtlClip;
    
    public AudioClip runLeftClip;
    public AudioClip runRightClip;
    public AudioClip runLeftConcClip;
    public AudioClip runLeftGrvlClip;
    public AudioClip runLeftMtlClip;
    public AudioClip runRightConcClip;
    public AudioClip runRightGrvlClip;
    public AudioClip runRightMtlClip;
    public AudioClip scratchingClip;
	
    protected bool breathClipPlayed = false;
    protected bool jumpGruntClipPlayed = false;
    protected bool jumpLandConcClipPlayed = false;
    protected bool jumpLandMtlClipPlayed = false;
    protected bool runLeftConcClipPlayed = false;
    protected bool runLeftGrvlClipPlayed = false;
    protected bool runLeftMtlClipPlayed = false;
    protected bool runRightConcClipPlayed = false;
    protected bool runRightGrvlClipPlayed = false;
    protected bool runRightMtlClipPlayed = false;
    protected bool scratchingClipPlayed = false;
    // Set true when in air, false when not.
    protected bool isFallingForSound = false;
    protected AnimationState jumpUpAnimationState;
    protected AnimationState jumpDownAnimationState;
    protected AnimationState runAnimationState;
    protected AnimationState walkAnimationState;
    protected AnimationState sidertAnimationState;
    protected AnimationState sideleftAnimationState;
    protected AnimationState scratchAnimationState;
    protected AnimationState idleAnimationState;

	/// <summary>
	/// World name read each Update. Collisions use it to limit door sounds to Dungeon and electric
	/// doors to Machine.
	/// </summary>
	protected string currWorld = "";
		
    public static GameObject scratchBreathingAudio;
	
	
    /// <summary>
    /// Shared by all footstep sounds, which must be more than 0.25 s apart.
    /// </summary>
    protected float timeOfLastStep;
	
	protected string lastCollider = "";
	
	protected void ClearState()
	{
		isRunningForward = false;
        isRunningBackward = false;
		
	    raycastDownHit = false;
	}
	
	
	
	// Update is called once per frame
	public void Update() 
	{
		// While GB.noUpdate is set, the animation is stopped and the rest of the frame is skipped.
		if (GB.noUpdate)
			animationComp.Stop();
		
		if (GB.noUpdate)
			return;

		float inputAxisMouseX = Input.GetAxis ("Mouse X");
		float inputAxisMouseY = Input.GetAxis ("Mouse Y");
		
		float kbMaxRotSpeed = 2.0f;
		// At 60 fps this closes a third of the gap to ±2 each frame, reaching about 1.97 after ten
		// frames. Lerp clamps the share at 1 below 20 fps, so the turn then jumps straight to its
		// target.
		float kbRotScale = Time.deltaTime * 20.0f ;
		
		bool eORRight = (Input.GetKey("e") || Input.GetKey ("right"));
		bool qORLeft = (Input.GetKey("q") || Input.GetKey ("left"));
		
		
		currWorld = LevelControl_script.GetWorldName();
		
		// If both directions are held, left (q or the left arrow) wins.
		if(qORLeft)
        {
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, -kbMaxRotSpeed, kbRotScale);
        }
        else if(eORRight)
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, kbMaxRotSpeed, kbRotScale);
        else
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, 0.0f, kbRotScale);
		
		
		
		inputAxisMouseX += KeyboardInputForRotation;
		
		// While either shell object is active, turning from both mouse and keyboard is zeroed. For
		// one frame, the average below still mixes in the previous value.
		if(ShellControl_script.ShellFrame != null && ShellControl_script.ShellTop != null)
		{
			if(ShellControl_script.ShellFrame.active || ShellControl_script.ShellTop.active)
			{
				inputAxisMouseX = 0f;
			}
		}
		
		// Average mouse input.
        float movingAverageInputAxisMouseX = (inputAxisMouseX + inputAxisMouseXPrev1) / 2.0f;
        inputAxisMouseXPrev1 = inputAxisMouseX;

		float rotYAmount = movingAverageInputAxisMouseX * 1.25f;
        float tiltXAmount = inputAxisMouseY;
		
		// Restricted, lying down, reviving or frozen: no turn and no tilt this frame, though the
		// averaging history still updates.
		if(restrictMovementIdx != -1 || lyingDown || revive || !canMove)
		{
			rotYAmount = 0f;
			tiltXAmount = 0f;
		}
		
		Quaternion RotY = Quaternion.AngleAxis(rotYAmount, Vector3.up);
		transform.localRotation *= RotY;
		
		
        // Mouse Y is subtracted from the shared tilt, which is then clamped to
        // FollowScratch_script's limits.
        FollowScratch_script.InputTiltCurrent -= tiltXAmount;
		if(FollowScratch_script.InputTiltCurrent < FollowScratch_script.InputTiltMin)
			FollowScratch_script.InputTiltCurrent = FollowScratch_script.InputTiltMin;
		if(FollowScratch_script.InputTiltCurrent > FollowScratch_script.InputTiltMax)
			FollowScratch_script.InputTiltCurrent = FollowScratch_script.InputTiltMax;

		// Kept until the next move step, which may come after this frame's key is up.
		if(Input.GetKeyDown("space"))
			jumpedNow = true;

		// The throw is over once its clip has run, as WalkScratchExplorer_script judges it.
		if(throwing && !animationComp.IsPlaying("throw"))
			throwing = throwingForRuins = false;

        // Any mouse button or f starts a throw, but only while no throw is running. If the clip is
        // still playing, CrossFadeQueued with PlayNow restarts it using a 0.3 s fade.
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.GetKeyDown("f"))
		{
			if(!throwing)
			{
				throwing = true;
				throwingForRuins = true;
	
				startThrowTime = Time.time;
				
				if(!animationComp.IsPlaying("throw"))
					animationComp.CrossFade("throw");
				else
					animationComp.CrossFadeQueued("throw",0.3f, QueueMode.PlayNow);
				
				animationComp.wrapMode = WrapMode.Once;
			} 
		}
		
		
		if(timeToPlayOuchSound > -1f && Time.time > timeToPlayOuchSound)
		{
			audio.PlayOneShot(SndC.C.ouch);
			timeToPlayOuchSound = -1f;
		}
		
		// Runs after the jump state and animations set by the latest FixedUpdate.
		ManageScratchSounds();
	}
	
	/// <summary>
	/// The move step, as the newer controller's: the vertical axis runs forward and back, the
	/// horizontal one steps sideways, shift gives the slower speeds, space jumps and gravity pulls.
	/// Moving through the controller stops the player at colliders and calls
	/// OnControllerColliderHit. While restricted, unable to move or blasted the player takes no
	/// input: it falls and is pushed by a blast.
	/// </summary>
	public void FixedUpdate()
	{
		// Runs before the noUpdate check, so the running flags read false while updates are off.
		ClearState();
		if (GB.noUpdate)
			return;
		
		// Read once per step. isGrounded reflects the previous Move, so the branch below acts on
		// last step's contact.
		controllerisGrounded = controller.isGrounded;
		
		// Blast runs before input is read. When revive clears blasted, input is accepted in that
		// same step.
		if(blasted)
			Blast();
		
		bool free = (restrictMovementIdx == -1 && canMove && !blasted);
		bool slow = Input.GetKey("left shift");
		curForwardSpeed = 0f;
		curSideSpeed = 0f;
		if(free)
		{
			// Example: Vertical 1 without shift gives 10, so run plays. With shift it gives 3,
			// which is not above WalkSpeed, so walk plays. Vertical 0.5 without shift gives 5 and
			// still runs.
			curForwardSpeed = Input.GetAxis("Vertical") * (slow ? WalkSpeed : RunSpeed);
			curSideSpeed = Input.GetAxis("Horizontal") * (slow ? SideSlowSpeed : SideFastSpeed);
		}
		isRunningForward = (curForwardSpeed > SpeedEpsilon);
		isRunningBackward = (curForwardSpeed < -SpeedEpsilon);
		
		// TransformDirection turns the local side and forward speeds into world space; multiplied
		// by deltaTime, this becomes the distance for this step.
		Vector3 step = transform.TransformDirection(new Vector3(curSideSpeed, 0f, curForwardSpeed)) * Time.deltaTime;
		moveDirection.x = step.x;
		moveDirection.z = step.z;
		
		// moveDirection.y is the fall per step: jumpSpeed up at the take-off, less gravity each step.
		// The landing shows one step as TOUCHDOWN.
		if(controllerisGrounded)
		{
			if(jumpState == JumpStateEnum.AIR)
			{
				jumpState = JumpStateEnum.TOUCHDOWN;
				animationComp.wrapMode = WrapMode.Once;
				animationComp.CrossFade("jump_down");
			}
			else
				jumpState = JumpStateEnum.NOT;
			
			moveDirection.y = 0f;
			// A jump needs ground contact and free input. jumpState becomes AIR only here, so
			// stepping off a ledge leaves it at NOT.
			if(jumpedNow && free)
			{
				jumpState = JumpStateEnum.AIR;
				// Take-off: y starts at 0.3 and gravity removes 1.3 × deltaTime each step. At 0.02
				// s steps that is 0.026 per step, so the rise ends after about 12 steps.
				moveDirection.y = jumpSpeed;
				animationComp.wrapMode = WrapMode.Once;
				animationComp.CrossFade("jump_up");
			}
		}
		// Cleared whether or not it was used, so a press made in the air is dropped rather than
		// kept for the landing.
		jumpedNow = false;
		// Applied on the ground too, so each Move presses the controller down and it stays
		// grounded.
		moveDirection.y -= gravity * Time.deltaTime;
		
		// The blast push is added here; it is zero outside a blast.
		controller.Move(moveDirection + impulseDirection * Time.deltaTime);
		
		// Looping animations are chosen only with no jump phase and no throw playing, so jump_down
		// plays out during TOUCHDOWN.
		if(jumpState == JumpStateEnum.NOT && !animationComp.IsPlaying("throw"))
		{
			animationComp.wrapMode = WrapMode.Loop;
			if(isRunningForward || isRunningBackward)
				animationComp.CrossFade(Mathf.Abs(curForwardSpeed) > WalkSpeed ? "run" : "walk");
			else if(curSideSpeed > SpeedEpsilon)
				animationComp.CrossFade("sidert");
			else if(curSideSpeed < -SpeedEpsilon)
				animationComp.CrossFade("sideleft");
			else
				animationComp.CrossFade("idle");
		}
	}
	
	/// <summary>
	/// A blast pushes the player along hitVec until the push dies down, lies it down for
	/// lyingDownTime, then revives it and clears the flags (startTime is -1 between blasts).
	/// </summary>
	protected void Blast()
	{
		// First blast step: start the timer and set the push to hitVec scaled by RunSpeed.
		if(startTime == -1f)
		{
			startTime = Time.time;
			impulseDirection = hitVec * RunSpeed;
		}
		// Each step keeps 1 − 5 × deltaTime of the push, which is 90% at 0.02 s steps. A push of
		// 10 falls below 0.01 after about 66 steps, roughly 1.3 s.
		impulseDirection = Vector3.Lerp(impulseDirection, Vector3.zero, Time.deltaTime * 5.0f);
		
		// Checked first, so revive clears every flag one step after it is set, and the next blast
		// starts fresh with startTime at -1.
		if(revive)
		{
			blasted = false;
			lyingDown = false;
			revive = false;
			hitVec = Vector3.zero;
			lyingDownTime = -1f;
			startTime = -1f;
		}
		else if(lyingDown)
		{
			// Compares the time since lying down began with lyingDownTime; revive takes effect on
			// the following step.
			revive = (Time.time - startTime >= lyingDownTime);
		}
		else if(impulseDirection.magnitude < SpeedEpsilon)
		{
			impulseDirection = Vector3.zero;
			lyingDown = true;
			startTime = Time.time;
		}
	}
	
	public void Awake()
	{
		// scratchForUnity has to be set before AwakeAnimationStates uses it. With no child named
		// Scratch, FindChild returns null and this line throws.
		scratchForUnity = transform.FindChild("Scratch").gameObject;
		AwakeAnimationStates();
	}
	
    /// <summary>
    /// Caches the controller, the Animation on scratchForUnity and one state per clip name. The
    /// null check only logs, so the state lookups that follow then throw.
    /// </summary>
    public void AwakeAnimationStates()
    {
    	controller = (CharacterController)GetComponent(typeof(CharacterController));
		animationComp = (Animation)scratchForUnity.GetComponent(typeof(Animation));
		
		if(animationComp == null)
			GB.SSDebug("animationComp == null");
		
        jumpUpAnimationState = animationComp["jump_up"];
        jumpDownAnimationState = animationComp["jump_down"];
        runAnimationState = animationComp["run"];
        walkAnimationState = animationComp["walk"];
        sidertAnimationState = animationComp["sidert"];
        sideleftAnimationState = animationComp["sideleft"];
        scratchAnimationState = animationComp["scratch"];
        idleAnimationState = animationComp["idle"];
    }

    /// <summary>
    /// Example: a 1 s clip at time 2.4 s folds to 0.4, which is frame 12. A time exactly equal to
    /// the length is not folded and gives length × 30.
    /// </summary>
    protected int GetCurrentFrame(AnimationState state)
    {
		// Frame rate is hardcoded to 30 fps.
		float timeNormalized = state.time / state.length;
                
        // Always get in the 0-1 normalized range.
        if (timeNormalized > 1)
        {
            timeNormalized -= Mathf.Floor(timeNormalized);
        }               
        return (int)Mathf.Floor(timeNormalized * state.length * 30.0f);
    }
	
	/// <summary>
	/// Called every frame from Update. Jump and scratch sounds use Play and wait for the source to
	/// be idle; footsteps use PlayOneShot and share timeOfLastStep.
	/// </summary>
	protected void ManageScratchSounds()
    {
		
		
        int framenum;
        if(jumpState == JumpStateEnum.AIR)
        {          
            framenum = GetCurrentFrame(jumpUpAnimationState); 
            // The grunt starts only in frames 0 to 2 of jump_up, and only once per jump.
            if((framenum<=2) && (audio.isPlaying == false) && (jumpGruntClipPlayed == false))
            {
                audio.loop = false;
                audio.clip = jumpGruntClip;
                audio.Play();
                jumpGruntClipPlayed = true;
            }
			
            jumpLandConcClipPlayed = false; // Make sure that land will play again after this air sequence.
        }
		
        if(jumpState == JumpStateEnum.TOUCHDOWN)
        {
            if(jumpLandConcClipPlayed == false)
            {
                audio.loop = false;
                audio.clip = jumpLandConcClip;
                
                // In the Machine world the metal landing clip plays at volume 0.3; this method
                // never sets the volume back.
                if(LevelControl_script.GetWorldName() == "Machine")
                { // machine
					audio.clip = SndC.C.jumpLandMtl;
					audio.volume = 0.3f;
				}
				
                audio.Play();
                jumpLandConcClipPlayed = true;
            }
            jumpGruntClipPlayed = false; // Make sure that takeoff will play again after this touchdown sequence.
        }
		
		
        if(animationComp.IsPlaying("scratch"))
        {
            framenum = GetCurrentFrame(scratchAnimationState); 
            // The scratch sound plays from frame 15 onward, once per scratch cycle.
            if(framenum < 15)
                scratchingClipPlayed = false; // Reset the play once flag.
            if((framenum >= 15)&&(scratchingClipPlayed == false)
               &&(audio.isPlaying == false))
            {
                audio.loop = false;
                audio.clip = scratchingClip;
                audio.Play();
                scratchingClipPlayed = true;
            }
        }
        
        if(animationComp.IsPlaying("walk"))
        {
			
			// Measured before either foot plays, so both feet test the same gap.
			float deltaTimeOfLastStep = Time.time - timeOfLastStep;
			
            framenum = GetCurrentFrame(walkAnimationState);
            // Walk steps fall at frames 7 and 19; below each threshold the flag clears for the
            // next cycle.
            if(framenum < 7)
                runLeftConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 7)&&(runLeftConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
		       &&(audio.isPlaying == false) && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runLeftClip,1.0f);
                runLeftConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }
            
            if(framenum < 19)
                runRightConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 19)&&(runRightConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
               &&(audio.isPlaying == false) && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runRightClip,1.0f);
                runRightConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }
            
        }
        if(animationComp.IsPlaying("run"))
        {
			float deltaTimeOfLastStep = Time.time - timeOfLastStep;
			
            framenum = GetCurrentFrame(runAnimationState);
        
            // Run steps use frames 8 and 18.
            if(framenum < 8)
                runLeftConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 8)&&(runLeftConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
               &&(audio.isPlaying == false) && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runLeftClip,1.0f);
                runLeftConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }
            
            if(framenum < 18)
                runRightConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 18)&&(runRightConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
				&&(audio.isPlaying == false) && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runRightClip,1.0f);
                runRightConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }
           
        }
        // Both side-step clips use frames 8 and 24; if both are playing, sidert is the one
        // measured.
        if(animationComp.IsPlaying("sidert") || animationComp.IsPlaying("sideleft"))
        {
			
			float deltaTimeOfLastStep = Time.time - timeOfLastStep;
						
            if(animationComp.IsPlaying("sidert"))
                framenum = GetCurrentFrame(sidertAnimationState);
            else
                framenum = GetCurrentFrame(sideleftAnimationState);

            if(framenum < 8)
                runLeftConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 8)&&(runLeftConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
               &&(audio.isPlaying == false) && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runLeftClip,1.0f);
                runLeftConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }

            if(framenum < 24)
                runRightConcClipPlayed = false; // Reset the play once flag.
            if((framenum >= 24)&&(runRightConcClipPlayed == false)
               &&(runRightConcClipPlayed == false)
               &&(audio.isPlaying == false)  && deltaTimeOfLastStep > 0.25f)
            {
                audio.PlayOneShot(runRightClip,1.0f);
                runRightConcClipPlayed = true;
				timeOfLastStep = Time.time;
            }
      
        }
    }
	
	
	
	/// <summary>
	/// The world checks use currWorld from the latest Update. A pickup returns at once, and an
	/// electric-door hit returns before the push code.
	/// </summary>
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		string hitS = hit.collider.name;

		if(hitS == "PickupWrapper")
		{
			// Hiding the parent bundle's wrapper takes its collider out of play, and pickedUp
			// marks the bundle as taken.
			PickupBundle_Parent_script pickupBundle = (PickupBundle_Parent_script)hit.collider.gameObject.transform.parent.gameObject.GetComponent(typeof(PickupBundle_Parent_script));
			
			if(pickupBundle != null)
			{
				if(pickupBundle.pickupWrapper.active)
					pickupBundle.pickupWrapper.active = false;
				
				pickupBundle.pickedUp = true;
			}
			return;
		}

		
		
		// During a blast, each contact queues the impact sound 0.35 s later unless blastedNoSound
		// is set.
		if(blasted && !blastedNoSound)
		{
			AudioUtils_script.PlayDelayed(audio, SndD.D.bulletImpact, Time.time + 0.35f);
		}

		if(currWorld.Equals("Dungeon"))
		{
			// Locked doors move the shared sound object to the player and play the locked sound
			// unless it is already playing.
			if(hitS == "Mdoor0_c_" || hitS == "Mdoor1_c_" || hitS == "Mdoor2_c_"
							 || hitS == "Mdoor3_c_" || hitS == "Mdoor4_c_" || hitS == "Mdoor5_c_"
							 || hitS == "BDoor0_c_" || hitS == "BDoor1_c_")
			{
				// Update the object that has the sound playing ...
				GB.ASObject2.transform.position = this.transform.position;
				
				GB.ASObject2.audio.clip = SndD.D.locked1;
	       		if(GB.ASObject2.audio.isPlaying == false)
				{
					GB.ASObject2.audio.loop = false;
	            	GB.ASObject2.audio.Play();
				}
			}
		}
		
		// Only in the Machine world, and only while both electric flags are clear, so one hit is
		// recorded until they are reset.
		if(hitElectricDoor == false && hitElectricDoorEffect == false && currWorld.Equals("Machine"))
		{
			
			
			if(hitS == "ElectricDoor_Placeholder0"
			|| hitS == "ElectricDoor_Placeholder1"
			|| hitS == "ElectricDoor_Placeholder2")
			{
				
				audio.PlayOneShot(SndC.C.energyBall, 0.5f);
				
				timeToPlayOuchSound = Time.time + 0.25f;
				
				hitElectricDoor = true;
				
		   		hitElectricDoorVec = hit.normal;
				hitElectricDoorHitPoint = hit.point;
				
				hitElectricDoorHitTransform = hit.transform;
				return;
			}
		}
		
        // Dont move the rigidbody if the character is on top of it
        Rigidbody body = hit.collider.attachedRigidbody;
        // Only rigidbodies that are not kinematic are pushed.
        if (body == null || body.isKinematic){
			return;
		}

		// A downward move below -0.3 means the player is standing on the body, which is left
		// alone.
		if (hit.moveDirection.y < -0.3){
			return;
		}
			
		// The push is horizontal, and velocity is replaced rather than added to: a move direction
		// of (1,0,0) gives a speed of 2 along x.
		Vector3 pushDir = new Vector3 (hit.moveDirection.x, 0.0f, hit.moveDirection.z);
	    if(hitS != "CellDoor") // Special case for the door.
			body.velocity = pushDir * pushPower;
	}
	
	/// <summary>
	/// Speed given to pushed bodies; it is set when the object is created.
	/// </summary>
	protected float pushPower = 2.0f;
	
}
