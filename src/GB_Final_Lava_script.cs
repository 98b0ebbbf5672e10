/*
 * Animates and runs the final lava level. Flow_Lava_script scrolls one object's main texture to
 * make lava, glow and fountains appear to move. GB_Final_Lava_script sets the level up when it
 * wakes and then drives it every frame. Awake copies inspector assets into static fields, finds
 * the portal triggers and calls SynchronousAwake, which places the player wrapper, adds colliders,
 * applies brightness, attaches flow scripts to numbered lava objects, clones vent flame throwers
 * and parks the platforms and boss pad. Update then handles stats, ambience, the exit portal fade,
 * platform slides, pit respawn and shortcut portal flight, and it ends each frame with HandleMode.
 * State is held in static fields that HandleMode and other scripts share, and Update reads and
 * clears trigger flags owned by TriggerTest_Lava_script.
 */
using UnityEngine;

/// <summary>
/// Moves the main texture offset down by rate units per second and wraps it back into range when it
/// drops below zero; with a negative rate the offset climbs instead and the wrap step never
/// applies.
/// </summary>
public class Flow_Lava_script : MonoBehaviour
{
    /// <summary>
    /// Texture units per second; GB_Final_Lava_script sets it from one of its rate tables right
    /// after adding this component.
    /// </summary>
    public float rate;

    /// <summary>
    /// Makes sure the child AudioSource is started only once.
    /// </summary>
    protected bool startedAudio;

    public void Awake()
    {
        startedAudio = false;
    }

	public void Update()
    {
        if (!startedAudio)
        {
            // The threshold is drawn again every frame from 0 to 10 seconds, so starts are spread
            // out but come quickly: at Time.time 2.0 each frame has a 20% chance, and after 10
            // seconds the start is certain.
            if (Time.time > Random.value * 10.0f)
            {
                AudioSource audio = (AudioSource)gameObject.GetComponentInChildren(typeof(AudioSource));
                if (audio != null)
                {
                    audio.Play();
                }
                // Set even when no AudioSource exists so the random check stops running.
                startedAudio = true;
            }
        }

        // The audio start above sits before this early return, so sounds can still begin while
        // updates are paused.
        if(GB.noUpdate)
        {
            return;
        }

        Vector2 vec = renderer.material.GetTextureOffset("_MainTex");
        Vector2 scale = renderer.material.GetTextureScale("_MainTex");
        vec.y -= Time.deltaTime * rate;
        // Example: offset 0.02, rate 0.1 and a 0.5 second frame give -0.03, which wraps to 0.97.
        if (vec.y < 0.0f)
        {
            vec.y += 1.0f;
        }
        renderer.material.SetTextureOffset("_MainTex", vec);
        renderer.material.SetTextureScale("_MainTex", scale);
    }
}

public class GB_Final_Lava_script : MonoBehaviour
{
    public GameObject pickupBundleTemplate;
    public static GameObject s_pickupBundleTemplate;
    public static GameObject s_lavaSteamTemplate;

    public AudioClip ambiance1Clip;
    public AudioClip ambiance2Clip;
    public AudioClip checkPointClip;
    /// <summary>
    /// Static mirrors of the inspector clips, filled in Awake so static code can reach them.
    /// </summary>
    public static AudioClip ambiance1Clip_s;
    public static AudioClip ambiance2Clip_s;
    public static AudioClip checkPointClip_s;

    private static GameObject objSceneRoot = null;

    public static GameObject scratchWrapper = null;
    public static GameObject scratchStartLoc = null;
    public static GameObject scratchStartAtTopLoc = null;
    /// <summary>
    /// Reset to 0 by SynchronousAwake on every load.
    /// </summary>
    public static int scratchCanUnlockIdx = 0;

    /// <summary>
    /// A value of -1 means not fetched yet; the first Update reads it from LevelControl_script and
    /// then uses it as the key for per-minute stats.
    /// </summary>
    public static int GB_Timeser;
    /// <summary>
    /// Base time for minute counting; Update moves it forward by exactly 60 for each minute it
    /// credits, so leftover seconds carry over.
    /// </summary>
    public static float GB_Timeser_time = 0.0f;

    public static GameObject eggPrefab = null;

    public Texture2D c1;
    public Texture2D c2;
    public Texture2D c3;
    public Texture2D c4;
    public Texture2D c5;
    /// <summary>
    /// Countdown digit textures that HandleMode reads; they are copied from the instance fields
    /// because HandleMode is static.
    /// </summary>
    public static Texture2D c1_s;
    public static Texture2D c2_s;
    public static Texture2D c3_s;
    public static Texture2D c4_s;
    public static Texture2D c5_s;

    public static GameObject wallDoor;
    public static int battleRoomIdx = 0;

    public static GameObject platform0;
    public static GameObject platform0Start;
    public static GameObject platform0Stop;
    /// <summary>
    /// closePlatform0 asks for the slide to start and closedPlatform0 marks it finished; a start
    /// time of -1 means the slide has not begun.
    /// </summary>
    public static bool closePlatform0;
    public static bool closedPlatform0;
    public static float closePlatform0StartTime;

    public static GameObject platform1;
    public static GameObject platform1Start;
    public static GameObject platform1Stop;
    public static bool closePlatform1;
    public static bool closedPlatform1;
    public static float closePlatform1StartTime;
    public static GameObject bossElevatorPad;
    public static GameObject countdown;
    public static GameObject bossForce;
    public static AudioSource s_audio;

    /// <summary>
    /// Entry n is the scroll rate for the object named movingLava followed by n.
    /// </summary>
    public static float[] lavaFlowRates =
    {
        0.1f, 0.05f, 0.1f, 0.1f, 0.1f, 0.01f, 0.02f, 0.1f, 0.02f, 0.1f, 0.1f, 0.1f, 0.1f
    };

    /// <summary>
    /// Entry n is the scroll rate for the object named lavaFountain followed by n.
    /// </summary>
    public static float[] fountainFlowRates =
    {
        0.24f, 0.24f, 0.24f, 0.24f, 0.24f, 0.26f, 0.22f, 0.22f, 0.25f, 0.24f
    };

    /// <summary>
    /// Entry n is the rate for GlowLava followed by n; the negative values scroll the texture the
    /// other way.
    /// </summary>
    public static float[] glowFlowRates =
    {
        -0.05f, -0.01f, -0.05f, -0.01f, -0.05f, -0.01f, -0.02f, -0.05f, -0.02f, -0.05f, -0.05f, -0.05f, -0.05f
    };

    /// <summary>
    /// The child named Scratch under the wrapper, whose scale LateUpdate sets every frame.
    /// </summary>
    protected static Transform scratchForUnityTransform = null;

    public static GameObject portal;
    /// <summary>
    /// inPortal marks the shortcut flight as running; the start time and position are the fixed
    /// ends it interpolates from.
    /// </summary>
    public static bool inPortal;
    public static float inPortalStartTime;
    public static Vector3 inPortalStartPos;

    public void Awake()
    {
        // The static copies must be filled before anything else, because HandleMode and the
        // countdown read c5_s and s_audio through them.
        ambiance1Clip_s = ambiance1Clip;
        ambiance2Clip_s = ambiance2Clip;
        checkPointClip_s = checkPointClip;

        s_audio = audio;

        portalOpened = false;
        fadeOut = false;
        setShader = false;
		closingPortal = false;

        c1_s = c1;
        c2_s = c2;
        c3_s = c3;
        c4_s = c4;
        c5_s = c5;

        // GameObject.Find only returns active objects, so each trigger is found and wrapped before
        // it is deactivated; Update afterwards queries only the Trigger wrappers.
        GameObject portal0 = GameObject.Find("Portal_trigger");
        portTrigger = new Trigger(portal0);
        portalControl = GameObject.Find("Portal_Final").GetComponent<PortalControl_script>();
        portal0.active = false;

        GameObject portalOpen0 = GameObject.Find("Trigger_Portal");
        openPortalTrigger = new Trigger(portalOpen0);
        portalOpen0.active = false;

        SynchronousAwake();

        // testMat is the material whose shader Update swaps halfway through the exit fade.
        GameObject root = GameObject.Find("R01_globalMover/R01_mover/R01_root");
        testMat = root.renderer.material;
    }

    /// <summary>
    /// Resets the level in order: later steps use objects found and flags set by earlier ones, such
    /// as the lava steam template and the flame thrower template.
    /// </summary>
    public static void SynchronousAwake()
    {
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;

        scratchWrapper = GameObject.Find("ScratchWrapper");
        GB.scratchWrapper = scratchWrapper;
        scratchForUnityTransform = scratchWrapper.transform.FindChild("Scratch");
        if (scratchForUnityTransform == null)
        {
            GB.SSDebug("scratchForUnityTransform == null");
        }

        string scratchStartName = "ScratchStart0";
        scratchCanUnlockIdx = 0;

        scratchStartLoc = GameObject.Find(scratchStartName);
        if (scratchStartLoc == null)
        {
            GB.SSDebug("scratchStartLoc == null");
        }

        scratchStartAtTopLoc = GameObject.Find("ScratchStartLocationTop");
        if (scratchStartAtTopLoc == null)
        {
            GB.SSDebug("scratchStartAtTopLoc == null");
        }

        Vector3 scratchStartPos = scratchStartLoc.transform.position;
        Quaternion scratchStartRot = scratchStartLoc.transform.rotation;

        // Moves the player wrapper onto the start marker at unit scale.
        scratchWrapper.transform.localPosition = new Vector3(scratchStartPos.x, scratchStartPos.y, scratchStartPos.z);
        scratchWrapper.transform.localRotation = new Quaternion(scratchStartRot.x, scratchStartRot.y, scratchStartRot.z, scratchStartRot.w);
        scratchWrapper.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        WalkScratch_script.WalkSpeed = 6.0f;
        WalkScratch_script.RunSpeed = 15.0f;

        AttenuateScratch_script.SynchronousAwake();

        // Clearing noUpdate lets this script's Update and every Flow_Lava_script scroll run.
        GB.noUpdate = false;
        if (GB.ND) GB.SSDebug("19");
        TAWindowBase.SetHints(1);

        objSceneRoot = GameObject.Find("SceneRoot");
        if (objSceneRoot != null)
        {
            // Walks every object under SceneRoot and adds mesh colliders wherever the name asks
            // for one.
            RecursivelyAddColliders(objSceneRoot.transform);
        }

        TriggerTest_Lava_script.SynchronousAwake();

        GameOptions options = FileIO_script.GetCurrentOptions();
        Color ambientLight = new Color(options.brightness, options.brightness, options.brightness, 1.0f);
        RenderSettings.ambientLight = ambientLight;
        // The shader value maps brightness b to b/2 + 0.25, so b = 1 gives 0.75 and b = 0 gives
        // 0.25.
        Shader.SetGlobalFloat("_BrightnessOption", options.brightness / 2.0f + 0.25f);
        Shader.SetGlobalFloat("_NewShadowFactor", 1.0f);
        Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f);

        Key_Lava_script.SynchronousAwake();

        ScoreControl_script.Healed();

        // -1 is the marker that makes Update fetch the key on its first frame.
        GB_Timeser = -1;
        GB_Timeser_time = Time.time;

        int count;

        count = 0;
        s_lavaSteamTemplate = GameObject.Find("LavaSteamTemplate");
        if (s_lavaSteamTemplate == null)
        {
            GB.SSDebug("s_lavaSteamTemplate == null");
        }
        // Finds movingLava0, movingLava1 and so on, and stops at the first missing number, so any
        // object after a gap in the numbering gets no flow, collider, audio or steam.
        while (true)
        {
            GameObject go = GameObject.Find("movingLava" + count.ToString());
            if (go == null)
            {
                break;
            }

            Flow_Lava_script flow = (Flow_Lava_script)go.AddComponent(typeof(Flow_Lava_script));
            flow.rate = lavaFlowRates[count];

            // Adds a trigger box collider and puts the object on layer 15.
            BoxCollider boxtg = (BoxCollider)go.AddComponent(typeof(BoxCollider));
            boxtg.isTrigger = true;

            go.layer = 15;
            count++;

            // Adds a looping bubbling sound as a child placed at the lava object's origin.
            GameObject flowAudioGo = (GameObject)GameObject.Instantiate(GB.ASObjectL2);
            flowAudioGo.audio.clip = SndL.L.lavaFlowBubbly;
            flowAudioGo.audio.loop = true;
            flowAudioGo.transform.parent = go.transform;
            flowAudioGo.transform.localPosition = Vector3.zero;

            GB_Lava_script.AddSteam(go, s_lavaSteamTemplate);
        }

        count = 0;
        while (true)
        {
            // Glow objects only get a scroll; they get no audio and no steam.
            GameObject go = GameObject.Find("GlowLava" + count.ToString());
            if (go == null)
            {
                break;
            }

            Flow_Lava_script flow = (Flow_Lava_script)go.AddComponent(typeof(Flow_Lava_script));
            flow.rate = glowFlowRates[count];
            count++;
        }

        count = 0;
        while (true)
        {
            // Same contiguous numbering rule as above; each fountain gets a looping flow sound and
            // steam.
            GameObject go = GameObject.Find("lavaFountain" + count.ToString());
            if (go == null)
            {
                break;
            }

            Flow_Lava_script flow = (Flow_Lava_script)go.AddComponent(typeof(Flow_Lava_script));
            flow.rate = fountainFlowRates[count];
            count++;

            GameObject flowAudioGo = (GameObject)GameObject.Instantiate(GB.ASObjectL2);
            flowAudioGo.audio.clip = SndL.L.lavaFlow1;
            flowAudioGo.audio.loop = true;
            flowAudioGo.transform.parent = go.transform;
            flowAudioGo.transform.localPosition = Vector3.zero;

            GB_Lava_script.AddSteam(go, s_lavaSteamTemplate);
        }

        GameObject flameThrowerForVents = GameObject.Find("FlameThrowerForVents");

        count = 0;
        // Runs only if the template exists; each FireBlast marker gets its own clone at the
        // marker's position and rotation.
        while(flameThrowerForVents != null)
        {
            GameObject go = GameObject.Find("FireBlast" + count.ToString());
            if (go == null)
            {
                break;
            }

            GameObject goFT = (GameObject)GameObject.Instantiate(flameThrowerForVents);
            goFT.transform.position = go.transform.position;
            goFT.transform.rotation = go.transform.rotation;
            FlameThrower_Lava_script flameThrowerScript = (FlameThrower_Lava_script)goFT.AddComponent(typeof(FlameThrower_Lava_script));

            GameObject flameAudioGo = (GameObject)GameObject.Instantiate(GB.ASObjectL3);
            flameAudioGo.audio.clip = SndL.L.flameThrower;
            flameAudioGo.audio.loop = true;
            flameAudioGo.transform.parent = goFT.transform;
            flameAudioGo.transform.localPosition = Vector3.zero;

            // Vent 0 gets the default Initialize call and then a second call with index 1 and
            // three extra values; every other vent gets only the first call.
            flameThrowerScript.Initialize(count);
            if (count == 0)
            {
                flameThrowerScript.Initialize(count + 1, 3.0f, 3.0f, 0.0f);
            }
            count++;
        }

        if(flameThrowerForVents != null)
        {
            // Removes the template once it has been cloned, so only the clones remain in the
            // scene.
            GameObject.Destroy(flameThrowerForVents);
        }


        platform0 = GameObject.Find("platform0_c_");
        if (platform0 == null)
        {
            GB.SSDebug("platform0 == null");
        }

        platform0Start = GameObject.Find("aMiniBossB5start0");
        if (platform0Start == null)
        {
            GB.SSDebug("platform0Start == null");
        }

        platform0Stop = GameObject.Find("aMiniBossB4end0");
        if (platform0Stop == null)
        {
            GB.SSDebug("platform0Stop == null");
        }

        closePlatform0 = false;
        closedPlatform0 = false;
        closePlatform0StartTime = -1.0f;

        // Both platforms start at their start markers; Update moves them toward the stop markers
        // once a slide is requested.
        platform0.transform.position = platform0Start.transform.position;

        platform1 = GameObject.Find("platform1_c_");
        if (platform1 == null)
        {
            GB.SSDebug("platform1 == null");
        }

        platform1Start = GameObject.Find("bMiniBossB5start1");
        if (platform1Start == null)
        {
            GB.SSDebug("platform1Start == null");
        }

        platform1Stop = GameObject.Find("bMiniBossB5end1");
        if (platform1Stop == null)
        {
            GB.SSDebug("platform1Stop == null");
        }

        closePlatform1 = false;
        closedPlatform1 = false;
        closePlatform1StartTime = -1.0f;

        platform1.transform.position = platform1Start.transform.position;

        bossElevatorPad = GameObject.Find("up_c_");
        if (bossElevatorPad == null)
        {
            GB.SSDebug("bossElevatorPad null");
        }
        // Lowers the boss pad to local y -20, the same floor that HandleMode mode 6 brings it back
        // to; mode 2 raises it from here.
        Vector3 pos = bossElevatorPad.transform.localPosition;
        pos.y = -20.0f;
        bossElevatorPad.transform.localPosition = pos;

        countdown = GameObject.Find("Countdown");
        // Hidden until the countdown in HandleMode shows it.
        countdown.active = false;

        bossForce = GameObject.Find("BossForce_c_");
        if (bossForce == null)
        {
            GB.SSDebug("bossForce null");
        }

        portal = GameObject.Find("Portalnew");
        if (portal == null)
        {
            GB.SSDebug("cannot find Portalnew");
        }

        inPortal = false;

        // Resetting the state machine here makes the boss sequence start over on each load.
        finalMode = 0;
    }

    /// <summary>
    /// Adds a MeshCollider to any object whose name contains "_c_" or "_rc_" and has none yet, then
    /// does the same for all children, even under parents without the marker.
    /// </summary>
    protected static void RecursivelyAddColliders(Transform node)
    {
        GameObject go = node.gameObject;
        string name = go.name;

        bool needsCollider = false;
        int i;
        // The bound covers every start index of a 3-character window, and names shorter than 3
        // characters skip the loop. Example: "platform0_c_" has length 12, so i runs 0 to 9 and i
        // = 9 matches.
        for (i = 0; i < name.Length - 2; i++)
        {
            if (name.Substring(i, 3).Equals("_c_"))
            {
                needsCollider = true;
            }
        }
        for (i = 0; i < name.Length - 3; i++)
        {
            if (name.Substring(i, 4).Equals("_rc_"))
            {
                needsCollider = true;
            }
        }

        if (needsCollider && go.GetComponent(typeof(MeshCollider)) == null)
        {
            go.AddComponent(typeof(MeshCollider));
        }

        foreach (Transform nodeChild in node)
        {
            RecursivelyAddColliders(nodeChild);
        }
    }

    protected Trigger portTrigger;
    protected PortalControl_script portalControl;

    protected Trigger openPortalTrigger;
    protected bool portalOpened;

    /// <summary>
    /// Starting far in the past makes the first ambience play on the first Update.
    /// </summary>
    protected float timeOfLastAmbiance = -1000.0f;

    protected bool fadeOut;
    protected float fadeTimeStart;
    protected Material testMat;
    protected bool setShader;
	protected bool closingPortal;
    protected float waitTime;

    protected float timeOfTextCheckpointReached;

    public static bool canTriggerCheckpoint;

    public static int finalMode = 0;
    public static int countdownIdx = 0;
    public static float countdownTimer = 0.0f;

    public static bool wonFinalBattle = false;

    /// <summary>
    /// Only frames after the first 10 seconds count, so the slow startup frames are left out.
    /// </summary>
    private float minfps = 1000.0f;

    public void Update()
    {
        if (GB.noUpdate)
        {
            return;
        }

        // fps comes from the smoothed frame time. Readings of 10000 or more are kept out of the
        // max and the running total, but they still count toward the minimum and framesTotal.
        float fps = 1.0f / Time.smoothDeltaTime;
        if (fps < GB.fpsMin)
        {
            GB.fpsMin = fps;
        }
        if (fps > GB.fpsMax && fps < 10000.0f)
        {
            GB.fpsMax = fps;
        }
        if (fps < 10000.0f)
        {
            GB.fpsTotal += fps;
        }
        GB.framesTotal++;
        if (Time.time > 10.0f && fps < minfps)
        {
            minfps = fps;
        }
        if (GB.debugBuild)
        {
            // Example: 59.94 and 30 display as "59.9 : 30.0".
            guiText.text = fps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0");
        }
        else
        {
            guiText.text = "";
        }

        if(GB_Timeser == -1)
        {
            GB_Timeser = LevelControl_script.GetTimeser();
        }

        // A long stall catches up over several frames. If Time.time reaches 125 with the base at
        // 0, one frame credits a minute and sets the base to 60, and the next frame credits
        // another and sets it to 120.
        if(Time.time - GB_Timeser_time >= 60.0f)
        {
            FileIO_script.IncrementTimeserStats_Minutes(GB_Timeser, 1);
            GB_Timeser_time += 60.0f;
        }

        if (Time.time - timeOfLastAmbiance > 60.0f)
        {
            audio.clip = Random.value < 0.5f ? ambiance1Clip : ambiance2Clip;
            audio.volume = 0.75f;
            audio.Play();
            // Random.Range with ints returns 0 to 29, so the next ambience starts 60 to 89 seconds
            // after this one.
            timeOfLastAmbiance = Time.time + Random.Range(0, 30);
        }

        if (finalMode == 0)
        {
            if (TriggerTest_Lava_script.inTrigger_DoorBoss == true)
            {
                finalMode = 1;
            }
        }

        // The flag is only read here, not cleared; once the slide finishes, closedPlatform0 stops
        // further requests.
        if (TriggerTest_Lava_script.inTrigger_Jen && !closedPlatform0)
        {
            closePlatform0 = true;
        }

        // Tests a point one unit above the wrapper's pivot.
        Vector3 scratchPos = scratchWrapper.transform.position + Vector3.up;
        if (!portalOpened && openPortalTrigger.IsPointInTrigger(scratchPos))
        {
            portalControl.Open();
            portalOpened = true;
        }

        // Entering the exit portal locks movement, silences music and starts a one second hold
        // before the fade.
        if (!fadeOut && portTrigger.IsPointInTrigger(scratchWrapper.transform.position + Vector3.up))
		{
			WalkScratch_script.restrictMovementIdx = 0;
            fadeOut = true;
            fadeTimeStart = Time.time;
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
            waitTime = Time.time + 1.0f;
        }
        if (fadeOut && !closingPortal)
        {
            // During the hold the start is kept at the current time, so fac stays 0. After that
            // fac rises to 1 in half a second; for example, 1.25 seconds after entry fac is 0.5.
            if (Time.time < waitTime)
            {
                fadeTimeStart = Time.time;
            }
            float fac = (Time.time - fadeTimeStart) * 2.0f;
            if (fac > 1.0f)
            {
                fac = 1.0f;
            }
            Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f - fac);
            if (!setShader)
            {
                // The shader is swapped only once, after the fade passes halfway.
                if (fac > 0.5f)
                {
                    setShader = true;
                    testMat.shader = Shader.Find("1TimezAttack/ScratchInRuinsA");
                }
            }
            // fac is clamped to exactly 1.0 above, so this equality test does fire.
            if (fac == 1.0f)
            {
				closingPortal = true;
                portalControl.Close();
            }
        }
		if(closingPortal)
		{
	        // Keeps the player invisible every frame until the portal reports closed. Setting
	        // noUpdate then makes this Update return early on later frames.
	        Shader.SetGlobalFloat("_ScratchAlphaFac", 0.0f);
            if (portalControl.IsClosed())
            {
                GB.noUpdate = true;
                WalkScratch_script.restrictMovementIdx = -1;
                TAWindowBase.RaiseCheckpoint();

                GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
            }
		}

        if (closePlatform0 && !closedPlatform0)
        {
            // The first frame of a slide records its start; the -1 value marks that it has not
            // begun.
            if (closePlatform0StartTime == -1.0f)
            {
                closePlatform0StartTime = Time.time;
            }

            // Time is spread linearly over 2 seconds and shaped by ComputePositionPercentage. The
            // slide ends only when that shaped value reaches 1.
            float percentage = (Time.time - closePlatform0StartTime) / 2.0f;
            if (percentage < 0.0f) { percentage = 0.0f; }
            if (percentage > 1.0f) { percentage = 1.0f; }

            float distancePercentage = Drawbridge_Machine_script.ComputePositionPercentage(percentage);
            if (distancePercentage >= 1.0f)
            {
                distancePercentage = 1.0f;
                closePlatform0 = false;
                closedPlatform0 = true;
            }

            platform0.transform.position = Vector3.Lerp(platform0Start.transform.position, platform0Stop.transform.position, distancePercentage);
        }

        if (closePlatform1 && !closedPlatform1)
        {
            if (closePlatform1StartTime == -1.0f)
            {
                closePlatform1StartTime = Time.time;
            }

            float percentage = (Time.time - closePlatform1StartTime) / 2.0f;
            if (percentage < 0.0f) { percentage = 0.0f; }
            if (percentage > 1.0f) { percentage = 1.0f; }

            float distancePercentage = Drawbridge_Machine_script.ComputePositionPercentage(percentage);
            if (distancePercentage >= 1.0f)
            {
                distancePercentage = 1.0f;
                closePlatform1 = false;
                closedPlatform1 = true;
            }

            platform1.transform.position = Vector3.Lerp(platform1Start.transform.position, platform1Stop.transform.position, distancePercentage);
        }

        if (TriggerTest_Lava_script.inTrigger_Pit)
        {
            // Clearing the flag makes the respawn happen once per trigger entry.
            TriggerTest_Lava_script.inTrigger_Pit = false;

            // Places the player 3 units above the top start marker and snaps the camera to follow.
            scratchWrapper.transform.position = scratchStartAtTopLoc.transform.position + new Vector3(0.0f, 3.0f, 0.0f);
            scratchWrapper.transform.rotation = scratchStartAtTopLoc.transform.rotation;
            FollowScratch_script.followScratch_script.PositionCameraArg(false);
        }
        // Spins the portal at 70 degrees per second around Y every frame.
        portal.transform.rotation *= Quaternion.Euler(0.0f, -Time.deltaTime * 70.0f, 0.0f);

        // Clearing the flag and checking inPortal keep a flight from being restarted while one is
        // already running.
        if (TriggerTest_Lava_script.inTrigger_ShortcutToTop && !inPortal)
        {
            GB.ASObject1.audio.volume = 0.0f;
            TriggerTest_Lava_script.inTrigger_ShortcutToTop = false;
            inPortal = true;
            inPortalStartTime = Time.time;
            inPortalStartPos = scratchWrapper.transform.position;

            AudioUtils_script.PlayDelayedAtCamera(SndD.D.portalSuck, Time.time, 1.0f);
        }
        if (inPortal == true)
        {
            // The flight takes 0.5 seconds. Horizontal progress follows p^0.5, which is fast
            // early, and vertical progress follows p^1.1, which is close to linear. At p = 0.25
            // the player is 50% of the way across and about 22% of the way up.
            float percentage = (Time.time - inPortalStartTime) / 0.5f;
            Vector3 dir = portal.transform.position - inPortalStartPos;

            Vector3 dirXZ = dir;
            dirXZ.y = 0.0f;
            float distanceXZ = dirXZ.magnitude;
            float distanceXZNow = distanceXZ * MotionFunction_Parabolic(percentage, 0.5f);
            // If the start is straight below the portal, the horizontal vector is zero,
            // normalizing leaves it zero, and only the height changes.
            dirXZ.Normalize();

            float distanceY = dir.y;
            float distanceYNow = distanceY * MotionFunction_Parabolic(percentage, 1.1f);

            scratchWrapper.transform.position = inPortalStartPos + dirXZ * distanceXZNow + new Vector3(0.0f, distanceYNow, 0.0f);

            // The player shrinks from full size as the flight goes on, but never below 0.1.
            float factor = 1.0f - percentage;
            if (factor < 0.1f)
            {
                factor = 0.1f;
            }

            scratchWrapper.transform.localScale = new Vector3(factor, factor, factor);

            if (percentage >= 1.0f)
            {
                // On arrival the player keeps the same height above the top marker that it had
                // above the start marker. Entering at y 12 with the start marker at y 2 lands 10
                // units above the top marker.
                float y = inPortalStartPos.y - scratchStartLoc.transform.position.y;
                scratchWrapper.transform.position = scratchStartAtTopLoc.transform.position + new Vector3(0.0f, y, 0.0f);
                scratchWrapper.transform.rotation = scratchStartAtTopLoc.transform.rotation;
                scratchWrapper.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                FollowScratch_script.followScratch_script.PositionCameraArg(false);

                inPortal = false;
            }
        }

        // The boss state machine runs last, after every flag above has been updated this frame.
        HandleMode();
    }

    /// <summary>
    /// Uses a power of 2 by default.
    /// </summary>
    protected static float MotionFunction_Parabolic(float x)
    {
        return MotionFunction_Parabolic(x, 2.0f);
    }

    protected static float MotionFunction_Parabolic(float x, float powerFactor)
    {
        // Clamping keeps the result in 0 to 1 even when the caller's progress runs past 1 on the
        // last frame.
        if (x < 0.0f) { x = 0.0f; }
        if (x > 1.0f) { x = 1.0f; }
        return Mathf.Pow(x, powerFactor);
    }

    /// <summary>
    /// Runs after every Update, so it overrides any scale set on the child this frame. The
    /// wrapper's own scale during the portal flight still multiplies on top of it.
    /// </summary>
    public void LateUpdate()
    {
        if (scratchForUnityTransform)
        {
            scratchForUnityTransform.localScale = new Vector3(0.0625f, 0.0625f, 0.0625f);
        }
    }

    /// <summary>
    /// This is a one-way state machine. 0 waits at the boss door. 1 starts the fight. 2 raises the
    /// pad while counting down. 3 hands control to the dragon. 4 waits while the dragon runs the
    /// final battle, which sets 5 when it is over. 5 records the results. 6 lowers the pad and
    /// restores the camera. 7 snaps the pad back up. 8 is done. Each step can fall through into the
    /// next within the same frame.
    /// </summary>
    public static void HandleMode()
    {
        // Runs for one frame. The countdown index starts at 6 so the first one-second tick shows
        // 5, and control then falls straight into mode 2.
        if (finalMode == 1) 
        {
            BattleControl_script.inFinalBattle = true;
            DragonAI_Final_Lava_script.Awaken();
            DragonAI_Final_Lava_script.controller.Move(new Vector3(0.0f, -3.0f, 0.0f));

            countdownTimer = Time.time;
            countdown.guiTexture.texture = c5_s;
            countdownIdx = 6;

            finalMode = 2;
        }

        // The pad and the dragon rise by the same 3 units per second, so the dragon rides the pad.
        // The climb from -20 to 0.7068689 takes about 6.9 seconds.
        if (finalMode == 2) 
        {
            Vector3 pt = bossElevatorPad.transform.localPosition;
            Vector3 ptDragon = DragonAI_Final_Lava_script.dragonWrapper.transform.position;
            float amountToMove = Time.deltaTime * 3.0f;
            pt.y += amountToMove;
            ptDragon.y += amountToMove;
            if (pt.y > 0.7068689f)
            {
                pt.y = 0.7068689f;
                countdown.active = false;
                finalMode = 3;
            }
            bossElevatorPad.transform.localPosition = pt;
            DragonAI_Final_Lava_script.dragonWrapper.transform.position = ptDragon;

            // One tick per second: ticks 1 to 5 show digits 5 down to 1 with a beep, and tick 6
            // reaches 0, hides the display and plays the end sound, just before the pad arrives.
            if (Time.time - countdownTimer >= 1.0f)
            {
                countdownIdx--;
                countdownTimer = Time.time;
                countdown.active = true;
                if (countdownIdx <= 0)
                {
                    countdown.active = false;
                }
                else
                {
                    switch (countdownIdx)
                    {
                        case 5:
                            countdown.guiTexture.texture = c5_s;
                            s_audio.PlayOneShot(SndC.C.countdown);
                            break;
                        case 4:
                            countdown.guiTexture.texture = c4_s;
                            s_audio.PlayOneShot(SndC.C.countdown);
                            break;
                        case 3:
                            countdown.guiTexture.texture = c3_s;
                            s_audio.PlayOneShot(SndC.C.countdown);
                            break;
                        case 2:
                            countdown.guiTexture.texture = c2_s;
                            s_audio.PlayOneShot(SndC.C.countdown);
                            break;
                        case 1:
                            countdown.guiTexture.texture = c1_s;
                            s_audio.PlayOneShot(SndC.C.countdown);
                            break;
                    }
                }
                if (countdownIdx == 0)
                {
                    s_audio.PlayOneShot(SndC.C.countdownEnd);
                }
            }
        }

        // Mode 4 has no branch here, so the machine waits until mode 5 is set from outside.
        if (finalMode == 3) 
        {
            DragonAI_Final_Lava_script.dragonMode = DragonAI_Final_Lava_script.DragonModeEnum.OM_IDLE;
            finalMode = 4;
        }

        // Runs for one frame, so results are recorded only once.
        if (finalMode == 5) 
        {
            BattleControl_script.inFinalBattle = false;
            ScoreControl_script.RecordTimeserResults();
            finalMode = 6;
        }

        // The pad and dragon sink at 3 units per second while the camera eases back. Tilt rises at
        // 5 per second and lag at 1 per second, each capped at its original value, and height
        // falls at 0.5 per second, floored at its original value.
        if (finalMode == 6)
        { 
            Vector3 pt = bossElevatorPad.transform.localPosition;
            Vector3 ptDragon = DragonAI_Final_Lava_script.dragonWrapper.transform.position;
            float amountToMove = Time.deltaTime * 3.0f;
            pt.y -= amountToMove;
            ptDragon.y -= amountToMove;
            // On reaching the floor, a win starts the second platform slide and deactivates the
            // boss force. The results frame is raised whether the fight was won or not.
            if (pt.y < -20.0f)
            {
                pt.y = -20.0f;

                wonFinalBattle = ScoreControl_script.DidWeWinFinalBattle();
                if(wonFinalBattle)
                {
                    closePlatform1 = true;
                    bossForce.active = false;
                }
                TAWindowBase.RaiseResultsFrame();

                finalMode = 7;
            }
            bossElevatorPad.transform.localPosition = pt;
            DragonAI_Final_Lava_script.dragonWrapper.transform.position = ptDragon;

            FollowScratch_script.CameraTilt += Time.deltaTime * 5.0f;
            FollowScratch_script.DebugCameraTilt += Time.deltaTime * 5.0f;
            if (FollowScratch_script.CameraTilt > FollowScratch_script.CameraTiltOrig)
            {
                FollowScratch_script.CameraTilt = FollowScratch_script.CameraTiltOrig;
                FollowScratch_script.DebugCameraTilt = FollowScratch_script.CameraTiltOrig;
            }

            FollowScratch_script.CameraLag += Time.deltaTime * 1.0f;
            if (FollowScratch_script.CameraLag > FollowScratch_script.CameraLagOrig)
            {
                FollowScratch_script.CameraLag = FollowScratch_script.CameraLagOrig;
            }
            FollowScratch_script.CameraHgt -= Time.deltaTime * 0.5f;
            if (FollowScratch_script.CameraHgt < FollowScratch_script.CameraHgtOrig)
            {
                FollowScratch_script.CameraHgt = FollowScratch_script.CameraHgtOrig;
            }
        }

        // Snaps the pad back to its raised height in one step. Mode 8 has no branch, so the
        // machine stops there.
        if (finalMode == 7) 
        {
            Vector3 pt = bossElevatorPad.transform.localPosition;
            pt.y = 0.7068689f;
            bossElevatorPad.transform.localPosition = pt;
            finalMode = 8;
        }
    }
}
