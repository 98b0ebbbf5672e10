/*
 * Level controller for the whack-a-mole room, built around a ratchet state machine in ratchetMode
 * (codes listed below that field). Each frame Update loads the boot scene instead when needed,
 * runs first-frame setup, advances player and camera, then steps the machine. Entering the ratchet
 * trigger locks the player onto the battle wheel and a random goober rises; a click or F while the
 * ratchet camera faces it starts a GooberSession, and a timeout or finished session returns to
 * waiting. When RFC reports no facts left, mode 5 restores control and hands over to TrooperRoom.
 * Coroutines animate the gate, light tower and the slide to the wheel.
 */
using UnityEngine;
using System.Collections;

class Whack : MonoBehaviour {
    
    public float ratchetSpeed = 5.0f;
	public float turnRate = 200.0f;
    public GameObject scratchStartLocation;
    public GameObject[] gooberStartLocations;
    public GameObject sceneRoot;
    public GameObject levelRoot;
    public GameObject ratchetingTrigger;

    public GameObject gooberRoom;
    public GameObject trooperRoom;
    public GameObject[] ratchetRotations;

    public GameObject[] gooberLights;
    public GameObject[] gooberLightGlows;
    public Texture2D lightOnTexture;
    public Texture2D lightOffTexture;

    public GameObject lightTowerParent;
    public GameObject lightTowerUpLocator;
    public GameObject lightTowerDownLocator;

    public GameObject battleGateParent;
    public GameObject battleGateUpLocator;
    public GameObject battleGateDownLocator;

    public GameObject battleWheel;
    public GameObject[] shortCameraTriggerGOs;

    protected bool firstFrame;
    protected bool loadBoot;

    protected int ratchetMode;
    /*
    0 normal driving
    1 wait a random delay for a goober to get active
    2 goober active
    3 goober going down
    4 goober session
    5 dying
    */
    protected Trigger ratchetTrigger;
    protected RatchetCam ratchetCam;
    protected float ratchetStartTime;

    protected Goober[] gooberList;
    protected int activeGoober;
    protected int prevActiveGoober;

    protected GooberSession gooberSession;

    protected bool passedAllFacts;
    protected Material[] lightMaterials;

    /// <summary>
    /// Inverse of the player's rotation when the ratchet began; multiplying the current rotation by
    /// it yields the turn made since then.
    /// </summary>
    protected Quaternion diffRotationBetweenScratchNWheel;

    protected Trigger[] shortCameraTriggers;

    protected TrooperRoom trooperScript;

    //
    // MonoBehaviour
    //

    public void Awake()
    {
        loadBoot = false;
        
        // No boot object means the level was opened directly: the start world is redirected and
        // Update loads the boot scene on its first frame.
        if (GameObject.Find("BootGameObject") == null)
		{
		
            //this is first scene being loaded directly from unity editor
            if (G.startWorld == G.GameWorldsEnum.EDITOR_VIEW)
            {
                G.startWorld = G.GameWorldsEnum.WHACKAMOLE;
            }

            loadBoot = true;
        }

        lightMaterials = new Material[5];
        // Reading renderer.material gives each light its own material instance, so the texture
        // swaps in DoGooberLights change one light at a time; gooberLights needs at least five
        // entries.
        for (int i = 0; i < 5; i++)
        {
            lightMaterials[i] = gooberLights[i].renderer.material;
        }

    }

    public void Start()
    {
        firstFrame = true;
        ratchetMode = 0;
        passedAllFacts = false;
    }

    public void Update()
    {
        TAInput.DoFrame();
        LM_ErrorManager.DoFrame();

        // The rest of Update is skipped on the frame the boot load is requested.
        if (loadBoot)
        {
            Application.LoadLevel("V2_Boot");

            loadBoot = false;
            return;
        }

        // First-frame setup builds gooberList, the triggers and trooperScript, so it must run
        // before anything below uses them.
        if (firstFrame)
        {
            DoFirstFrame();
        }

        int charState = 0;

        if (App_Top_Root.callDoFrame)
        {
            charState = G.player.DoFrame();
            G.cam.DoFrame(G.player, charState);
        }

        //check if all the questions have 
        //been answered
        if (ratchetMode == 0)
        {
            // Checked only in mode 0: with no facts left the machine jumps to mode 5, which the
            // ratchet block ignores, and the trooper room takes over.
            if (RFC.GetNumLeftInRoom() == 0)
            {
                ratchetMode = 5;
                trooperScript.trooperTime = true;

                RFC.StartNewRetentionLevel();
            }
        }

        if (ratchetTrigger != null)
        {
            // Entering the trigger in mode 0 freezes mouse, throwing and jumping and snaps camera
            // rotation. It starts the one-second wait of mode 1, raises the battle station and
            // slides the player onto the wheel over 0.3 s.
            if (ratchetTrigger.IsScratchInTrigger(G.player))
            {
                if (ratchetMode == 0)
                {
                    G.player.mouseRotationEnabled = false;
                    G.player.mouseTranslationEnabled = false;
                    G.player.throwingEnabled = false;
                    G.player.jumpingEnabled = false;
                    G.cam.interpolateRotation = false;

                    ratchetMode = 1;
                    ratchetStartTime = Time.time;
                    ratchetCam.Init(G.player);
                    diffRotationBetweenScratchNWheel = Quaternion.Inverse(G.player.GetRotation());

                    StartCoroutine(ActivateBattleStation(true));
                    StartCoroutine(MoveScratchToBattleCenter());
                }
            }
        }

        //DO RATCHET==============================================
        if (ratchetMode > 0 && ratchetMode < 5)
        {
            // With the entry rotation factored out, the wheel starts at identity and then turns by
            // as much as the player has turned since entry, e.g. 30 degrees of yaw.
            battleWheel.transform.localRotation = G.player.GetRotation() * diffRotationBetweenScratchNWheel;


            if (ratchetMode != 4)
            {
                // ratchetCam gets the active goober index only during a session; other modes pass
                // -1.
                ratchetCam.DoFrame(G.player, this, -1);
            }
            else
            {
                ratchetCam.DoFrame(G.player, this, activeGoober);
            }

            if (ratchetMode == 1)
            {
                // After the one-second wait a goober is picked from 0-4 (Range excludes its upper
                // bound) and redrawn until it differs from the previous one; the first pick
                // accepts any, since prevActiveGoober starts at -1.
                if (activeGoober == -1 && Time.time - ratchetStartTime > 1.0f)
                {
                    do
                    {
                        activeGoober = Random.Range(0, 5);
                    } while (activeGoober == prevActiveGoober);

                    prevActiveGoober = activeGoober;


                    gooberList[activeGoober].DoBorn();
                    ratchetMode = 2;


                    if (activeGoober > -1)
                    {
                        gooberList[activeGoober].DoFrame();
                    }
                }
            }

            if (ratchetMode == 2)
            {
                // A press of any mouse button or F counts as a whack only when the ratchet
                // camera's current index equals the active goober.
                if (TAInput.GetMouseButtonDown(0) ||
                    TAInput.GetMouseButtonDown(1) ||
                    TAInput.GetMouseButtonDown(2) ||
                    TAInput.GetKeyDown("f"))
                {
                    if (ratchetCam.GetCurrentIdx() == activeGoober)//goober is max out
                    {
                        ratchetMode = 4;
                        gooberSession = new GooberSession(gooberList[activeGoober], gooberStartLocations[activeGoober]);
                    }
                }

                // ratchetStartTime is not reset at birth, so the 4 s count from the start of mode
                // 1 and, after the 1 s wait, leave the goober up for about 3 s.
                if (Time.time - ratchetStartTime > 4.0f)
                {
                    gooberList[activeGoober].DoSpitDie();
                    ratchetMode = 3;
                }

                if (activeGoober > -1)
                {
                    gooberList[activeGoober].DoFrame();
                }
            }

            if (ratchetMode == 3)
            {
                // Mode 3 waits for the goober's DoFrame to report 1, then starts a fresh
                // one-second wait with no active goober.
                if (activeGoober > -1 && gooberList[activeGoober].DoFrame() == 1)
                {
                    ratchetMode = 1;
                    activeGoober = -1;
                    ratchetStartTime = Time.time;
                }
            }


            if (ratchetMode == 4)
            {
                int fromSession = gooberSession.DoFrame();

                if (fromSession == 1 || fromSession == 2) //success; timed out
                {                    
                    // The session is destroyed so its card is released. Both success and timeout
                    // return to the wait of mode 1, or to mode 5 once RFC has no facts left, where
                    // controls, camera interpolation and the station are restored.
                    gooberSession.Destroy();
                    gooberSession = null;

                    gooberList[activeGoober].DoDie();
                    ratchetMode = 1;
                    activeGoober = -1;
                    ratchetStartTime = Time.time;

                    if (RFC.GetNumLeftInRoom() <= 0)
                    {
                        ratchetMode = 5;

                        G.player.mouseRotationEnabled = true;
                        G.player.mouseTranslationEnabled = true;
                        G.player.throwingEnabled = true;
                        G.player.jumpingEnabled = true;
                        G.cam.interpolateRotation = true;

                        StartCoroutine(ActivateBattleStation(false));

                        trooperScript.trooperTime = true;

                        RFC.StartNewRetentionLevel();
                    }
                }
            }
        }
        ///DO RATCHET==============================================



        DoGooberIsActive();
        DoGooberLights();

        bool inShortCamTrigger = false;
        // Any short-camera trigger holding the player keeps the camera short; calling Start or
        // StopShortCam every frame only changes state once each 2 s blend is over.
        for (int i = 0; i < shortCameraTriggers.Length; i++)
        {
            if (shortCameraTriggers[i].IsScratchInTrigger(G.player))
            {
                inShortCamTrigger = true;
            }
        }

        if (inShortCamTrigger)
        {
            G.cam.StartShortCam();
        }
        else
        {
            G.cam.StopShortCam();
        }
    }

    //
    // Whack
    //

    protected void DoFirstFrame()
    {
        // Runs once: places the player at the start marker, adds colliders under sceneRoot and
        // wraps the trigger objects; with no ratchet trigger only a warning is logged, and mode 0
        // is never left through the trigger.
        G.player.Enable();
        G.player.SetPosition(scratchStartLocation.transform.position);
        G.player.SetRotation(scratchStartLocation.transform.rotation);
    
        LU_GeneralUtils.AddColliders(sceneRoot.transform);

        firstFrame = false;

        if (ratchetingTrigger == null)
        {
            ratchetTrigger = null;
            LM_ErrorManager.Warning("Whack", "Hey, assign a ratchet trigger");
        }
        else
        {
            ratchetTrigger = new Trigger(ratchetingTrigger);
        }

        ratchetCam = new RatchetCam();

        // Five goobers, one per start location, each given its index.
        gooberList = new Goober[5];
        for (int i = 0; i < 5; i++)
        {
            gooberList[i] = new Goober(gooberStartLocations[i], i);
        }
        activeGoober = -1;
        prevActiveGoober = -1;

        shortCameraTriggers = new Trigger[shortCameraTriggerGOs.Length];
        for (int i = 0; i < shortCameraTriggerGOs.Length; i++)
        {
            shortCameraTriggers[i] = new Trigger(shortCameraTriggerGOs[i]);
        }

        // TrooperRoom must sit on the same game object; Update sets its trooperTime when the room
        // is cleared.
        trooperScript = (TrooperRoom)this.GetComponent(typeof(TrooperRoom));

        // Starts the lowering animation so the gate and tower begin at their down locators.
        StartCoroutine(ActivateBattleStation(false));
    }

    protected void DoGooberIsActive()
    {
        // Goober 0's state stands for all five: they are switched together whenever it disagrees
        // with gooberRoom's active flag.
        if (gooberRoom.active && gooberList[0].IsActive() == false)
        {
            for (int i = 0; i < 5; i++)
            {
                gooberList[i].Activate();
            }
        }

        if ((gooberRoom.active == false) && gooberList[0].IsActive())
        {
            for (int i = 0; i < 5; i++)
            {
                gooberList[i].Deactivate();
            }
        }
    }

    protected void DoGooberLights()
    {
        // Every light is switched off and then only the active goober's is lit, so a change of
        // goober needs no separate clearing.
        for (int i = 0; i < 5; i++)
        {
            gooberLightGlows[i].active = false;
            lightMaterials[i].mainTexture = lightOffTexture;

        }

        if (activeGoober > -1)
        {
            gooberLightGlows[activeGoober].active = true;
            lightMaterials[activeGoober].mainTexture = lightOnTexture;
        }

        for (int i = 0; i < 5; i++)
        {
            // Glow objects are turned toward the camera every frame.
            gooberLightGlows[i].transform.LookAt(G.cam.GetPosition());
        }
    }

    protected IEnumerator ActivateBattleStation(bool activate)
    {
        float startTime = Time.time;
        float fracTime, fracTime2;
        do
        {
            // The gate reaches its target after 0.5 s and the light tower after 2 s; the loop
            // yields once per frame and ends when both fractions reach 1.
            fracTime = (Time.time - startTime) / 0.5f;
            fracTime2 = (Time.time - startTime) / 2.0f;
            if (fracTime > 1.0f) fracTime = 1.0f;
            if (fracTime2 > 1.0f) fracTime2 = 1.0f;

            if (activate)
            {
                battleGateParent.transform.localPosition = Vector3.Lerp(battleGateDownLocator.transform.position, battleGateUpLocator.transform.position, fracTime);
                lightTowerParent.transform.localPosition = Vector3.Lerp(lightTowerDownLocator.transform.position, lightTowerUpLocator.transform.position, fracTime2);
            }
            else
            {
                battleGateParent.transform.localPosition = Vector3.Lerp(battleGateUpLocator.transform.position, battleGateDownLocator.transform.position, fracTime);
                lightTowerParent.transform.localPosition = Vector3.Lerp(lightTowerUpLocator.transform.position, lightTowerDownLocator.transform.position, fracTime2);
            }

            if (fracTime == 1.0f && fracTime2 == 1.0f) break;

            yield return 0;
        } while (true);
    }
    
    protected IEnumerator MoveScratchToBattleCenter()
    {
        float startTime = Time.time;
        float fracTime;

        Vector3 initial = G.player.GetPosition();
        Vector3 target = battleWheel.transform.position;
        // The target is the wheel centre at a fixed height of -0.13; the player slides there
        // linearly over 0.3 s and ends on it, because the fraction is clamped to 1.
        target.y = -0.13f;

        do
        {
            fracTime = (Time.time - startTime) / 0.3f;
            if (fracTime < 0.0f) fracTime = 0.0f;
            if (fracTime > 1.0f) fracTime = 1.0f;

            G.player.SetPosition(Vector3.Lerp(initial, target, fracTime));

            if (fracTime == 1.0f) break;

            yield return 0;
        } while (true);
    }
}
