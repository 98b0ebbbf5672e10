/*
 * Turns mouse and keyboard input into the player's turning and camera tilt each frame, starts the
 * throw animation, and reacts to what the character controller touches. Update blends the q/e keys
 * into the horizontal mouse value, averages it with the previous frame and rotates the object
 * about its up axis, while the vertical mouse axis moves the tilt kept in FollowScratch_script.
 * OnControllerColliderHit handles pickups, door sounds and electric-door hits and pushes
 * rigidbodies; it schedules the ouch sound that Update later plays. Update and ManageScratchSounds
 * need AwakeAnimationStates to have run, and that needs the static scratchForUnity set first.
 */
using UnityEngine;

public class WalkScratchExplorer_script : MonoBehaviour
{
	public Texture2D S1;
	public Texture2D S2;
	
    public static CharacterController controller;
	private Vector3 moveDirection = Vector3.zero;
    public static Animation animationComp;
	
	private float curForwardSpeed;
	private float curSideSpeed;
	
	private float SpeedEpsilon = 0.01f;
   
	public float SideSlowSpeed = 2.0f;
	public  float SideFastSpeed =5.0f;
	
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
	private float jumpSpeed = 0.3f;
	
	public static bool isJumpingForCamera = false;
	
	public static float lastY = 0f;
	
    /// <summary>
    /// Jump phases that ManageScratchSounds reads: AIR gives the take-off grunt and TOUCHDOWN the
    /// landing sound. The state is static, so all instances and other scripts share one value.
    /// </summary>
    public enum JumpStateEnum {NOT, ARMS, AIR, AIR_BEGINLAND, TOUCHDOWN};
    public static JumpStateEnum jumpState = JumpStateEnum.NOT;
	protected bool raycastDownHit = false;
	
	
	private float gravity = 1.3f;
	protected Vector3 slipVector = new Vector3(0,0,0);
	
	protected bool onStairs = false;
	
   public static bool throwing = false; 
   public static float startThrowTime = -1f; 
  
   public static bool startThinking = false; 
   public static bool thinking = false; 
   public static bool sadThinking = false; 
   public static bool stopThinking = false; 
   public static bool stopThinkingYeah = false; 
   
   
   public static float startSadTime = -1f;  
   public static bool beSad        = false; 
   
   public static bool blasted      = false; 
   
   public static bool lyingDown    = false; 
   
   public static float lyingDownTime = -1f; 
   
   public static bool revive = false; 
   
   
   public static Vector3 hitVec    = Vector3.zero; 
   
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
	/// OnControllerColliderHit sets it to 0.25 s after an electric-door hit.
	/// </summary>
	public static float timeToPlayOuchSound = -1f;
	
   	public static GameObject scratchWrapper;
   	public static GameObject scratchForUnity;
	
    // The particle emitter that makes our trail.
    public static ParticleEmitter scratchParticleEmitter;
	

 	public static int restrictMovementIdx = -1;
	
    protected bool controllerisGrounded = false;
    /// <summary>
    /// Horizontal input from the last frame, averaged with the current one in Update.
    /// </summary>
    protected float inputAxisMouseXPrev = 0.0f;
    protected Vector3 impulseDirection = Vector3.zero; // Accumulates impulse w/in fixed update
    /// <summary>
    /// Keyboard turn amount, eased toward -5, +5 or 0. It is added to the mouse X axis, so q and e
    /// turn the player the same way the mouse does.
    /// </summary>
    protected float KeyboardInputForRotation = 0.0f;

	
	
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
	
    /// <summary>
    /// Play-once flags. Each is set when its clip starts and cleared when the animation frame or
    /// jump phase goes back before the trigger point, so each clip sounds once per cycle.
    /// </summary>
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

    public static GameObject scratchBreathingAudio;
	
	
    /// <summary>
    /// Time of the last footstep. Walk, run and side-step share it, so steps played by
    /// ManageScratchSounds are always more than 0.25 s apart.
    /// </summary>
    protected float timeOfLastStep;
	
	/// <summary>
	/// Resets the movement flags. isRunningForward and isRunningBackward are static, so this clears
	/// them for every reader.
	/// </summary>
	protected void ClearState()
	{
		isRunningForward = false;
        isRunningBackward = false;
		
	    raycastDownHit = false;
	}
	
	
	
	// Update is called once per frame
	public void Update() 
	{
		// While GB.noUpdate is set, the animation is stopped every frame and nothing else runs, so
		// turning, throws and a pending ouch sound all wait.
		if (GB.noUpdate)
			animationComp.Stop();
		
		if (GB.noUpdate)
			return;

		float inputAxisMouseX = Input.GetAxis ("Mouse X");
		float inputAxisMouseY = Input.GetAxis ("Mouse Y");
		
		float kbMaxRotSpeed = 5f;
		// Share of the gap closed each frame. At 60 fps it is 5/60 ≈ 0.083, so holding q moves the
		// turn from 0 to about -0.42 in the first frame and close to -5 after about a second. Lerp
		// clamps the share at 1 below 5 fps.
		float kbRotScale = Time.deltaTime * kbMaxRotSpeed ;
		
		
		if(Input.GetKey("q"))
        {
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, -kbMaxRotSpeed, kbRotScale);
        }
        else if(Input.GetKey("e"))
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, kbMaxRotSpeed, kbRotScale);
        else
			KeyboardInputForRotation = Mathf.Lerp(KeyboardInputForRotation, 0.0f, kbRotScale);

		
		
		// Adding the keyboard turn here sends it through the same averaging and 1.25 scale as the
		// mouse.
		inputAxisMouseX += KeyboardInputForRotation;
		
		// Average mouse input.
        float movingAverageInputAxisMouseX = (inputAxisMouseX + inputAxisMouseXPrev) / 2.0f;
        // Stored after use, so the next frame averages against it and any one-frame spike is
        // halved.
        inputAxisMouseXPrev = inputAxisMouseX;

		// Example: mouse X of 4 after 0 averages to 2, and times 1.25 that is a 2.5 degree turn
		// this frame. Multiplying localRotation adds up the turns frame by frame.
		float rotYAmount = movingAverageInputAxisMouseX * 1.25f;
        float tiltXAmount = inputAxisMouseY;
		
		Quaternion RotY = Quaternion.AngleAxis(rotYAmount, Vector3.up);
		transform.localRotation *= RotY;
		
        // The vertical mouse axis changes the shared camera tilt, which is clamped to
        // InputTiltMin..InputTiltMax every frame.
        FollowScratch_script.InputTiltCurrent += tiltXAmount;
		if(FollowScratch_script.InputTiltCurrent < FollowScratch_script.InputTiltMin)
			FollowScratch_script.InputTiltCurrent = FollowScratch_script.InputTiltMin;
		if(FollowScratch_script.InputTiltCurrent > FollowScratch_script.InputTiltMax)
			FollowScratch_script.InputTiltCurrent = FollowScratch_script.InputTiltMax;

        // The left button or f starts a throw only when the throw clip isn't already playing, so
        // repeated presses don't restart it. startThrowTime records when the throw began.
        if(Input.GetMouseButtonDown(0) || Input.GetKeyDown("f"))
		{
			
			if(!animationComp.IsPlaying("throw"))
			{
				throwing = true;
	
				startThrowTime = Time.time;

				animationComp.CrossFade("throw");
				animationComp.wrapMode = WrapMode.Once;
			} 
		}
		
		
		
		
		
		// Plays the ouch clip once its time has passed, then sets the time back to -1 so it plays
		// only once.
		if(timeToPlayOuchSound > -1f && Time.time > timeToPlayOuchSound)
		{
			audio.PlayOneShot(SndC.C.ouch);
			timeToPlayOuchSound = -1f;
		}
		
		
	}
	
    /// <summary>
    /// Caches the controller, the Animation on scratchForUnity and one state per clip name.
    /// scratchForUnity must be set before this call. The null check only logs, so the lookups that
    /// follow then throw.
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
    /// Converts a state's time into a frame number, folding looped time back into one cycle.
    /// Example: a 1 s clip at time 2.4 s gives 2.4, folded to 0.4, which is frame 12. A time
    /// exactly equal to the length is not folded and gives length × 30.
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
	/// Compares the jump phase and the frame of each playing clip with fixed trigger frames, and
	/// starts the matching sound once per cycle. Jump and scratch sounds use Play and wait for the
	/// source to be idle; footsteps use PlayOneShot.
	/// </summary>
	protected void ManageScratchSounds()
    {
		
		
        int framenum;
        // The grunt can start only in frames 0 to 2 of jump_up, so a late check doesn't grunt in
        // mid-air.
        if(jumpState == JumpStateEnum.AIR)
        {          
            framenum = GetCurrentFrame(jumpUpAnimationState); 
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
                
                // World 1 uses SndC.C.jumpLandMtl at volume 0.3 instead of the concrete clip; this
                // method never sets the volume back.
                if(FileIO_script.GetCurrentWorld() == 1)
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
            // The scratch sound can play from frame 15 onward, once per scratch cycle.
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
			
			// Measured once, before either foot can play, so both feet test the same gap.
			float deltaTimeOfLastStep = Time.time - timeOfLastStep;
			
            framenum = GetCurrentFrame(walkAnimationState);
            // Walk steps fall at frame 7 for the left foot and frame 19 for the right. Below each
            // threshold the flag clears, so the next cycle can sound again.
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
        // Both side-step clips use frames 8 and 24. If both clips are playing, sidert is the one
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
	/// The CharacterController calls this during Move for each collider it touches. Order matters:
	/// a pickup returns at once, and an electric-door hit returns before the push code.
	/// </summary>
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.collider.name == "PickupWrapper")
		{
			// The pickup script sits on the wrapper collider's parent. Hiding the wrapper takes
			// its collider out of play, and pickedUp marks the bundle as taken.
			PickupBundle_Parent_script pickupBundle = (PickupBundle_Parent_script)hit.collider.gameObject.transform.parent.gameObject.GetComponent(typeof(PickupBundle_Parent_script));
			
			if(pickupBundle != null)
			{
				if(pickupBundle.pickupWrapper.active)
					pickupBundle.pickupWrapper.active = false;
				
				pickupBundle.pickedUp = true;
			}
			return;
		}
		
		
		// While blasted, every contact queues the impact sound 0.35 s later.
		if(blasted)
		{
			AudioUtils_script.PlayDelayed(audio, SndD.D.bulletImpact, Time.time + 0.35f);
		}
		
		
		
		// Any of these door colliders moves the shared sound object to the player and plays the
		// locked sound unless it is already playing, so repeated touches don't stack the sound.
		if(hit.collider.name == "Mdoor0_c_" || hit.collider.name == "Mdoor1_c_" || hit.collider.name == "Mdoor2_c_"
		 || hit.collider.name == "Mdoor3_c_" || hit.collider.name == "Mdoor4_c_" || hit.collider.name == "Mdoor5_c_"
		 || hit.collider.name == "BDoor0_c_" || hit.collider.name == "BDoor1_c_")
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
		
		
		// Both flags must be clear, so one electric hit is recorded until they are reset. The
		// normal, point and transform are kept in statics.
		if(hitElectricDoor == false && hitElectricDoorEffect == false)
		{
			
			if(hit.collider.name == "ElectricDoor_Placeholder0"
			|| hit.collider.name == "ElectricDoor_Placeholder1"
			|| hit.collider.name == "ElectricDoor_Placeholder2")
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
			
		// A downward move below -0.3 means the player is standing on the body, which is then left
		// alone.
		if (hit.moveDirection.y < -0.3){
			return;
		}
			
		// The push is horizontal only, and velocity is replaced rather than added to: a move
		// direction of (1,0,0) gives a speed of 2 along x.
		Vector3 pushDir = new Vector3 (hit.moveDirection.x, 0.0f, hit.moveDirection.z);
	    if(hit.collider.name != "CellDoor") // Special case for the door.
			body.velocity = pushDir * pushPower;
	}
	
	/// <summary>
	/// Speed given to pushed bodies; like any field, it is set when the object is created, even
	/// though it is declared after its use.
	/// </summary>
	protected float pushPower = 2.0f;
	
}
