/*
 * Third-person follow camera around LM_Global.scratch. The constructor takes over Camera.main,
 * resets its settings and precomputes seven feeler directions fanned out behind the target.
 * DoFrame, called once per frame, places a pivot above the target, eases the yaw toward the
 * target's, raycasts along the rotated and scaled feelers, and pulls the camera in where geometry
 * blocks them. Look-at height, distance factor and camera height are smoothed across frames in
 * fields. StartShortCam and StopShortCam blend the distance down to a quarter or back out over two
 * seconds.
 */
using UnityEngine;

/// <summary>
/// L1_Camera.
/// </summary>
public class L1_Camera
{
    protected Camera camera;

    // CameraTilt, CameraLag, CameraHeight
    protected float vFOV = (float)68.0f;
    protected float CameraTiltOrig = (float)10.0f;

    //should be a 7 if possible, but with multiple cameras it might have
    //to be brought down a bit
    protected float CameraLagOrig = (float)7.0f;

    protected float CameraHgtOrig = (float)4.4f;

    protected float inputTiltMin = (float)-45;
    protected float inputTiltMax = (float)30.0;

    protected float rotationHDamping = (float)8.5;
    protected float rotationVDamping = (float)10.0;
    protected float lagDamping = (float)7.0;
    protected float heightDamping = (float)5.0;

    protected float currentHeight;
    protected float currentLookAtHeight;
    protected float currentTargetLookAtHeight;
    protected LU_BiState biState_GoTransparent;
    protected float PreviousVAngle;
    protected Vector3[] feelers;
    protected Vector3[] feelersLocal;
    protected float currentFeelerMultiplier;
    /// <summary>
    /// Distance factor from the previous frame; DoFrame eases from it toward the new raycast result
    /// and stores the result back at the end.
    /// </summary>
    protected float oldLagDistMultiplier = 1.0f;
    
    protected bool raycastHitLastFrame;

	protected float minHeightBelowDefault = 2.0f;

    protected bool doShortCam;
    protected float shortCamStartTime;
    protected float toShortCamDuration = 2.0f;
    protected float maxLagFactor;

    protected int layerMask;

    //
    // L1_Camera
    //

    //IAmAwake
    public L1_Camera()
    {
        _L1_Camera();
    }

    public bool fixedCameraLag = false;
    public bool interpolateHeight = true;
    public bool interpolateRotation = true;

    //GetCameraGameObject
    public Camera GetCameraGameObject()
    {
        return camera;
    }

    public Transform GetTransform()
    {
        return camera.transform;
    }

    //Update/DoFrame
    public void DoFrame()
    {
        _DoFrame();
    }

    /// <summary>
    /// Both switches share one timer: a change is only accepted once the previous change is more
    /// than toShortCamDuration (2 s) old, so each blend finishes before the next can begin.
    /// </summary>
    public void StartShortCam()
    {
        //not 'doShortCam' and time check just in case the other functions are called
        //every frame
        if (doShortCam == false && Time.time - shortCamStartTime > toShortCamDuration)
        {
            doShortCam = true;
            shortCamStartTime = Time.time;
        }
        
    }

    public void StopShortCam()
    {
        //not 'doShortCam' and time check just in case the other functions are called
        //every frame
        if (doShortCam == true && Time.time - shortCamStartTime > toShortCamDuration)
        {
            doShortCam = false;
            shortCamStartTime = Time.time;
        }
    }

    public void ResetLayerMask()
    {
        // -5 is every bit set except bit 2 (value 4), so raycasts skip Unity's Ignore Raycast
        // layer.
        layerMask = -5;
        AddToLayerMask(G.RETICLE_LAYER);
    }

    public int GetLayerMask()
    {
        return layerMask;
    }

    public void SetLayerMask(int _layerMask)
    {
        layerMask = _layerMask;
    }

    public void AddToLayerMask(int layer)
    {
        // Clears the layer's bit, so that layer is excluded from the camera's raycasts; layer & 31
        // keeps the shift within 0-31, e.g. layer 8 clears value 256.
        layerMask &= ~((1 << (layer & 31)));
    }
    
    //
    // private functions
    //
    protected void _L1_Camera()
    {
        camera = Camera.main;

        camera.clearFlags = CameraClearFlags.Skybox;
        camera.backgroundColor = Color.white;
        camera.rect = new Rect(0, 0, 1f, 1f);

        camera.nearClipPlane = 0.3f;
        camera.farClipPlane = 1000;
        camera.fieldOfView = 60;
        camera.orthographic = false;
        camera.orthographicSize = 100;
        camera.depth = 0;
        camera.cullingMask = ~0;
        camera.targetTexture = null;

        camera.transform.position = Vector3.zero;
        camera.transform.rotation = Quaternion.identity;
        // Starting pose only; the first DoFrame recomputes position and rotation from the target.
        camera.transform.Translate(-18.1935f, 4.567497f, -3.5f);
        camera.transform.Rotate(CameraTiltOrig, 90, 0);

        currentHeight = camera.transform.position.y;
        currentLookAtHeight = CameraHgtOrig;
        currentTargetLookAtHeight = CameraHgtOrig;
        biState_GoTransparent = new LU_BiState();

        PreviousVAngle = CameraTiltOrig;

        interpolateHeight = interpolateRotation = true;
        fixedCameraLag = false;

        camera.fieldOfView = vFOV;

        currentFeelerMultiplier = 1.0f;
        feelers = new Vector3[7];
        
        raycastHitLastFrame = true;
        PreviousVAngle = 0;
        doShortCam = false;
        shortCamStartTime = 0.0f;
        maxLagFactor = 1.0f;
        ResetLayerMask();
        

        //rotate the vectors into camera space. feelersLocal is
        //in their local space
        feelersLocal = new Vector3[7];

        // Feeler i uses angle (i+1)*45 degrees minus forward, giving (-sin, 0, cos - 1): for i = 3
        // that is (0, 0, -2), straight behind, and for i = 1 it is (-1, 0, -1), back and to the
        // side, so every feeler has zero or negative z.
        for (int i = 0; i < 7; i++)
        {
            float angle = Mathf.PI / 4.0f * (i + 1);
            float cosine = Mathf.Cos(angle);
            float sine = Mathf.Sin(angle);

            feelersLocal[i] = new Vector3(-sine, 0.0f, cosine) - Vector3.forward;
        }
    }
    
    protected void _DoFrame()
    {
        int charState = 0;
        Vector3 scratchPos = LM_Global.scratch.GetPosition();
        Quaternion scratchRot = LM_Global.scratch.GetRotation();

        // Pivot sits currentLookAtHeight above the target and 0.5 ahead of it in the target's own
        // frame; the camera and every raycast start from it.
        Vector3 v = new Vector3(0.0f, currentLookAtHeight, 0.5f);
        Vector3 tpv = scratchPos + scratchRot * v;

        camera.transform.position = tpv;

		float vA = LM_Global.scratch.GetRotation().eulerAngles.y;
		float crvA = camera.transform.eulerAngles.y;
		// LerpAngle takes the short way round 360; with rotationHDamping 8.5 at 60 fps about 14%
		// of the yaw gap closes each frame.
		crvA = Mathf.LerpAngle(crvA, vA, rotationHDamping * Time.deltaTime);

        if (interpolateRotation == false) crvA = vA;

		Quaternion kQRotation = Quaternion.Euler(0, crvA, 0);
        camera.transform.rotation = kQRotation;
		
		float angleOffset = 0.0f;

        Quaternion kQTilt = Quaternion.Euler(CameraTiltOrig + angleOffset, 0, 0);
        camera.transform.Rotate(CameraTiltOrig + angleOffset, 0, 0);

        for (int i = 0; i < 7; i++)
        {
            feelers[i] = feelersLocal[i];
        }
        // Only the straight-back feeler gets the tilt, which lifts it so the camera placed along
        // it sits above and behind the pivot; the others stay level.
        feelers[3] = kQTilt * feelers[3];

        for (int i = 0; i < 7; i++)
        {
            feelers[i] = kQRotation * feelers[i];
        }

        // Blend progress, clamped to 0-1 and counted from the last short-cam switch; maxLagFactor
        // = frac * 0.75 + 0.25 maps frac 1 to 1 and frac 0 to 0.25.
        float timeSinceShortCamTrigger = (Time.time - shortCamStartTime) / toShortCamDuration;
        if (timeSinceShortCamTrigger < 0.0f) timeSinceShortCamTrigger = 0.0f;
        if (timeSinceShortCamTrigger > 1.0f) timeSinceShortCamTrigger = 1.0f;
        if (doShortCam && timeSinceShortCamTrigger < 1.0f)
        {            
            float frac = 1.0f - TAUtils.AcceleratedMotion(timeSinceShortCamTrigger, 0.4f);
            maxLagFactor = frac * (1.0f - 0.25f) + 0.25f;
        }
        if (doShortCam == false && timeSinceShortCamTrigger < 1.0f)
        {
            float frac = TAUtils.AcceleratedMotion(timeSinceShortCamTrigger, 0.4f);
            maxLagFactor = frac * (1.0f - 0.25f) + 0.25f;
        }

        // Side feelers ease toward length factor 1 in the talk states and toward CameraLagOrig
        // otherwise, at a rate of deltaTime per frame.
        if (charState == G.TALK_EXPLORE || charState == G.TALK_PROJECT)
            currentFeelerMultiplier = Mathf.Lerp(currentFeelerMultiplier, 1.0f, Time.deltaTime);
        else
            currentFeelerMultiplier = Mathf.Lerp(currentFeelerMultiplier, CameraLagOrig, Time.deltaTime);


        // Feeler 3 always takes the full CameraLagOrig factor, so its length is 2 * 7 = 14, and it
        // alone sets the camera's resting distance.
        for (int i = 0; i < 7; i++)
        {
            if (i == 3) //going forward; need full tilt so no piercing happens
                feelers[i] = feelers[i] * CameraLagOrig;
            else
                feelers[i] = feelers[i] * currentFeelerMultiplier;
        }

        // Fractions of feeler length: raycastDist keeps the nearest hit over all feelers,
        // raycastDistLimit a hit on feeler 3 only; both stay 1 when nothing is hit.
        float raycastDist = 1.0f;
		float raycastDistLimit = 1.0f;
                
        raycastHitLastFrame = false;
        
        for (int i = 0; i < 7; i++)
        {
            RaycastHit outHit;
            // Each ray starts 0.5 out along its feeler and runs the rest of the feeler's length,
            // testing only layers left in layerMask.
            if (Physics.Raycast(tpv + feelers[i].normalized * 0.5f, feelers[i], out outHit, feelers[i].magnitude - 0.5f, layerMask))
            {
                if (fixedCameraLag == false)
                {
                    // Example: feeler 3 of length 14 hit at distance 7 gives frac 0.5 and a limit
                    // of 0.495.
                    float frac = outHit.distance / feelers[i].magnitude;

                    if (frac < raycastDist)
                        raycastDist = frac;

                    if (i == 3)
                    {
                        raycastDistLimit = frac * 0.99f;
                    }

                    raycastHitLastFrame = true;
                }
            }
        }

        float lagDistMultiplier;
        if (charState == G.TALK_FULSCREEN)
        {
            lagDistMultiplier = oldLagDistMultiplier;
        }
        else
        {
            // The factor eases toward the nearest hit. It is replaced by maxLagFactor while short
            // cam is on or a blend is still running, then capped by the feeler 3 limit so the
            // camera stops short of a hit straight behind.
            float lagT = lagDamping * Time.deltaTime;
            lagDistMultiplier = Mathf.Lerp(oldLagDistMultiplier, raycastDist, lagT);

            if (doShortCam || (Time.time - shortCamStartTime) < toShortCamDuration)
            {
                lagDistMultiplier = maxLagFactor;
            }

            if (lagDistMultiplier > raycastDistLimit)
            {
                lagDistMultiplier = raycastDistLimit;
            }
        }

        // Closer cameras look from lower: factor 1 gives 4.4 and factor 0 gives 2.8. The smoothed
        // height dropping below 3.4 makes the target transparent and rising back makes it opaque,
        // each on the frame the state flips.
        currentTargetLookAtHeight = Mathf.Lerp(CameraHgtOrig - 1.6f, CameraHgtOrig, lagDistMultiplier);
        currentLookAtHeight = Mathf.Lerp(currentLookAtHeight, currentTargetLookAtHeight, Time.deltaTime * 20.0f);

        biState_GoTransparent.DoFrame(currentLookAtHeight < CameraHgtOrig - 1.0f);

        if (biState_GoTransparent.ChangedToTrueThisFrame())
        {
            LM_Global.scratch.GoTransparent();
        }
        else if (biState_GoTransparent.ChangedToFalseThisFrame())
        {
            LM_Global.scratch.GoOpaque();
        }

        for (int i = 0; i < 7; i++)
        {
            feelers[i] = feelers[i] * lagDistMultiplier;
        }

        // Final position is the pivot plus the scaled straight-back feeler; only its height is
        // smoothed with heightDamping, and horizontal placement follows at once.
        Vector3 p = tpv + feelers[3];
        float tH = p.y;
        if (charState != G.TALK_FULSCREEN)
        {
            if (interpolateHeight)
                currentHeight = Mathf.Lerp(currentHeight, tH, heightDamping * Time.deltaTime);
            else
                currentHeight = tH;
        }
        p.y = currentHeight;


        camera.transform.position = p;
		

        oldLagDistMultiplier = lagDistMultiplier;

        // Debug builds draw the scaled feelers from the pivot for one frame each.
        if (LM_Global.debugBuild)
        {
            for (int i = 0; i < 7; i++)
            {
                Debug.DrawRay(tpv, feelers[i], Color.red);
            }
        }

    }

}
