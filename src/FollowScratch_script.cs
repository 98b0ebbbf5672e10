using UnityEngine;

public class FollowScratch_script : MonoBehaviour
{
    // max and min angles for gyro
    public static float InputTiltMin = -45.0f;
	public static float InputTiltMax = 30.0f;

    public static float vFOV = 68.0f;

    public static float CameraTiltOrig = 10.0f;
    public static float CameraLagOrig = 7.0f;
    public static float CameraHgtOrig = 4.4f;

    public static float InputTiltCurrent; // gyro value
    public static float CameraTilt;       // A variable to adjust the tilt (pitch) angle of the camera
    public static float DebugCameraTilt;  // The current debug view tilt angle
    public static float CameraLag;
    public static float CameraHgt;        // how high to put the camera

    private float rotationHDamping = 8.5f;      // how fast to spin horizonatally to catch up with target
    private float rotationVDamping = 10.0f;      // how fast to spin vertically to catch up with target
    private float lagDamping = 7.0f;            // how fast to close the gap as the camera moves
    private float heightDamping = 5.0f;
    private float oldLagDistMultiplier = 1.0f;   // Distance multiplier updated in previous frame
    private float currentHeight = 3.0f;          // how close the camera is getting as it approaches an obstacle

    public Vector3[] feelers = new Vector3[7];  // 7 raycast feelers - one opposite to player forward dir, six around
    private float currentFeelerLength = 1.0f;   // length of longest feeler
    private bool raycastHitLastFrame = true;    // used for getting camera back out again

    public static bool interpolateHeight;
    public static bool fixedCamera;             // Set to true for camera to be fixed in world space

    private float PreviousVAngle;

    private GameObject ScratchObj;

    // have to keep this instance of the script separate from Camera.main.mirrorScript because we re-use 'Camera.main' 
    private Mirror_script mirrorScript; 

    public static bool facingPositiveZ;

    // Called from other scripts to temporarily freeze camera
    private bool freezeCam;

    public static FollowScratch_script followScratch_script;

    public static void FreezeCamera( bool freeze )
    {
        followScratch_script.freezeCam = freeze;
    }

    // Pointer to function to be called in OnPostRender.
    public delegate void OnPostRenderDelegate();
    public static OnPostRenderDelegate onPostRenderDelegate;

    public static Vector3 camPosition;

    public bool shaking;
    public float startShakeTime;

    public bool bigShaking;
    public float startBigShakeTime;
    public float bigShakeDuration;
    public float bigShakeAmplitude;

    protected int portraitMode;

    public static void StartShake()
    {
        followScratch_script.shaking = true;
        followScratch_script.startShakeTime = Time.time;
    }

    protected void DoShake()
    {
        if( !shaking )
        {
            return;
        }
        const float amp = 0.07f; // The amplitude of the shaking
        const float speed = 10.0f; // The undulation frequency of the shaking
        const float dur = 0.2f; // The total duration of the shake
        float elapsed = Time.time - startShakeTime;
        float t = elapsed / dur;
        if( t < 0.0f )
        {
            t = 0.0f;
        }
        if( t > 1.0f )
        {
            t = 1.0f;
        }
        if( t >= 1.0f )
        {
            shaking = false;
        }
        // The shake wave runs at 10 Hz and its size falls linearly to zero over 0.2 s. For
        // example, at 0.1 s the peak is 0.035 units.
        float pos = Mathf.Sin( Mathf.PI * 2.0f * elapsed * speed );
        pos *= amp * ( 1.0f - t );
        Vector3 position = transform.position;
        position.y -= pos;
        transform.position = position;
    }

    public static void StartBigShake( float dur, float amp )
    {
        followScratch_script.bigShaking = true;
        followScratch_script.startBigShakeTime = Time.time;
        followScratch_script.bigShakeDuration = dur;
        followScratch_script.bigShakeAmplitude = amp;
    }

    protected void DoBigShake()
    {
        if( !bigShaking )
        {
            return;
        }
        float amp = bigShakeAmplitude;
        const float speed = 10.0f; // The undulation frequency of the shaking
        float dur = bigShakeDuration;
        float elapsed = Time.time - startBigShakeTime;
        // If the duration is zero or negative, t becomes infinity or NaN. Infinity ends the shake;
        // NaN passes both clamps.
        float t = elapsed / dur;
        if( t < 0.0f )
        {
            t = 0.0f;
        }
        if( t > 1.0f )
        {
            t = 1.0f;
        }
        if( t >= 1.0f )
        {
            bigShaking = false;
        }
        float pos = Mathf.Sin( Mathf.PI * 2.0f * elapsed * speed );
        pos *= amp * ( 1.0f - t );
        Vector3 position = transform.position;
        position.y -= pos;
        transform.position = position;
    }

    public void PositionCamera()
    {
        PositionCameraArg( true );  // interpolate by default
    }

	public void PositionCameraArg( bool interpolate )
	{
		if( freezeCam )
		{
			return;
		}

		// The static interpolateHeight is lowered only for this call and restored at the end of
		// the method.
		bool oldHeightSetting = interpolateHeight;
		if( interpolate == false )
		{
			interpolateHeight = false;
		}

		Vector3 scratchpos = ScratchObj.transform.position;

		Vector3 vec = new Vector3( 0.0f, CameraHgt, 0.0f );
		Vector3 camPos = scratchpos + vec;

        if( GB.debugBuild )
        {
            if( Input.GetKey( "page up" ) )
            {
                DebugCameraTilt -= 30.0f * Time.deltaTime;
            }
            if( Input.GetKey( "page down" ) )
            {
                DebugCameraTilt += 30.0f * Time.deltaTime;
            }
            if( Input.GetKey( "home" ) )
            {
                DebugCameraTilt = CameraTilt;
            }
        }

		transform.position = camPos;

		Vector3 angles = ScratchObj.transform.eulerAngles;
		float targetAngle = angles.y;
		angles = ScratchObj.transform.eulerAngles;
        // This is the yaw used when the player does not face +Z, and always for snapping. It stays
        // in the range 0 to 360 only if eulerAngles.y is already in that range.
        float rotatedAngle = angles.y + 90.0f;
        if ( rotatedAngle >= 360.0f )
            rotatedAngle -= 360.0f;
		float currentAngle = transform.eulerAngles.y;
        if ( facingPositiveZ )
        {
            currentAngle = Mathf.LerpAngle( currentAngle, targetAngle, rotationHDamping * Time.deltaTime );
        }
        else
        {
            currentAngle = Mathf.LerpAngle( currentAngle, rotatedAngle, rotationHDamping * Time.deltaTime );
        }

		// A snap always uses the +90 yaw, even when facingPositiveZ is set.
		if( interpolate == false )
		{
            currentAngle = rotatedAngle;
		}

		Quaternion rotation = Quaternion.Euler(0, currentAngle, 0);
		transform.rotation = rotation;

        if ( FileIO_script.IsCurrentCameraEasy() )
        {
            InputTiltCurrent = 0.0f;
        }
        transform.Rotate( new Vector3( InputTiltCurrent, 0.0f, 0.0f ) );

        // Set up the 7 feelers
        int i;
        for (i = 0; i < 7; i++)
        {
            float angle = (float) 45.0f* Mathf.Deg2Rad * (i+1);
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            // Each feeler is a point on a unit circle at 45-degree steps, minus the forward unit
            // vector, so it points from the circle's back. For i = 3 (180 degrees) this gives (0,
            // 0, -2), straight behind.
            feelers[i] = new Vector3(-sin, 0.0f, cos) - new Vector3(0.0f, 0.0f, 1.0f);
            if (i != 3)
            {
                feelers[i] = transform.TransformDirection(feelers[i]);
            }
        }

        // Feeler 3 is turned by the debug tilt as well as the input tilt, so the centre feeler
        // follows the debug view angle. The next two Rotate calls undo both tilts, leaving only
        // the yaw for the rest of the method.
        transform.Rotate( new Vector3( DebugCameraTilt, 0.0f, 0.0f ) );
        feelers[3] = transform.TransformDirection( feelers[3] );
        transform.Rotate( new Vector3( -DebugCameraTilt, 0.0f, 0.0f ) );
        transform.Rotate( new Vector3( -InputTiltCurrent, 0.0f, 0.0f ) );
		
		// Set current distance target of feelers
		if ( raycastHitLastFrame == false &&
            (GB.GetGameMode() == GB.GameModeEnum.GM_RUNNING_FWD || GB.GetGameMode() == GB.GameModeEnum.GM_RUNNING_BCK ) )
			currentFeelerLength = Mathf.Lerp( currentFeelerLength, 1.0f, Time.time );
		else
			currentFeelerLength = Mathf.Lerp( currentFeelerLength, FollowScratch_script.CameraLag * 0.5f, Time.time );

        // Now update the feelers ready for the raycast
        for (i = 0; i < 7; i++)
        {
            if (i == 3)
            {
                feelers[i] = feelers[i] * FollowScratch_script.CameraLag * 0.5f;
            }
            else
            {
                if ( raycastHitLastFrame == false )
                {
                    feelers[i] = feelers[i] * currentFeelerLength;
                }
                else
                {
                    feelers[i] = feelers[i] * FollowScratch_script.CameraLag * 0.5f;
                }
            }
        }

        // Now do the raycasts
        RaycastHit hit;
        float min_length = 1.0f;
        float vertical_limit = 1.0f;
		// This is reset before the raycasts, so the next frame sees only this frame's hits. A
		// fixed camera skips every hit, so it never sets this back to true.
		raycastHitLastFrame = false;
        for (i = 0; i < 7; i++) {
			// move origin just away from camera centre
            if (Physics.Raycast(camPos + feelers[i].normalized * 0.5f, feelers[i], out hit, (feelers[i].magnitude - 0.5f))) {
				if (fixedCamera)
					continue;
                // This is the fraction of the feeler that is clear. For example, a hit 2.1 units
                // along a 3.5-unit ray gives 0.6, and the shortest such fraction across all
                // feelers becomes min_length.
                float prop = hit.distance / feelers[i].magnitude;
                if (prop < min_length)
                    min_length = prop;
                if (i == 3)
                    vertical_limit = prop * 0.99f;
				raycastHitLastFrame = true;
            }
        }

		float lagDistMultiplier;
        if (GB.GetGameMode() == GB.GameModeEnum.GM_JUMPING )
        {
            // While jumping, the pull-in distance is held at last frame's value, so obstacles
            // passed mid-jump do not move the camera.
            lagDistMultiplier = oldLagDistMultiplier;
        }
        else
        {
            lagDistMultiplier = Mathf.Lerp(oldLagDistMultiplier, min_length, lagDamping * Time.deltaTime);
            if (lagDistMultiplier > vertical_limit)
                lagDistMultiplier = vertical_limit;
        }

        // Scale the feelers by the distance multiplier
        for (i = 0; i < 7; i++ )
		{
			// All feelers are scaled here, but only feeler 3 places the camera. The others are
			// scaled so the debug rays show the same result.
			feelers[i] = feelers[i] * lagDistMultiplier;
		}

        Vector3 collidedCamPos = camPos + feelers[3];
        camPosition = collidedCamPos;

        float currentCentreHeight = collidedCamPos.y;
        if( GB.GetGameMode() != GB.GameModeEnum.GM_JUMPING )
        {
            float targetHeight = Mathf.Lerp( currentHeight, currentCentreHeight, heightDamping * Time.deltaTime );
            if( interpolateHeight == false )
            {
                targetHeight = currentCentreHeight;
            }

            currentHeight = targetHeight;
        }
        if( interpolate == false )
        {
            currentHeight = currentCentreHeight;
        }

        collidedCamPos.y = currentHeight;
        transform.position = collidedCamPos;
		
        oldLagDistMultiplier = lagDistMultiplier;

        if (GB.debugBuild)
        {
            // debug tools:
            for (i = 0; i < 7; i++)
            {
                Debug.DrawRay(camPos, feelers[i], Color.red);
            }
        }

        // Handle the angling of the camera here
        float vChange = currentHeight - camPos.y;
        float xChange = collidedCamPos.x - camPos.x;
        float zChange = collidedCamPos.z - camPos.z;
        float newCamPosPlanarDist = Mathf.Sqrt(xChange * xChange + zChange * zChange);
        // This is the pitch from the pivot point down to the camera. For example, a 1.5 drop over
        // 3.5 units gives about 23 degrees.
        float newVAngle = Mathf.Atan2(vChange, newCamPosPlanarDist) * Mathf.Rad2Deg;

        if ( GB.GetGameMode() == GB.GameModeEnum.GM_JUMPING && newVAngle < CameraTilt )
        {
            newVAngle = PreviousVAngle;
        }

        float vAngle = Mathf.LerpAngle(PreviousVAngle, newVAngle, rotationVDamping * Time.deltaTime);

        // Safety check to prevent the camera looking up when it shoudn't be... Happens when it flips out
        if (Mathf.Abs(vAngle - PreviousVAngle) > 1.0f && vAngle < CameraTilt)
        {
            if (vAngle > PreviousVAngle)
                vAngle = PreviousVAngle + 1.0f;
            if (vAngle < PreviousVAngle)
                vAngle = PreviousVAngle - 1.0f;
        }

        if( Input.GetKey( "left shift" ) && Input.GetKey( "right shift" ) && Input.GetKeyDown( "." ) )
        {
            portraitMode += 1;
        }
        if( Input.GetKey( "left shift" ) && Input.GetKey( "right shift" ) && Input.GetKeyDown( "," ) )
        {
            portraitMode -= 1;
        }
        // This wraps portraitMode into the range 0 to 3 after a keyboard step.
        if( portraitMode < 0 )
        {
            portraitMode += 4;
        }
        if( portraitMode > 3 )
        {
            portraitMode -= 4;
        }

        float hAngle = 0.0f;
        transform.Rotate(new Vector3(vAngle, 0.0f, hAngle));

        PreviousVAngle = vAngle;
        interpolateHeight = oldHeightSetting;
	}

    public void Awake()
	{
        // This stores the static handle that FreezeCamera, StartShake and StartBigShake use. Those
        // must not be called before Awake.
        followScratch_script = (FollowScratch_script) GetComponent( typeof( FollowScratch_script ) );
		CameraTilt = CameraTiltOrig;
		CameraLag = CameraLagOrig;
		CameraHgt = CameraHgtOrig;

        ScratchObj = GameObject.Find( "Scratch" ); // Find the object to track

        mirrorScript = (Mirror_script) gameObject.GetComponent( typeof( Mirror_script ) );

        DebugCameraTilt = CameraTilt;

        // The first camera position update happens after the first video frame is rendered, which sometimes causes incorrectly rendered videos.
        // Hard code the first camera position
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        // This sets a fixed starting pose so the first rendered frame already has a valid camera.
        // PositionCamera only runs later, in LateUpdate.
        transform.Translate( -18.1935f, 4.567497f, -3.5f );
        transform.Rotate( CameraTilt, 90.0f, 0.0f );

        // The height and pitch smoothing start from this fixed pose, so the first interpolated
        // frame doesn't swing.
        currentHeight = transform.position.y;
        PreviousVAngle = CameraTilt;

        updateMirrorCamera = true;

        interpolateHeight = true;
        fixedCamera = false;

		Camera.main.fieldOfView = vFOV;

        portraitMode = 0;

        shaking = false;
		freezeCam = false;
    }

    public static bool updateMirrorCamera;
	
	public void LateUpdate()
	{
        if( GB.noUpdate )
        {
            return;
        }

        // The camera is placed first, then the shakes are added on top of it, then the mirror is
        // positioned from the final pose, then the callbacks run.
        PositionCamera();

        if ( shaking )
            DoShake();

        if ( bigShaking )
            DoBigShake();

        if ( updateMirrorCamera )
        {
            mirrorScript.enabled = true;
            mirrorScript.PositionMirrorCamera();
        }
        else
        {
            mirrorScript.enabled = false;
        }

        // Give control to other scripts that want to render after camera update for a particular frame.
        if( onPostRenderDelegate != null )
        {
            // The callbacks run inside LateUpdate and not inside OnPostRender, so they see this
            // frame's camera pose.
            onPostRenderDelegate();
        }
    }
}
