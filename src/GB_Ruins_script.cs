/*
 * Runs one ruins level every frame. It counts frame-rate and play-time stats, shows or hides level
 * areas around the player, samples lightmap alpha under the character to tint its shadow, and
 * drives the level's battle sequence. Progress is kept in scratchCanUnlockIdx. Each of three
 * trigger regions starts a Comprehension, and once that finishes a MiniBoss can start near the
 * matching shield. Each mini boss win raises the index; at 3 the BasketBoss can start, and at 4
 * the done trigger raises the checkpoint and sets GB.noUpdate. Basket 1 also plays a portal
 * fade-in at the start, and basket 2 swaps boulder runs between battles.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Update reads the GUIText and AudioSource components of its own GameObject, so this script
/// expects both to be on it.
/// </summary>
public class GB_Ruins_script : MonoBehaviour
{
	public GameObject sceneRoot;

	/// <summary>
	/// Static handles that other code can read. s_comprehension, s_basketBoss and s_boulderRun
	/// follow the instance fields of the same name: they are set when a battle starts and nulled
	/// when it ends. s_scratchDropShadowA is used every frame without a null check.
	/// </summary>
	public static BasketBoss s_basketBoss = null;
	public static RuinsWater s_ruinsWater = null;
	public static BoulderRun s_boulderRun = null;
	public static Comprehension s_comprehension = null;
	public static DropShadow s_scratchDropShadowA = null;
	public static DropShadow s_scratchDropShadowB = null;
    public static bool s_drawShadow;
    public static bool s_darken = true;

	/// <summary>
	/// Twelve card textures, indices 0 to 11; every Comprehension gets these same twelve copied
	/// into its own array.
	/// </summary>
	public Texture2D[] cardTextures = new Texture2D[12];
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;
	public Texture2D scratchSplat;
	public Texture2D scratchSplatFalloff;
	public Texture2D berryFlash;
	public Texture2D[] mentalAmmo = new Texture2D[10];
    public Material[] snakeTex;

    /// <summary>
    /// Lowest frame rate seen after the first 10 seconds of play. It starts at 1000, so any
    /// realistic first sample replaces it.
    /// </summary>
    private float minfps = 1000.0f;

	// Areas
	protected GameObject mainCamera;
	protected GameObject scratchWrapper;
	/// <summary>
	/// Its bounds are what every trigger region test in Update checks.
	/// </summary>
	protected CharacterController characterController;

	protected GameObject scratch;
	protected GameObject battleCardRoot;
	protected GameObject horizontalBattleCardRoot;
	protected GameObject berry;

	// Snake related
	protected GameObject snakeA;
	protected GameObject snakeB;
	protected GameObject snakeC;
	protected GameObject numberBillboard;

	// Battle barriers
	protected GameObject arenaBarrierA;
	protected GameObject arenaBarrierB;
	protected GameObject arenaBarrierC;
	protected GameObject basketBarrier;

	// Trigger regions
	protected Trigger trigger_BattleA = null;
	protected Trigger trigger_BattleB = null;
	protected Trigger trigger_BattleC = null;
	protected Trigger trigger_BattleD = null;
	protected Trigger trigger_EntranceDoor = null;
	protected Trigger trigger_Done = null;
	protected Trigger dropTriggerA = null;
	protected Trigger dropTriggerB = null;
	protected Trigger dropTriggerC = null;
	/// <summary>
	/// Latches so the done trigger and the entrance door each fire once; nothing in this class sets
	/// them back.
	/// </summary>
	protected bool trigger_DoneDisarmed = false;
	protected bool trigger_EntranceDoorDisarmed = false;

	// The flash card locations
	protected GameObject aFlashcard0;
	protected GameObject bFlashcard0;
	protected GameObject cFlashcard0;
	protected GameObject cardGameObject;

	// Spikes objects to animate and locate between
	protected GameObject spikesA;
	protected GameObject spikesB;
	protected GameObject spikesC;
	protected GameObject spikesStartA;
	protected GameObject spikesStartB;
	protected GameObject spikesStartC;
	protected GameObject spikesEndA;
	protected GameObject spikesEndB;
	protected GameObject spikesEndC;

	// Mouth objects to animate and locate between
	protected GameObject mouthA;
	protected GameObject mouthB;
	protected GameObject mouthC;
	protected GameObject mouthStartA;
	protected GameObject mouthStartB;
	protected GameObject mouthStartC;
	protected GameObject mouthEndA;
	protected GameObject mouthEndB;
	protected GameObject mouthEndC;

	// Various objects
	protected GameObject[] snakeLocatorsA;
	protected GameObject[] snakeLocatorsB;
	protected GameObject[] snakeLocatorsC;
	protected GameObject shieldA;
	protected GameObject shieldB;
	protected GameObject shieldC;
	protected GameObject shieldStartA;
	protected GameObject shieldStartB;
	protected GameObject shieldStartC;
	protected GameObject shieldEndA;
	protected GameObject shieldEndB;
	protected GameObject shieldEndC;
	protected GameObject basketBossDoor;
	protected GameObject basketBossDoorStart;
	protected GameObject basketBossDoorEnd;
	protected GameObject rocky;
	protected GameObject rockyPieces;
	protected GameObject rockyLftFoot;
	protected GameObject rockyRgtFoot;
	protected GameObject rockyLftFootMesh;
	protected GameObject rockyRgtFootMesh;
	protected GameObject rockyRgtHand;
	protected GameObject rockyTimeserCard;
	protected GameObject rockyTimeseeCard;
	protected GameObject rockyDoorChunks;
	protected GameObject rockyAttack;
	protected GameObject ruinsDoorEntrance;
	protected GameObject ruinsDoorEntranceStart;
	protected GameObject ruinsDoorEntranceEnd;

	protected GameObject boulderTemplate;
	/// <summary>
	/// Passed to each BoulderRun created on basket 2 after a mini boss win.
	/// </summary>
	protected GameObject[] boulders;

	// The completion of each round
	protected bool finishedComprehensionA = false;
	protected bool finishedComprehensionB = false;
	protected bool finishedComprehensionC = false;
	protected bool finishedMiniBossA = false;
	protected bool finishedMiniBossB = false;
	protected bool finishedMiniBossC = false;

	// Do we play the door opening right now?
	protected bool entranceDoorMoving = false;
	/// <summary>
	/// Time the door trigger fired; the door's 2 second slide is measured from here.
	/// </summary>
	protected float startTime_EntranceDoor;

	// Various battle class instances
	protected Comprehension comprehension = null;
	protected MiniBoss miniBoss = null;
	protected BasketBoss basketBoss = null;
	protected RuinsWater ruinsWater = null;
	protected BoulderRun boulderRun = null;

	// Shaders that control the Scratch shadow tint value
	protected DropShadow scratchDropShadowA = null;
	protected DropShadow scratchDropShadowB = null;

	// The basket boss fight
	protected bool basketBossStarted = false;
	protected float basketBossStartTime = 0f;

	// Berry colliders to ignore
	protected ArrayList ignoreColliderListForBerries;

	// Scratch tint value
	protected float scratchTint;

	// Areas
	protected GameObject arenaAArea;
	protected GameObject arenaBArea;
	protected GameObject arenaCArea;
	protected GameObject basketArea;
	protected GameObject entranceArea;
	protected GameObject gazeboAArea;
	protected GameObject gazeboBArea;
	protected GameObject gazeboCArea;
	protected GameObject hallAArea;
	protected GameObject hallBArea;
	protected GameObject hallCArea;
	protected GameObject hallDArea;
	protected GameObject stairsAArea;
	protected GameObject stairsBArea;
	protected GameObject stairsCArea;
	protected GameObject templeAArea;
	protected GameObject templeBArea;
	protected GameObject templeCArea;

	// Area bounds
	protected Bounds arenaAAreaBounds;
	protected Bounds arenaBAreaBounds;
	protected Bounds arenaCAreaBounds;
	protected Bounds basketAreaBounds;
	protected Bounds entranceAreaBounds;
	protected Bounds gazeboAAreaBounds;
	protected Bounds gazeboBAreaBounds;
	protected Bounds gazeboCAreaBounds;
	protected Bounds hallAAreaBounds;
	protected Bounds hallBAreaBounds;
	protected Bounds hallCAreaBounds;
	protected Bounds hallDAreaBounds;
	protected Bounds stairsAAreaBounds;
	protected Bounds stairsBAreaBounds;
	protected Bounds stairsCAreaBounds;
	protected Bounds templeAAreaBounds;
	protected Bounds templeBAreaBounds;
	protected Bounds templeCAreaBounds;

	// The times symbol GO to instantiated into the basket boss fight
	protected GameObject timesSymbol;

	// For keeping track of how much time you've spent in this basket
	public int GB_Timeser;
	/// <summary>
	/// Play time already credited to the timeser minutes stat; it moves forward in whole 60 second
	/// steps.
	/// </summary>
	public float GB_Timeser_time = 0f;
	/// <summary>
	/// Battle progress: 0, 1 and 2 while battles A, B and C run, 3 once the third mini boss is
	/// beaten, 4 after the basket boss. Each Comprehension and MiniBoss block only ticks when this
	/// equals its battle index.
	/// </summary>
	public int scratchCanUnlockIdx = 0;
    /// <summary>
    /// While true, Update on basket 1 records openTime and freezes walking; Update clears it at its
    /// end.
    /// </summary>
    protected bool firstFrame;

	protected GameObject attackBall;
	protected Texture2D flash;

	// Median filter the shadow
	protected int tintCount;
	/// <summary>
	/// Lightmap alpha samples gathered by GenerateTintList for the current frame; cleared at the
	/// start of each call.
	/// </summary>
	protected ArrayList tints;
	
	/// <summary>
	/// Ring buffer of the last 10 peak tints. smoothIndex is the next slot to overwrite and
	/// currentSmoothAvg is their mean. SmoothShadows indexes slots 0 to 9, so the array needs at
	/// least 10 entries.
	/// </summary>
	protected float[] smoothList;
	protected int smoothIndex;
	protected float currentSmoothAvg;

	// Top shadow handling objects
	protected CharacterTopShadow_script topShadow;

	// The colliders you hit while attacking
	protected GameObject[] berryColliderObjs;

	// The mini boss barriers
	protected GameObject minibossABarrier;
	protected GameObject minibossBBarrier;
	protected GameObject minibossCBarrier;

	// The dust instance
	protected GameObject dust;
		
	// Are we shrinking?  How big was she before?
	protected bool shrinking = false;
	protected Vector3 oldScale;

	// Respawn locations for the drop triggers
	protected GameObject[] respawnLocs;

	// Portal handling
	protected bool portalOn;
	/// <summary>
	/// Basket 1 calls Open on this once and then polls IsOpen each frame until it reports true.
	/// </summary>
	protected PortalControlStart_script portalControl;
	/// <summary>
	/// Material whose shader is set back to oldShade once the basket 1 fade-in passes 0.1.
	/// </summary>
	protected Material testMat;
	protected float timeOfTextCheckpointReached;
	public static bool canTriggerCheckpoint;
	protected bool visi;
	/// <summary>
	/// portalOpening means Open has been called; portalOpen means IsOpen reported true and the
	/// fade-in has been scheduled.
	/// </summary>
	protected bool portalOpen;
	protected bool portalOpening;
	protected bool fadeIn;
	protected float visiTime;
	protected float openTime;
	protected bool invisibleShader;

	// Shader support
	protected Shader oldShade = Shader.Find("1TimezAttack/ScratchInRuins");
	protected Shader newShade = Shader.Find("1TimezAttack/ScratchInRuinsA");

	/// <summary>
	/// Looks up a child by name under obj. If obj or the child is missing, it logs the parent and
	/// child names with the current basket number and calls Application.Quit; otherwise it returns
	/// the child's GameObject.
	/// </summary>
	protected GameObject FindChild(GameObject obj, string childName)
	{
		string objName = "obj(null)";
		if (obj) objName = obj.name;

		Transform child = null;
		if (obj) child = obj.transform.FindChild(childName);

		if (!obj || !child)
		{
			Debug.Log(objName + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket);
			Application.Quit();
		}

		return child.gameObject;
	}

	/// <summary>
	/// Texture accessors for other scripts. They hand out the field references themselves, so
	/// getAmmo returns the same array this script holds, not a copy.
	/// </summary>
	public Texture2D getRed()
	{
		return answerRed;
	}

	public Texture2D getGreen()
	{
		return answerGreen;
	}

	public Texture2D getBlue()
	{
		return answerBlue;
	}

	public Texture2D[] getAmmo()
	{
		return mentalAmmo;
	}

	public Texture2D getScratch()
	{
		return scratchSplat;
	}

	public Texture2D getFalloff()
	{
		return scratchSplatFalloff;
	}

	/// <summary>
	/// Unions the world bounds of every Renderer under area, including area's own, into bounds. It
	/// then grows the size by 2 on each axis, 1 unit per side, so neighbouring areas overlap at
	/// their seams. Element 0 seeds the union, so area must hold at least one Renderer. This
	/// GetComponentsInChildren overload skips inactive children, so area should be active when this
	/// runs.
	/// </summary>
	protected void CreateBoundingBoxesForAreas(GameObject area, out Bounds bounds)
	{
		Component[] componentArray = area.GetComponentsInChildren(typeof(Renderer));

		bounds = ((Renderer)componentArray[0]).bounds;
		for (int ii = 1; ii < componentArray.Length; ii ++)
		{
			bounds.Encapsulate(((Renderer)componentArray[ii]).bounds);
		}

		bounds.Expand(2.0f);
	}

	// Collision bits
	protected void RecursivelyAddColliders(Transform node)
	{
		GameObject childObj = node.gameObject;

		string childName = childObj.name;

		// Collider nodes
		bool underscoreCIndicator = false;
		for (int ii = 0; ii < childName.Length - 2; ii ++)
		{
			if (childName.Substring(ii, 3).Equals("_c_")) underscoreCIndicator = true;
		}
		for (int ii = 0; ii < childName.Length - 3; ii ++)
		{
			if (childName.Substring(ii, 4).Equals("_rc_")) underscoreCIndicator = true;
		}
		// A MeshCollider is added only when none is present, so a second pass over the same tree
		// adds no duplicates. Mesh colliders are also what let GenerateTintList read
		// hit.textureCoord2.
		if (underscoreCIndicator && childObj.GetComponent(typeof(MeshCollider)) == null)
		{
			childObj.AddComponent(typeof(MeshCollider));
		}

		// Barriers to berries
		if (childName.Length >= 7 && childName.Substring(0, 7).Equals("barrier"))
		{
			// Layer 11 is the one layer the tint raycast mask leaves out, so tint rays pass
			// through barriers; they are also put on the berry ignore list.
			childObj.layer = 11;
			this.ignoreColliderListForBerries.Add(childObj);
		}

		// Don't allow raycasts for the shield "and anything hit by this indicator" to get in color calc
		if (childName.Length >= 14 && childName.Substring(0, 14).Equals("InvisibleForce"))
		{
			// These keep their own layer, so tint raycasts still hit them; they are only added to
			// the berry ignore list.
			this.ignoreColliderListForBerries.Add(childObj);
		}

		// Process your child nodes
		foreach(Transform child in node)
		{
			RecursivelyAddColliders(child);
		}
	}

	/// <summary>
	/// Per-frame driver, with steps in a fixed order: input, boulder run, then (unless GB.noUpdate)
	/// portal fade, stats, area visibility, water, tint, music, door, drop triggers, the three
	/// battles, basket boss and done trigger. Input and the boulder run sit above the noUpdate
	/// return, so they keep running after the done trigger stops everything else.
	/// </summary>
	public void Update()
	{
		// Update the TAInput values
		TAInput.DoFrame();

		// Need to move boulder run every frame while it's on
		if (boulderRun != null)
			boulderRun.DoFrame();

		if (GB.noUpdate)
			return;

		// Open portal on level 1
		if (LevelControl_script.currentBasket == 1)
		{
			// Immediate...
			if (this.firstFrame == true)
			{
                // openTime is set to now, so the Time.time > openTime test below first passes on
                // the next frame and Open is called then. Movement stays locked until the fade-in
                // completes.
                openTime = Time.time;
				WalkScratch_script.canMove = false;
			}

            if (portalOpening == false)
            {
                if (Time.time > openTime)
                {
                    portalControl.Open();
                    portalOpening = true;
                }
                // An alpha factor of 0 keeps the character fully transparent until the portal is
                // open.
                Shader.SetGlobalFloat("_ScratchAlphaFac", 0.0f);
            }

			if (portalOpening == true && portalOpen == false)
			{
				// Plus wait....
				if (portalControl.IsOpen() == true)
				{
					portalOpen = true;
					visi = true;
					// The fade starts 1 second after the portal reports open. Example: opened at t
					// = 5.0 gives visiTime = 6.0, and blerp is 0 until 6.0, 0.5 at 6.5 and 1 at
					// 7.0.
					visiTime = Time.time + 1.0f;
				}
				Shader.SetGlobalFloat("_ScratchAlphaFac", 0.0f);
			}

			// Fade the character in
			if (visi == true)
			{
				float blerp;

				blerp = (Time.time - visiTime);

				if (blerp < 0.0f)
					blerp = 0.0f;
				if (blerp > 1.0f)
					blerp = 1.0f;

				// Past 0.1, i.e. after visiTime + 0.1, the material gets oldShade back; the
				// assignment repeats on every later frame of the fade.
				if (blerp > 0.1f)
				{
					// Restore the regular shader
					testMat.shader = oldShade;
				}

				Shader.SetGlobalFloat("_ScratchAlphaFac", blerp);

				// blerp only equals exactly 1 after clamping, so the fade ends and movement is
				// freed once Time.time - visiTime is at least 1.
				if (blerp == 1.0f)
				{
					visi = false;
					WalkScratch_script.canMove = true;
				}
			}
		}

		// Timing
		float ffps;

		// Frames per second from Unity's smoothed frame delta; e.g. a smoothDeltaTime of 0.02
		// gives 50.
		ffps = 1.0f / Time.smoothDeltaTime;

		if (ffps < GB.fpsMin) GB.fpsMin = ffps;
		// Readings of 10000 or more (deltas of 0.0001 s or less) are left out of the max and the
		// running total, but framesTotal still counts the frame and fpsMin still takes any
		// reading.
		if (ffps > GB.fpsMax && ffps < 10000.0f) GB.fpsMax = ffps;
		if (ffps < 10000.0f) GB.fpsTotal += ffps;
		GB.framesTotal ++;

		// The first 10 seconds of play are skipped for minfps, which only the debug readout shows.
		if (Time.time > 10.0f)
		{
			if (ffps < minfps)
			{
				minfps = ffps;
			}
		}

		// Debug builds show current and minimum fps, e.g. "50.0 : 42.3"; other builds blank the
		// text every frame.
		if (GB.debugBuild)
			guiText.text = ffps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0");
		else
			guiText.text = "";

		// -1 marks the timeser as not fetched yet; it is read from LevelControl_script on the
		// first frame that sees the -1.
		if (GB_Timeser == -1)
		{
			GB_Timeser = LevelControl_script.GetTimeser();
		}

		// Adds at most one minute per frame and advances the base by exactly 60, so leftover
		// seconds carry over. Example: with base 0, Time.time 60.4 adds a minute and sets the base
		// to 60, so the next minute is added at 120.
		if ((Time.time - GB_Timeser_time) >= 60.0f)
		{
			FileIO_script.IncrementTimeserStats_Minutes(GB_Timeser, 1);
			GB_Timeser_time += 60.0f;
		}

		// Activate meshes
		if (LevelControl_script.currentBasket == 1)
		{
			// ActivateMeshes serves basket 1 and ActivateMeshesB basket 2; other baskets get no
			// area visibility changes here.
			ActivateMeshes();
		}
		else if (LevelControl_script.currentBasket == 2)
		{
			ActivateMeshesB();
		}

		// Ruins water
		ruinsWater.DoFrame();
		
		// Update tint
		scratchTint = MedianFilter();
		// This lower bound is applied only to the shader global below; the drop shadow and the top
		// shadow get the unclamped value.
		float blankSpotTint = 0.333f;

		// s_scratchDropShadowA is used without a check, so it must stay set while Update gets past
		// the noUpdate return. The done trigger nulls it in the same frame it sets GB.noUpdate.
		// The top shadow maps tint t to (1 - t) / 2 + 0.49; e.g. t = 0.5 gives 0.74 and t = 1
		// gives 0.49.
		s_scratchDropShadowA.UpdateAlpha(scratchTint);
		// Hokey way to set value
		topShadow.currTint = (1.0f - scratchTint) / 2.0f + 0.49f;

		// Fix dark
		if (scratchTint < blankSpotTint)
			scratchTint = blankSpotTint;
		
		// The value sent to shaders is at least 0.333; e.g. a smoothed 0.2 is sent as 0.333.
		Shader.SetGlobalFloat("_RuinsTint", scratchTint);

		// Start music
		if (!GetComponent<AudioSource>().isPlaying)
		{
			// Restarts the looping ambient clip at volume 0.1 whenever the source is found idle,
			// so stopping it elsewhere only silences it until the next frame.
			GetComponent<AudioSource>().clip = SndR.R.ambient;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().volume = 0.1f;
			GetComponent<AudioSource>().Play();
		}

		// Entrance door
		if (trigger_EntranceDoor != null && ruinsDoorEntrance != null && trigger_EntranceDoorDisarmed == false
		    && trigger_EntranceDoor.IsBBoxInTrigger(characterController.bounds))
		{
			// Fires once because the disarm flag latches. An AudioSource is added to the door here
			// to loop the opening sound during the slide.
			entranceDoorMoving = true;
			trigger_EntranceDoorDisarmed = true;

			startTime_EntranceDoor = Time.time;
			ruinsDoorEntrance.AddComponent(typeof(AudioSource));
			ruinsDoorEntrance.GetComponent<AudioSource>().loop = true;
			ruinsDoorEntrance.GetComponent<AudioSource>().playOnAwake = false;
			ruinsDoorEntrance.GetComponent<AudioSource>().clip = SndR.R.doorOpening;
			ruinsDoorEntrance.GetComponent<AudioSource>().Play();
		}
		
		if (entranceDoorMoving)
		{
			float blerp;

			// The slide lasts 2 seconds; e.g. 1 second after the trigger, blerp is 0.5 and the
			// door sits halfway between its start and end markers.
			blerp = (Time.time - startTime_EntranceDoor) / 2.0f;
			if (blerp < 0.0f) blerp = 0.0f;
			if (blerp > 1.0f) blerp = 1.0f;
			
			ruinsDoorEntrance.transform.position = Vector3.Lerp(ruinsDoorEntranceStart.transform.position,
				ruinsDoorEntranceEnd.transform.position, blerp);

			if (blerp == 1.0f)
			{
				// At the end, the looping sound stops and the finishing clip plays once at the
				// door's position.
				entranceDoorMoving = false;
				
				ruinsDoorEntrance.GetComponent<AudioSource>().Stop();
				AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone, ruinsDoorEntrance.transform.position);
			}
		}
		
		// Handle drop triggers
		if (dropTriggerA != null && dropTriggerA.IsBBoxInTrigger(characterController.bounds) == true && GB.playedWaaah == false)
		{
			// The three drop triggers differ only in which respawnLocs entry they store (0, 1 or
			// 2), so respawnLocs needs at least three entries. GB.playedWaaah keeps all of them
			// from firing again while it stays true. GotBlasted picks the outcome: true raises the
			// restart window, and false raises the retrace window and sets GB.ruinsShrinking. The
			// retrace position and rotation are stored in both cases.
			bool restart = ScoreControl_script.GotBlasted();

			GB.playedWaaah = true;
			GB.ASObject2.GetComponent<AudioSource>().clip = SndM.M.waaah;
			GB.ASObject2.GetComponent<AudioSource>().loop = false;
			GB.ASObject2.GetComponent<AudioSource>().Play();
			GB.ASObject2.GetComponent<AudioSource>().volume = 1.0f;
			GB.retracePosition = respawnLocs[0].transform.position;
			GB.retraceRotation = respawnLocs[0].transform.rotation;
			if (restart)
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else
			{
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		if (dropTriggerB != null && dropTriggerB.IsBBoxInTrigger(characterController.bounds) == true && GB.playedWaaah == false)
		{
			// Same as the first drop trigger, using respawnLocs[1].
			bool restart = ScoreControl_script.GotBlasted();

			GB.playedWaaah = true;
			GB.ASObject2.GetComponent<AudioSource>().clip = SndM.M.waaah;
			GB.ASObject2.GetComponent<AudioSource>().loop = false;
			GB.ASObject2.GetComponent<AudioSource>().Play();
			GB.ASObject2.GetComponent<AudioSource>().volume = 1.0f;
			GB.retracePosition = respawnLocs[1].transform.position;
			GB.retraceRotation = respawnLocs[1].transform.rotation;
			if (restart)
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else
			{
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		if (dropTriggerC != null && dropTriggerC.IsBBoxInTrigger(characterController.bounds) == true && GB.playedWaaah == false)
		{
			// Same as the first drop trigger, using respawnLocs[2].
			bool restart = ScoreControl_script.GotBlasted();

			GB.playedWaaah = true;
			GB.ASObject2.GetComponent<AudioSource>().clip = SndM.M.waaah;
			GB.ASObject2.GetComponent<AudioSource>().loop = false;
			GB.ASObject2.GetComponent<AudioSource>().Play();
			GB.ASObject2.GetComponent<AudioSource>().volume = 1.0f;
			GB.retracePosition = respawnLocs[2].transform.position;
			GB.retraceRotation = respawnLocs[2].transform.rotation;
			if (restart)
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else
			{
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		
		// Trigger 1
		if (trigger_BattleA.IsBBoxInTrigger(characterController.bounds) && finishedComprehensionA == false && this.comprehension == null)
		{
			// Starts battle A when the player's bounds are in its trigger, comprehension A is
			// unfinished and no Comprehension exists. That last condition also keeps any trigger
			// from replacing a Comprehension that is already running.
			this.comprehension = new Comprehension();
			s_comprehension = this.comprehension;

			this.comprehension.snakeTex = this.snakeTex;

			// The timers
			this.comprehension.timeser = LevelControl_script.GetTimeser();
			// battleIdx 0 selects the timesee for the first battle; battles B and C use 1 and 2.
			this.comprehension.battleIdx = 0;
			this.comprehension.timesee = LevelControl_script.GetTimesee(this.comprehension.battleIdx);
			
			
			this.comprehension.spikes = this.spikesA;
			this.comprehension.spikesStart = this.spikesStartA;
			this.comprehension.spikesEnd = this.spikesEndA;
			
			this.comprehension.spikesBarrier = this.arenaBarrierA;
			
			this.comprehension.mouth = this.mouthA;
			this.comprehension.mouthStart = this.mouthStartA;
			this.comprehension.mouthEnd = this.mouthEndA;
			
			this.comprehension.cardLocator = aFlashcard0;
			this.comprehension.cardGameObject = cardGameObject;
			this.comprehension.battleCardRoot = battleCardRoot;

			this.comprehension.answerGreen = answerGreen;
			this.comprehension.answerBlue = answerBlue;
			this.comprehension.answerRed = answerRed;

			// Copies into the Comprehension's own cardTextures array, which is not allocated here
			// and so must already hold at least 12 slots.
			for (int ii = 0; ii < 12; ii ++)
				this.comprehension.cardTextures[ii] = this.cardTextures[ii];
			
			this.comprehension.berry = this.berry;
			
			// All three snakes go to every battle; only the locator array differs between A, B and
			// C.
			this.comprehension.snakeGameObjects = new GameObject[3];
			this.comprehension.snakeGameObjects[0] = this.snakeA;
			this.comprehension.snakeGameObjects[1] = this.snakeB;
			this.comprehension.snakeGameObjects[2] = this.snakeC;
			
			this.comprehension.snakeLocators = new GameObject[this.snakeLocatorsA.Length];
			for (int ii = 0; ii < this.snakeLocatorsA.Length; ii ++)
				this.comprehension.snakeLocators[ii] = this.snakeLocatorsA[ii];
			
			this.comprehension.numberBillboard = numberBillboard;
			
			// The ignore list and berryColliderObjs are passed by reference, so the battle sees
			// the same collections this script holds.
			this.comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			
			this.comprehension.berryFlash = berryFlash;
			this.comprehension.berryColliderObjs = berryColliderObjs;

			// A running boulder run is turned off while the comprehension plays.
			if (s_boulderRun != null)
				s_boulderRun.TurnOff();
		}
		// Ticked only while progress is 0, so the shared comprehension field is driven only by the
		// block whose battle index matches. DoFrame returning 1 ends it; any other value keeps it
		// running.
		if (this.comprehension != null && this.scratchCanUnlockIdx == 0)
		{
			// Update true slow comprehension
			int status = this.comprehension.DoFrame();
			if (status == 1)
			{
				this.comprehension = null;
				s_comprehension = null;
				finishedComprehensionA = true;
			}
		}
		
		float miniBossDistance;
		// Mini boss A starts once the player is closer than 8 units to shield A after
		// comprehension A is finished; e.g. 7.9 units starts it, 8.0 does not.
		miniBossDistance = (GB.scratchWrapper.transform.position - this.shieldA.transform.position).magnitude;
		if (miniBossDistance < 8.0f && finishedComprehensionA == true && finishedMiniBossA == false && this.miniBoss == null)
		{
  			this.miniBoss = new MiniBoss();
			
			this.miniBoss.timeser = LevelControl_script.GetTimeser();
			this.miniBoss.battleIdx = 0;
			this.miniBoss.timesee = LevelControl_script.GetTimesee(this.miniBoss.battleIdx);
			
			this.miniBoss.shield = this.shieldA;
			this.miniBoss.shieldStart = this.shieldStartA;
			this.miniBoss.shieldEnd = this.shieldEndA;
			
			this.miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			this.miniBoss.answerGreen = this.answerGreen;
			this.miniBoss.answerBlue = this.answerBlue;
			this.miniBoss.answerRed = this.answerRed;
			
			this.miniBoss.barrier = this.minibossABarrier;
		}
		if (this.miniBoss != null && this.scratchCanUnlockIdx == 0)
		{
			// Update true slow comprehension
			int status = this.miniBoss.DoFrame();
			// Winning frees the miniBoss slot and advances progress to 1. It also replaces the
			// boulder run: basket 2 activates gazebo B and starts run 1, while any other basket
			// leaves it null. s_boulderRun mirrors the result.
			if (status == 1)
			{
				this.miniBoss = null;
				finishedMiniBossA = true;
				scratchCanUnlockIdx ++;

				boulderRun = null;
				if (LevelControl_script.currentBasket == 2)
				{
					gazeboBArea.SetActiveRecursively(true);
					
					// Gazebo boulder run
					boulderRun = new BoulderRun(1, boulders);
				}
				s_boulderRun = boulderRun;
			}
		}

		// Trigger 2
		if (trigger_BattleB.IsBBoxInTrigger(characterController.bounds) && finishedComprehensionB == false && this.comprehension == null)
		{
			// Battle B setup matches battle A's, with the B objects, battleIdx 1 and the B snake
			// locators.
			this.comprehension = new Comprehension();
			s_comprehension = this.comprehension;

			this.comprehension.snakeTex = this.snakeTex;

			// The timers
			this.comprehension.timeser = LevelControl_script.GetTimeser();
			this.comprehension.battleIdx = 1;
			this.comprehension.timesee = LevelControl_script.GetTimesee(this.comprehension.battleIdx);

			this.comprehension.spikes = this.spikesB;
			this.comprehension.spikesStart = this.spikesStartB;
			this.comprehension.spikesEnd = this.spikesEndB;
			
			this.comprehension.spikesBarrier = this.arenaBarrierB;
			
			this.comprehension.mouth = this.mouthB;
			this.comprehension.mouthStart = this.mouthStartB;
			this.comprehension.mouthEnd = this.mouthEndB;
			
			this.comprehension.cardLocator = bFlashcard0;
			this.comprehension.cardGameObject = cardGameObject;
			this.comprehension.battleCardRoot = battleCardRoot;

			this.comprehension.answerGreen = answerGreen;
			this.comprehension.answerBlue = answerBlue;
			this.comprehension.answerRed = answerRed;

			for (int ii = 0; ii < 12; ii ++)
				this.comprehension.cardTextures[ii] = this.cardTextures[ii];

			this.comprehension.berry = this.berry;
			
			this.comprehension.snakeGameObjects = new GameObject[3];
			this.comprehension.snakeGameObjects[0] = this.snakeA;
			this.comprehension.snakeGameObjects[1] = this.snakeB;
			this.comprehension.snakeGameObjects[2] = this.snakeC;
			
			this.comprehension.snakeLocators = new GameObject[this.snakeLocatorsB.Length];
			for (int ii = 0; ii < this.snakeLocatorsB.Length; ii ++)
				this.comprehension.snakeLocators[ii] = this.snakeLocatorsB[ii];
			
			this.comprehension.numberBillboard = numberBillboard;
			
			this.comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			
			this.comprehension.berryFlash = berryFlash;
			this.comprehension.berryColliderObjs = berryColliderObjs;

			if (s_boulderRun != null)
				s_boulderRun.TurnOff();
		}
		// Ticked only while progress is 1.
		if (this.comprehension != null && this.scratchCanUnlockIdx == 1)
		{
			// Update true slow comprehension
			int status = this.comprehension.DoFrame();
			if (status == 1)
			{
				this.comprehension = null;
				s_comprehension = null;
				finishedComprehensionB = true;
			}
		}
		

		miniBossDistance = (GB.scratchWrapper.transform.position - this.shieldB.transform.position).magnitude;
		// Same rule as mini boss A: closer than 8 units, measured to shield B.
		if (miniBossDistance < 8.0f && finishedComprehensionB == true && finishedMiniBossB == false && this.miniBoss == null)
		{
  			this.miniBoss = new MiniBoss();
			
			this.miniBoss.timeser = LevelControl_script.GetTimeser();
			this.miniBoss.battleIdx = 1;
			this.miniBoss.timesee = LevelControl_script.GetTimesee(this.miniBoss.battleIdx);
			
			this.miniBoss.shield = this.shieldB;
			this.miniBoss.shieldStart = this.shieldStartB;
			this.miniBoss.shieldEnd = this.shieldEndB;
			
			this.miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			this.miniBoss.answerGreen = this.answerGreen;
			this.miniBoss.answerBlue = this.answerBlue;
			this.miniBoss.answerRed = this.answerRed;
			
			this.miniBoss.barrier = this.minibossBBarrier;
		}
		if (this.miniBoss != null && this.scratchCanUnlockIdx == 1)
		{
			// Update true slow comprehension
			int status = this.miniBoss.DoFrame();
			// Advances progress to 2; basket 2 activates gazebo C and starts boulder run 2.
			if (status == 1)
			{
				this.miniBoss = null;
				finishedMiniBossB = true;
				scratchCanUnlockIdx ++;

				this.boulderRun = null;
				if (LevelControl_script.currentBasket == 2)
				{
					gazeboCArea.SetActiveRecursively(true);
					
					// Hall boulder run
					this.boulderRun = new BoulderRun(2, this.boulders);
				}
				s_boulderRun = boulderRun;
			}
		}

		// Trigger 3
		if (trigger_BattleC.IsBBoxInTrigger(characterController.bounds) && finishedComprehensionC == false && this.comprehension == null)
		{
			// Before battle C starts, its card locator and shield end marker are each turned 180
			// degrees about their local up axis, then their local right axis. This block runs
			// once, because the Comprehension it creates stays non-null until
			// finishedComprehensionC is true.
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.up);
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.right);
			shieldEndC.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.up);
			shieldEndC.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.right);

			this.comprehension = new Comprehension();
			s_comprehension = this.comprehension;

			this.comprehension.snakeTex = this.snakeTex;

			// The timers
			this.comprehension.timeser = LevelControl_script.GetTimeser();
			this.comprehension.battleIdx = 2;
			this.comprehension.timesee = LevelControl_script.GetTimesee(this.comprehension.battleIdx);
			
			this.comprehension.spikes = this.spikesC;
			this.comprehension.spikesStart = this.spikesStartC;
			this.comprehension.spikesEnd = this.spikesEndC;
			
			this.comprehension.spikesBarrier = this.arenaBarrierC;
			
			this.comprehension.mouth = this.mouthC;
			this.comprehension.mouthStart = this.mouthStartC;
			this.comprehension.mouthEnd = this.mouthEndC;
			
			this.comprehension.cardLocator = cFlashcard0;
			this.comprehension.cardGameObject = cardGameObject;
			this.comprehension.battleCardRoot = battleCardRoot;

			this.comprehension.answerGreen = answerGreen;
			this.comprehension.answerBlue = answerBlue;
			this.comprehension.answerRed = answerRed;
			
			for (int ii = 0; ii < 12; ii ++)
				this.comprehension.cardTextures[ii] = this.cardTextures[ii];
			
			this.comprehension.berry = this.berry;
			
			this.comprehension.snakeGameObjects = new GameObject[3];
			this.comprehension.snakeGameObjects[0] = this.snakeA;
			this.comprehension.snakeGameObjects[1] = this.snakeB;
			this.comprehension.snakeGameObjects[2] = this.snakeC;
			
			this.comprehension.snakeLocators = new GameObject[this.snakeLocatorsC.Length];
			for (int ii = 0; ii < this.snakeLocatorsC.Length; ii ++)
				this.comprehension.snakeLocators[ii] = this.snakeLocatorsC[ii];
			
			this.comprehension.numberBillboard = numberBillboard;
			
			this.comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			
			this.comprehension.berryFlash = berryFlash;
			this.comprehension.berryColliderObjs = berryColliderObjs;

			if (s_boulderRun != null)
				s_boulderRun.TurnOff();
		}
		// Ticked only while progress is 2.
		if (this.comprehension != null && this.scratchCanUnlockIdx == 2)
		{
			// Update true slow comprehension
			int status = this.comprehension.DoFrame();
			if (status == 1)
			{
				this.comprehension = null;
				s_comprehension = null;
				finishedComprehensionC = true;
			}
		}
		

		miniBossDistance = (GB.scratchWrapper.transform.position - this.shieldC.transform.position).magnitude;
		if (miniBossDistance < 8.0f && finishedComprehensionC == true && finishedMiniBossC == false && this.miniBoss == null)
		{
  			this.miniBoss = new MiniBoss();
			
			this.miniBoss.timeser = LevelControl_script.GetTimeser();
			this.miniBoss.battleIdx = 2;
			this.miniBoss.timesee = LevelControl_script.GetTimesee(this.miniBoss.battleIdx);
			
			this.miniBoss.shield = this.shieldC;
			this.miniBoss.shieldStart = this.shieldStartC;
			this.miniBoss.shieldEnd = this.shieldEndC;
			
			this.miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			this.miniBoss.answerGreen = this.answerGreen;
			this.miniBoss.answerBlue = this.answerBlue;
			this.miniBoss.answerRed = this.answerRed;
			
			this.miniBoss.barrier = this.minibossCBarrier;
		}
		if (this.miniBoss != null && this.scratchCanUnlockIdx == 2)
		{
			// Update true slow comprehension
			int status = this.miniBoss.DoFrame();
			// Beating mini boss C raises progress to 3, which unlocks trigger D; boulderRun is
			// left as it is.
			if (status == 1)
			{
				this.miniBoss = null;
				finishedMiniBossC = true;
				scratchCanUnlockIdx ++;
			}
		}

		// Basket boss... trigger 4
		if (this.basketBossStarted == false && this.scratchCanUnlockIdx == 3 && trigger_BattleD.IsBBoxInTrigger(characterController.bounds))
		{
			// Starts the basket boss when progress is 3 and the player is in trigger D;
			// basketBossStarted blocks a second start while the fight runs.
			this.basketBossStarted = true;
			this.basketBossStartTime = Time.time;
			
			this.basketBoss = new BasketBoss();
			s_basketBoss = this.basketBoss;

			this.basketBoss.basketBossDoor = this.basketBossDoor;
			this.basketBoss.basketBossDoorStart = this.basketBossDoorStart;
			this.basketBoss.basketBossDoorEnd = this.basketBossDoorEnd;
			
			this.basketBoss.rocky = this.rocky;
			this.basketBoss.barrierCollider = (MeshCollider) this.basketBarrier.GetComponent(typeof(MeshCollider));
			
			// Get chunks and aim them at us
			this.basketBoss.AddRockyPieces(this.rockyPieces);
			
			this.basketBoss.rockyLftFoot = this.rockyLftFoot;
			this.basketBoss.rockyRgtFoot = this.rockyRgtFoot;
			this.basketBoss.rockyLftFootMesh = this.rockyLftFootMesh;
			this.basketBoss.rockyRgtFootMesh = this.rockyRgtFootMesh;
			
			this.basketBoss.timeserCard = this.rockyTimeserCard;
			this.basketBoss.timeseeCard = this.rockyTimeseeCard;

			this.basketBoss.rockyDoorChunks = this.rockyDoorChunks;
			this.basketBoss.rockyAttack = this.rockyAttack;
			
			// A fresh copy of the times symbol is instantiated for the fight.
			this.basketBoss.timesSymbol = (GameObject) GameObject.Instantiate(this.timesSymbol);
			
			// Which ruins map stage are we in (for retracing)
			this.basketBoss.ruinsLevel = 1;
			
			this.basketBoss.answerGreen = this.answerGreen;
			this.basketBoss.answerBlue = this.answerBlue;
			this.basketBoss.answerRed = this.answerRed;
			
			this.basketBoss.ball = this.attackBall;

			// Reset these
			GameHUD_Pickups.numPickedUp = 0;
			GameHUD_Pickups.numThrown = 0;
			BattleControl_script.sentThinkNotification = false;
		}
		if (this.basketBossStarted == true)
		{
			int status;
			
			// Update true slow comprehension
			status = this.basketBoss.DoFrame();
			// Status 1 ends the fight and sets progress straight to 4, which arms the done
			// trigger.
			if (status == 1)
			{
				this.basketBossStarted = false;
				this.basketBoss = null;
				s_basketBoss = null;
				this.scratchCanUnlockIdx = 4;
			}
		}

		// Trigger 5
		if (trigger_Done.IsBBoxInTrigger(characterController.bounds) && trigger_DoneDisarmed == false && this.scratchCanUnlockIdx == 4)
		{
			// Runs once: clears the static boulder run and drop shadow, raises the checkpoint
			// window, stops mode music and counts the checkpoint. Setting GB.noUpdate makes later
			// Updates return right after input and boulder run handling.
			s_boulderRun = null;
			s_scratchDropShadowA = null;
			trigger_DoneDisarmed = true;
			GB.noUpdate = true;
			TAWindowBase.RaiseCheckpoint();
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
			FileIO_script.IncrementCheckpointReached();
		}

		// Cleared at the end, so the basket 1 first-frame setup runs for just one frame.
		this.firstFrame = false;
	}
	
	// Update the visibility of all renderers based on whether they are inside our outer bounds
	protected void ActivateMeshes()
	{
		// Every flag starts false, so an area is hidden unless some area containing the player
		// lists it. With the player outside every box, all areas are hidden.
		bool doArenaA = false;
		bool doArenaB = false;
		bool doArenaC = false;
		bool doBasket = false;

		bool doEntrance = false;

		bool doGazeboA = false;
		bool doGazeboB = false;
		bool doGazeboC = false;

		bool doHallA = false;
		bool doHallB = false;
		bool doHallC = false;
		bool doHallD = false;

		bool doStairsA = false;
		bool doStairsB = false;
		bool doStairsC = false;

		bool doTempleA = false;
		bool doTempleB = false;
		bool doTempleC = false;
		
		// Get your position
		Vector3 pos;
		// The sample point sits 1 unit above the player's root position. Each containing area adds
		// its own set of areas, and because the boxes overlap by their growth, standing in two
		// areas at once shows the union of both sets.
		pos = GB.scratchWrapper.transform.position + Vector3.up;

		// Check per Area
		if (entranceAreaBounds.Contains(pos) == true)
		{
			doEntrance = true;
			doHallA = true;
		}

		// Example: standing only in hall A shows the entrance, hall A, gazebo A, arena A, stairs A
		// and temple A, and hides the other twelve areas.
		if (hallAAreaBounds.Contains(pos) == true)
		{
			doEntrance = true;
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
		}

		if (gazeboAAreaBounds.Contains(pos) == true)
		{
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
		}

		if (arenaAAreaBounds.Contains(pos) == true)
		{
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
		}

		if (stairsAAreaBounds.Contains(pos) == true)
		{
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
			doGazeboB = true;
		}

		if (templeAAreaBounds.Contains(pos) == true)
		{
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
			doHallB = true;
		}
		
		if (hallBAreaBounds.Contains(pos) == true)
		{
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
		}

		if (gazeboBAreaBounds.Contains(pos) == true)
		{
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
		}

		if (arenaBAreaBounds.Contains(pos) == true)
		{
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
		}

		if (stairsBAreaBounds.Contains(pos) == true)
		{
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
			doHallC = true;
			doGazeboC = true;
		}

		if (templeBAreaBounds.Contains(pos) == true)
		{
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
			doHallC = true;
		}

		if (hallCAreaBounds.Contains(pos) == true)
		{
			doTempleB = true;
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
		}

		if (gazeboCAreaBounds.Contains(pos) == true)
		{
			doTempleB = true;
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
		}

		if (arenaCAreaBounds.Contains(pos) == true)
		{
			doTempleB = true;
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
		}

		if (stairsCAreaBounds.Contains(pos) == true)
		{
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
			doHallD = true;
		}

		if (templeCAreaBounds.Contains(pos) == true)
		{
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
			doHallD = true;
		}

		if (hallDAreaBounds.Contains(pos) == true)
		{
			doStairsC = true;
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doTempleC = true;
			doHallD = true;
			doBasket = true;
		}

		if (basketAreaBounds.Contains(pos) == true)
		{
			doTempleC = true;
			doHallD = true;
			doBasket = true;
		}

		// Done, do it
		if (doArenaA == true)
		{
			// Each area is switched only when its active state differs from the wanted one, so
			// SetActiveRecursively is not called every frame for areas that stay unchanged.
			if (arenaAArea.active == false) arenaAArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaAArea.active == true) arenaAArea.SetActiveRecursively(false);
		}
		
		if (doArenaB == true)
		{
			if (arenaBArea.active == false) arenaBArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaBArea.active == true) arenaBArea.SetActiveRecursively(false);
		}
		
		if (doArenaC == true)
		{
			if (arenaCArea.active == false) arenaCArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaCArea.active == true) arenaCArea.SetActiveRecursively(false);
		}
		
		if (doBasket == true)
		{
			if (basketArea.active == false) basketArea.SetActiveRecursively(true);
		}
		else
		{
			if (basketArea.active == true) basketArea.SetActiveRecursively(false);
		}
		
		if (doEntrance == true)
		{
			if (entranceArea.active == false) entranceArea.SetActiveRecursively(true);
		}
		else
		{
			if (entranceArea.active == true) entranceArea.SetActiveRecursively(false);
		}
		
		if (doGazeboA == true)
		{
			if (gazeboAArea.active == false) gazeboAArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboAArea.active == true) gazeboAArea.SetActiveRecursively(false);
		}
		
		if (doGazeboB == true)
		{
			if (gazeboBArea.active == false) gazeboBArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboBArea.active == true) gazeboBArea.SetActiveRecursively(false);
		}
		
		if (doGazeboC == true)
		{
			if (gazeboCArea.active == false) gazeboCArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboCArea.active == true) gazeboCArea.SetActiveRecursively(false);
		}
		
		if (doHallA == true)
		{
			if (hallAArea.active == false) hallAArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallAArea.active == true) hallAArea.SetActiveRecursively(false);
		}
		
		if (doHallB == true)
		{
			if (hallBArea.active == false) hallBArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallBArea.active == true) hallBArea.SetActiveRecursively(false);
		}
		
		if (doHallC == true)
		{
			if (hallCArea.active == false) hallCArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallCArea.active == true) hallCArea.SetActiveRecursively(false);
		}
		
		if (doHallD == true)
		{
			if (hallDArea.active == false) hallDArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallDArea.active == true) hallDArea.SetActiveRecursively(false);
		}
		
		if (doStairsA == true)
		{
			if (stairsAArea.active == false) stairsAArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsAArea.active == true) stairsAArea.SetActiveRecursively(false);
		}
		
		if (doStairsB == true)
		{
			if (stairsBArea.active == false) stairsBArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsBArea.active == true) stairsBArea.SetActiveRecursively(false);
		}
		
		if (doStairsC == true)
		{
			if (stairsCArea.active == false) stairsCArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsCArea.active == true) stairsCArea.SetActiveRecursively(false);
		}
		
		if (doTempleA == true)
		{
			if (templeAArea.active == false) templeAArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeAArea.active == true) templeAArea.SetActiveRecursively(false);
		}
		
		if (doTempleB == true)
		{
			if (templeBArea.active == false) templeBArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeBArea.active == true) templeBArea.SetActiveRecursively(false);
		}
		
		if (doTempleC == true)
		{
			if (templeCArea.active == false) templeCArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeCArea.active == true) templeCArea.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Basket 2 version, with its own neighbour table. It reads boulderRun.runIdx without a null
	/// check, so on basket 2 boulderRun must be set whenever Update runs.
	/// </summary>
	protected void ActivateMeshesB()
	{
		bool doArenaA = false;
		bool doArenaB = false;
		bool doArenaC = false;
		bool doBasket = false;
		
		bool doEntrance = false;
		
		bool doGazeboA = false;
		bool doGazeboB = false;
		bool doGazeboC = false;
		
		bool doHallA = false;
		bool doHallB = false;
		bool doHallC = false;
		bool doHallD = false;
		
		bool doStairsA = false;
		bool doStairsB = false;
		bool doStairsC = false;
		
		bool doTempleA = false;
		bool doTempleB = false;
		bool doTempleC = false;
		
		
		// Keep the current boulder run's areas visible
		if (this.boulderRun.runIdx == 0)
		{
			// Run 0 keeps hall A and gazebo A shown, run 1 hall B and gazebo B, and run 2 hall C
			// and gazebo C, wherever the player stands; other runIdx values add nothing.
			doHallA = true;
			doGazeboA = true;
		}
		else if (this.boulderRun.runIdx == 1)
		{
			doHallB = true;
			doGazeboB = true;
		}
		else if (this.boulderRun.runIdx == 2)
		{
			doHallC = true;
			doGazeboC = true;
		}

		// Get your position
		Vector3 pos;
		// Same sample point as ActivateMeshes; the position-based flags are added on top of the
		// boulder run's.
		pos = GB.scratchWrapper.transform.position + Vector3.up;
		
		// Check per Area
		if (entranceAreaBounds.Contains(pos) == true)
		{
			doEntrance = true;
			doHallA = true;
			doGazeboA = true;
		}
		
		if (hallAAreaBounds.Contains(pos) == true)
		{
			doEntrance = true;
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
		}
		
		if (gazeboAAreaBounds.Contains(pos) == true)
		{
			doEntrance = true;
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doHallB = true;
			doTempleA = true;
			doGazeboB = true;
		}
		
		if (arenaAAreaBounds.Contains(pos) == true)
		{
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doHallB = true;
			doTempleA = true;
			doGazeboB = true;
		}
		
		if (stairsAAreaBounds.Contains(pos) == true)
		{
			doHallA = true;
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
		}
		
		if (templeAAreaBounds.Contains(pos) == true)
		{
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
			doHallB = true;
		}
		
		// Example: standing only in hall B with run 1 active shows gazebo A, arena A, stairs A,
		// temple A, hall B, gazebo B and arena B.
		if (hallBAreaBounds.Contains(pos) == true)
		{
			doGazeboA = true;
			doArenaA = true;
			doStairsA = true;
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
		}
		
		if (gazeboBAreaBounds.Contains(pos) == true)
		{
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
		}
		
		if (arenaBAreaBounds.Contains(pos) == true)
		{
			doTempleA = true;
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
		}
		
		if (stairsBAreaBounds.Contains(pos) == true)
		{
			doHallB = true;
			doGazeboB = true;
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
		}
		
		if (templeBAreaBounds.Contains(pos) == true)
		{
			doArenaB = true;
			doStairsB = true;
			doTempleB = true;
			doHallC = true;
		}
		
		if (hallCAreaBounds.Contains(pos) == true)
		{
			doStairsB = true;
			doTempleB = true;
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
		}
		
		if (gazeboCAreaBounds.Contains(pos) == true)
		{
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
		}
		
		if (arenaCAreaBounds.Contains(pos) == true)
		{
			doHallC = true;
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
		}
		
		if (stairsCAreaBounds.Contains(pos) == true)
		{
			doGazeboC = true;
			doArenaC = true;
			doStairsC = true;
			doTempleC = true;
			doHallD = true;
		}
		
		if (templeCAreaBounds.Contains(pos) == true)
		{
			doStairsC = true;
			doTempleC = true;
			doHallD = true;
		}
		
		if (hallDAreaBounds.Contains(pos) == true)
		{
			doTempleC = true;
			doHallD = true;
			doBasket = true;
		}
		
		if (basketAreaBounds.Contains(pos) == true)
		{
			doHallD = true;
			doBasket = true;
		}
		
		// Done, do it
		if (doArenaA == true)
		{
			// Same change-only switching as in ActivateMeshes.
			if (arenaAArea.active == false) arenaAArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaAArea.active == true) arenaAArea.SetActiveRecursively(false);
		}
		
		if (doArenaB == true)
		{
			if (arenaBArea.active == false) arenaBArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaBArea.active == true) arenaBArea.SetActiveRecursively(false);
		}
		
		if (doArenaC == true)
		{
			if (arenaCArea.active == false) arenaCArea.SetActiveRecursively(true);
		}
		else
		{
			if (arenaCArea.active == true) arenaCArea.SetActiveRecursively(false);
		}
		
		if (doBasket == true)
		{
			if (basketArea.active == false) basketArea.SetActiveRecursively(true);
		}
		else
		{
			if (basketArea.active == true) basketArea.SetActiveRecursively(false);
		}
		
		if (doEntrance == true)
		{
			if (entranceArea.active == false) entranceArea.SetActiveRecursively(true);
		}
		else
		{
			if (entranceArea.active == true) entranceArea.SetActiveRecursively(false);
		}
		
		if (doGazeboA == true)
		{
			if (gazeboAArea.active == false) gazeboAArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboAArea.active == true) gazeboAArea.SetActiveRecursively(false);
		}
		
		if (doGazeboB == true)
		{
			if (gazeboBArea.active == false) gazeboBArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboBArea.active == true) gazeboBArea.SetActiveRecursively(false);
		}
		
		if (doGazeboC == true)
		{
			if (gazeboCArea.active == false) gazeboCArea.SetActiveRecursively(true);
		}
		else
		{
			if (gazeboCArea.active == true) gazeboCArea.SetActiveRecursively(false);
		}
		
		if (doHallA == true)
		{
			if (hallAArea.active == false) hallAArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallAArea.active == true) hallAArea.SetActiveRecursively(false);
		}
		
		if (doHallB == true)
		{
			if (hallBArea.active == false) hallBArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallBArea.active == true) hallBArea.SetActiveRecursively(false);
		}
		
		if (doHallC == true)
		{
			if (hallCArea.active == false) hallCArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallCArea.active == true) hallCArea.SetActiveRecursively(false);
		}
		
		if (doHallD == true)
		{
			if (hallDArea.active == false) hallDArea.SetActiveRecursively(true);
		}
		else
		{
			if (hallDArea.active == true) hallDArea.SetActiveRecursively(false);
		}
		
		if (doStairsA == true)
		{
			if (stairsAArea.active == false) stairsAArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsAArea.active == true) stairsAArea.SetActiveRecursively(false);
		}
		
		if (doStairsB == true)
		{
			if (stairsBArea.active == false) stairsBArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsBArea.active == true) stairsBArea.SetActiveRecursively(false);
		}
		
		if (doStairsC == true)
		{
			if (stairsCArea.active == false) stairsCArea.SetActiveRecursively(true);
		}
		else
		{
			if (stairsCArea.active == true) stairsCArea.SetActiveRecursively(false);
		}
		
		if (doTempleA == true)
		{
			if (templeAArea.active == false) templeAArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeAArea.active == true) templeAArea.SetActiveRecursively(false);
		}
		
		if (doTempleB == true)
		{
			if (templeBArea.active == false) templeBArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeBArea.active == true) templeBArea.SetActiveRecursively(false);
		}
		
		if (doTempleC == true)
		{
			if (templeCArea.active == false) templeCArea.SetActiveRecursively(true);
		}
		else
		{
			if (templeCArea.active == true) templeCArea.SetActiveRecursively(false);
		}
	}
	
	// Filter our shadow value
	protected float MedianFilter()
	{
		// Takes the largest sample from this frame, floored at 0.333, and feeds it to
		// SmoothShadows. Example: samples 0.2, 0.7 and 0.5 give 0.7; samples that are all 0.1 give
		// 0.333.
		GenerateTintList();

		// With no lightmap hits this frame, the last scratchTint is returned and the smoothing
		// window is left untouched.
		if (this.tints.Count == 0) return scratchTint;
		float max = 0.333f;
		for (int ii = 0; ii < this.tints.Count; ii ++)
		{
			if (max < (float) this.tints[ii]) max = (float) this.tints[ii];
		}

		return SmoothShadows(max);
	}
	
	// Build a list of tint values
	protected void GenerateTintList()
	{
		// Fills tints with lightmap alpha read under points around the player. forward is the
		// player's facing, and acrossForward is the horizontal perpendicular from its cross
		// product with up; both are scaled by 0.6.
		this.tints.Clear();
		int howMany = 0;
		
		Vector3 forward = GB.scratchWrapper.transform.TransformDirection(Vector3.forward);
		Vector3 acrossForward = Vector3.Cross(forward, Vector3.up);
		
		forward *= 0.6f;
		acrossForward *= 0.6f;

		// The two tweak vectors are half of the diagonal sums, about 0.42 units long for a level
		// facing, giving points between the centre and the corners.
		Vector3 fForwardTweak = forward + acrossForward;
		Vector3 fBackTweak = forward - acrossForward;
		fForwardTweak /= 2.0f;
		fBackTweak /= 2.0f;

		// 13 points: 0 is the centre, 1 and 2 are left and right, 3 and 4 are ahead and behind, 5
		// to 8 are the corners of a 1.2 by 1.2 square, and 9 to 12 are the four half-diagonals.
		Vector3[] startPoints = new Vector3[13];
		startPoints[0] = GB.scratchWrapper.transform.position;
		startPoints[1] = startPoints[0] - acrossForward;
		startPoints[2] = startPoints[0] + acrossForward;
		startPoints[3] = startPoints[0] + forward;
		startPoints[4] = startPoints[0] - forward;
		startPoints[5] = startPoints[3] - acrossForward;
		startPoints[6] = startPoints[3] + acrossForward;
		startPoints[7] = startPoints[4] - acrossForward;
		startPoints[8] = startPoints[4] + acrossForward;

		startPoints[9] = startPoints[0] + fBackTweak;
		startPoints[10] = startPoints[0] + fForwardTweak;
		startPoints[11] = startPoints[0] - fBackTweak;
		startPoints[12] = startPoints[0] - fForwardTweak;
		
		for (int ii = 0; ii < 13; ii ++)
		{
			// Debug rays, visible in the editor Scene view, mark all 13 points even when fewer of
			// them are cast.
			Debug.DrawRay(startPoints[ii], -Vector3.up, Color.blue);
		}
		
		// For each start point
		for (int ii = 0; ii < this.tintCount; ii ++)
		{
			// Only the first tintCount points are cast, so tintCount must stay between 0 and 13.
			RaycastHit hit;
			
			// Do the raycast to determine the tint value
			int layerMask = 1 << 11;
			// The mask sets every layer bit except 11, the barrier layer from
			// RecursivelyAddColliders. Each ray starts 1 unit above its point and reaches 100
			// units down.
			layerMask = ~layerMask;
			if (Physics.Raycast(startPoints[ii] + Vector3.up, -Vector3.up, out hit, 100f, layerMask))
			{
				Renderer renderer = hit.collider.renderer;
				// Only hits whose renderer material has a _LightMap property count; other hits add
				// nothing to tints.
				if (renderer != null && renderer.material != null && renderer.material.HasProperty("_LightMap"))
				{
					Texture2D texMap = (Texture2D) renderer.material.GetTexture("_LightMap");
					
					// The hit's second UV set is scaled to pixel coordinates; e.g. uv (0.25, 0.5)
					// on a 256 by 128 map reads pixel (64, 64). Unity fills texture coordinates
					// only for MeshCollider hits.
					Vector2 uv = hit.textureCoord2;
					int x = (int) (uv.x * texMap.width);
					int y = (int) (uv.y * texMap.height);
					
					// Alpha (a) is the tint value
					Color color = texMap.GetPixel(x, y);
					
					// Add value to a list
					this.tints.Add(color.a);
					howMany ++;
				}
			}			
		}
	}

	/// <summary>
	/// Keeps a moving average of the last 10 values. The mean times 10 gives the window sum; the
	/// slot being overwritten is subtracted, the new value is added, and the sum is divided by 10
	/// again. Example: ten slots of 0.5 and a new 0.9 give (5.0 - 0.5 + 0.9) / 10 = 0.54.
	/// </summary>
	protected float SmoothShadows(float num)
	{
		currentSmoothAvg *= 10;

		currentSmoothAvg -= smoothList[smoothIndex];
		smoothList[smoothIndex] = num;
		currentSmoothAvg += num;

		currentSmoothAvg *= 0.1f;

		smoothIndex ++;
		// smoothIndex wraps after slot 9, so the value replaced is always the oldest in the
		// window.
		if (smoothIndex >= 10) smoothIndex = 0;

		return currentSmoothAvg;
	}
}
