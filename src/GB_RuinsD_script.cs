/*
 * Runs one ruins level frame by frame. Update processes input, frame-rate statistics, a per-minute
 * play-time tally, area visibility, the hazard runs, shadow tinting, door animations and fall
 * triggers. It then steps through a fixed chain: three comprehension battles, each followed by a
 * mini boss and a stair descent, then the basket boss, the final door and the exit trigger.
 * Progress lives in scratchCanUnlockIdx (0 to 4) and the finished* flags, and each stage ticks
 * only while the index matches it. Shadow tint flows from GenerateTintList raycasts through
 * MedianFilter and SmoothShadows into a global shader float.
 */
using System.Collections;
using UnityEngine;


public class GB_RuinsD_script : MonoBehaviour
{
	public GameObject sceneRoot;
	
	/// <summary>
	/// Static mirrors of the live module instances, so other code can reach the current boss, run
	/// or comprehension set without a reference to this script. Update assigns each one when the
	/// module is created and clears it when that module finishes or the exit trigger fires.
	/// </summary>
	public static BasketBoss s_basketBoss;
	public static RuinsWater s_ruinsWater;
	public static BoulderRun s_boulderRun;
	public static CoconutRun s_coconutRun;
	public static BoldCoconutRun s_boldCoconutRun;
	public static Comprehension s_comprehension;
	/// <summary>
	/// Update calls UpdateAlpha on this every frame with the smoothed tint, and the exit trigger
	/// nulls it.
	/// </summary>
	public static DropShadow s_scratchDropShadowA;
	public static DropShadow s_scratchDropShadowB;
	public static bool s_darken = true;
	public static bool s_drawShadow;

	/// <summary>
	/// Per-run hall locators with three entries each. hallLocsB goes to the coconut runs started
	/// after mini boss A, and hallLocsC to those started after mini boss B.
	/// </summary>
	public GameObject[] hallLocsA = new GameObject[3];
	public GameObject[] hallLocsB = new GameObject[3];
	public GameObject[] hallLocsC = new GameObject[3];
	/// <summary>
	/// Boulder locators handed, alongside the hall locators of the same letter, to the
	/// BoldCoconutRun started for that run index.
	/// </summary>
	public GameObject[] boulderHallLocsA = new GameObject[3];
	public GameObject[] boulderHallLocsB = new GameObject[3];
	public GameObject[] boulderHallLocsC = new GameObject[3];
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;
	public Texture2D scratchSplat;
	public Texture2D scratchSplatFalloff;
	public Texture2D berryFlash;
	/// <summary>
	/// The twelve entries are copied one by one into each new Comprehension's cardTextures, so that
	/// array must hold at least 12.
	/// </summary>
	public Texture2D[] cardTextures = new Texture2D[12];
	/// <summary>
	/// Returned as-is by getAmmo; the array is shared, not copied.
	/// </summary>
	public Texture2D[] mentalAmmo = new Texture2D[10];
	public Material[] snakeTex;
	
	// the random gameobjects we need throughout the script lifetime
	protected GameObject mainCamera;
	protected GameObject scratchWrapper;
	protected CharacterController characterController;
	protected GameObject scratch;
	protected GameObject battleCardRoot;
	protected GameObject horizontalBattleCardRoot;
	protected GameObject berry;
	protected GameObject snakeA;
	protected GameObject snakeB;
	protected GameObject snakeC;
	protected GameObject keyWrapper;
	protected GameObject numberBillboard;
	
	// the barriers and triggers
	protected GameObject arenaBarrierA;
	protected GameObject arenaBarrierB;
	protected GameObject arenaBarrierC;
	protected GameObject basketBarrier;
	protected Trigger trigger_BattleA;
	protected Trigger trigger_BattleB;
	protected Trigger trigger_BattleC;
	protected Trigger trigger_BattleD;
	protected Trigger trigger_EntranceDoor;
	protected Trigger trigger_Done;
	/// <summary>
	/// Fall triggers. Entering one costs a blast through ScoreControl_script and sets the retrace
	/// point to respawnLocs[0], [1] or [2] respectively.
	/// </summary>
	protected Trigger dropTriggerA;//outside of trigger_BattleA
	protected Trigger dropTriggerB;//outside of trigger_BattleB
	protected Trigger dropTriggerC;//outside of trigger_BattleC
	/// <summary>
	/// One-shot latches: once set, the exit trigger and the entrance door trigger are never tested
	/// again.
	/// </summary>
	protected bool trigger_DoneDisarmed;
	protected bool trigger_EntranceDoorDisarmed;
	
	// the tighty
	protected GameObject aFlashcard0;
	protected GameObject bFlashcard0;
	protected GameObject cFlashcard0;
	protected GameObject cardGameObject;
	
	// the stairs
	protected GameObject spikesA;
	protected GameObject spikesB;
	protected GameObject spikesC;
	protected GameObject spikesStartA;
	protected GameObject spikesStartB;
	protected GameObject spikesStartC;
	protected GameObject spikesEndA;
	protected GameObject spikesEndB;
	protected GameObject spikesEndC;
	protected GameObject mouthA;
	protected GameObject mouthB;
	protected GameObject mouthC;
	protected GameObject mouthStartA;
	protected GameObject mouthStartB;
	protected GameObject mouthStartC;
	protected GameObject mouthEndA;
	protected GameObject mouthEndB;
	protected GameObject mouthEndC;
	/// <summary>
	/// Copied element by element into the comprehension set of the same letter; the length of each
	/// array decides how many locators that set receives.
	/// </summary>
	protected GameObject[] snakeLocatorsA;
	protected GameObject[] snakeLocatorsB;
	protected GameObject[] snakeLocatorsC;
	
	protected GameObject shieldA;
	protected GameObject shieldB;
	protected GameObject shieldC;
	
	// the door
	protected GameObject basketBossDoor;
	protected GameObject basketBossDoorStart;
	protected GameObject basketBossDoorEnd;
	protected GameObject basketBossDoor2;
	protected GameObject basketBossDoorStart2;
	protected GameObject basketBossDoorEnd2;
	
	// the boulders
	protected GameObject boulderTemplate;
	/// <summary>
	/// Shared pools handed to every BoulderRun or BoldCoconutRun that is created; coconuts is
	/// likewise shared by the coconut runs.
	/// </summary>
	protected GameObject[] boulders;
	
	// the coconuts
	protected GameObject coconutTemplate;
	protected GameObject[] coconuts;
	
	// the rocky
	protected GameObject rocky;
	protected GameObject rockyPieces;
	protected GameObject rockyLftFoot;
	protected GameObject rockyRgtFoot;
	protected GameObject rockyLftFootMesh;
	protected GameObject rockyRgtFootMesh;
	protected GameObject rockyTimeserCard;
	protected GameObject rockyTimeseeCard;
	protected GameObject rockyDoorChunks;
	protected GameObject rockyAttack;
	protected GameObject timesSymbol;
	
	// other modules
	protected Comprehension comprehension;
	/// <summary>
	/// Stage counter driving the whole level. 0, 1 and 2 let comprehension and mini boss A, B and C
	/// tick, and each rises by one when that temple's stairs reach the bottom. 3 lets the basket
	/// boss start, and 4 (set when the boss finishes) arms the exit trigger.
	/// </summary>
	public int scratchCanUnlockIdx;
	protected MiniBossD miniBoss;
	protected TempleStairs templeStairs;
	protected BasketBoss basketBoss;
	protected RuinsWater ruinsWater;
	protected BoulderRun boulderRun;
	protected CoconutRun coconutRun;
	protected BoldCoconutRun boldCoconutRun;
	protected DropShadow scratchDropShadowA;
	protected DropShadow scratchDropShadowB;
	
	// state saving
	protected bool finishedComprehensionA = false;
	/// <summary>
	/// Together with finishedComprehensionA and the mini boss flags, these stop a finished stage
	/// from being created again when the player re-enters its trigger or shield radius.
	/// </summary>
	protected bool finishedComprehensionB = false;
	protected bool finishedComprehensionC = false;
	protected bool finishedMiniBossA = false;
	protected bool finishedMiniBossB = false;
	protected bool finishedMiniBossC = false;
	
	// the entranceDoor
	protected GameObject ruinsDoorEntrance;
	protected GameObject ruinsDoorEntranceStart;
	protected GameObject ruinsDoorEntranceEnd;
	protected bool entranceDoorMoving = false;
	/// <summary>
	/// Time.time at which the entrance door started sliding; the door's progress is measured from
	/// here over 2 seconds.
	/// </summary>
	protected float startTime_EntranceDoor;
	
	// the finalDoor
	protected Vector3 basketDoorTrigger;
	/// <summary>
	/// openingFinalDoor latches once the player comes near basketDoorTrigger. finalDoorOpen latches
	/// when the slide completes, which stops further position updates.
	/// </summary>
	protected bool openingFinalDoor = false;
	protected bool finalDoorOpen = false;
	protected float finalDoorStart = 0;
	
	// the attack ball
	protected GameObject attackBall;
	
	// the realtime shadows
	public Texture2D flash;
	/// <summary>
	/// How many of the 13 sample points GenerateTintList raycasts from, so it must not exceed 13.
	/// </summary>
	protected int tintCount;
	/// <summary>
	/// Lightmap alpha samples, cleared and refilled on every GenerateTintList call.
	/// </summary>
	protected ArrayList tints;
	/// <summary>
	/// Ring buffer for SmoothShadows. Its index wraps at 10, so it needs at least 10 slots.
	/// currentSmoothAvg holds the mean of those slots.
	/// </summary>
	protected float[] smoothList;
	protected int smoothIndex;
	protected float currentSmoothAvg;
	protected CharacterTopShadow_script topShadow;
	
	// the final boss
	protected bool basketBossStarted;
	/// <summary>
	/// Set alongside basketBossStarted; nothing shown reads it.
	/// </summary>
	protected float basketBossStartTime;
	
	// the collider setup
	protected ArrayList ignoreColliderListForBerries;
	
	// the script color darkening and course doings
	protected float scratchTint;
	
	// the level areas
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
	protected GameObject endRoomArea;
	/// <summary>
	/// Filled by CreateBoundingBoxesForAreas from each area's renderers and tested against the
	/// player position in ActivateMeshes.
	/// </summary>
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
	protected Bounds endRoomAreaBounds;
	
	// the play time statistics
	public int GB_Timeser;
	/// <summary>
	/// GB_Timeser is fetched lazily when it is -1. GB_Timeser_time is the time base for whole
	/// minutes already credited to the play-time stats.
	/// </summary>
	public float GB_Timeser_time;
	protected bool firstFrame;
	/// <summary>
	/// Lowest smoothed fps seen after the first 10 seconds. It starts high so the first eligible
	/// sample replaces it.
	/// </summary>
	private float minfps = 1000f;
	
	// the random stuff
	protected GameObject[] berryColliderObjs;
	protected bool shrinking;
	public static Vector3 oldScale;
	
	// recursively find and return a named child
	protected GameObject FindChild(GameObject obj, string childName)
	{
		// Looks childName up with Transform.FindChild under obj. If obj or the child is missing,
		// it logs "parent/child is null in Ruins" plus the current basket number, then calls
		// Application.Quit. This placeholder keeps the log line readable when obj itself is null.
		string name = "obj(null)";
		
		if( obj )
			name = obj.name;

		Transform mt = null;
		if( obj )
			mt = obj.transform.FindChild(childName);
		
		if (!obj || !mt)
		{
			Debug.Log(name+"/"+childName+" is null in Ruins"+LevelControl_script.currentBasket);
			Application.Quit();
		}
		
		return mt.gameObject;
	}
	
	/*
	 * Access functions to make it easier to find our public objects
	 */
	public Texture2D getRed()
	{
		// Accessors that let other modules fetch the inspector-assigned textures; they return the
		// same instances this script holds.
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
	/// Builds one box around an area: it starts from the first child renderer's bounds and
	/// encapsulates every other renderer's bounds. Expand grows the size by 2, which is 1 unit on
	/// each side. For example, renderers spanning x 0..4 and 6..10 give 0..10, then -1..11. The
	/// area needs at least one renderer, since renderers[0] is read unconditionally.
	/// </summary>
	protected void CreateBoundingBoxesForAreas(GameObject area, out Bounds bounds)
	{
		Renderer[] renderers = area.GetComponentsInChildren<Renderer>();
		bounds = renderers[0].bounds;
		for(int n = 1; n < renderers.Length; n++)
		{
			bounds.Encapsulate(renderers[n].bounds);
		}
		
		bounds.Expand(2.0f);
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first from node. Any name containing "_c_" or "_rc_" gets a
	/// MeshCollider unless it already has one. Names starting with "barrier", "InvisibleForce" or
	/// "jagHead" join ignoreColliderListForBerries, which is handed to each Comprehension. The loop
	/// bound Length-2 keeps Substring(n, 3) in range; names shorter than 3 characters skip the
	/// loop. The temple step names built in Update, such as "step3_teA_c_", match "_c_" here.
	/// </summary>
	protected void RecursivelyAddColliders(Transform node)
	{
		GameObject obj = node.gameObject;
		string name = obj.name;
		
		bool addCollider = false;
		for(int n = 0; n < name.Length-2; n++)
		{
			if(name.Substring(n, 3).Equals("_c_"))
			{
				addCollider = true;
			}
		}
		for(int n = 0; n < name.Length-3; n++)
		{
			if(name.Substring(n, 4).Equals("_rc_"))
			{
				addCollider = true;
			}
		}
		if(addCollider && obj.GetComponent(typeof(MeshCollider)) == null)
		{
			obj.AddComponent(typeof(MeshCollider));
		}
		
		if( name.Length >= 7
		&& name.Substring(0,7).Equals("barrier") )
		{
			// Barriers move to layer 11, the one layer the GenerateTintList raycast mask excludes,
			// so barriers never block the shadow samples.
			obj.layer = 11;
			ignoreColliderListForBerries.Add(obj);
		}
		
		if( name.Length >= 14
		&& name.Substring(0,14).Equals("InvisibleForce") )
		{
			ignoreColliderListForBerries.Add(obj);
		}
		
		if( name.Length >= 7
		&& name.Substring(0,7).Equals("jagHead") )
		{
			ignoreColliderListForBerries.Add(obj);
		}
		
		foreach(Transform child in node)
		{
			RecursivelyAddColliders(child);
		}
	}
	
	// this function handles all normal frame events
	public void Update()
	{
		// Input is processed before the noUpdate check, so it still runs while a menu has frozen
		// the rest of the frame.
		TAInput.DoFrame();
		
		// if we're in a m,enu, we skip all normal game stuff
		if( GB.noUpdate )
			return;

		// update fps counters
		float fps = 1.0f / Time.smoothDeltaTime;
		// fps comes from Time.smoothDeltaTime; for example 0.02 s gives 50. Readings of 10000 or
		// more are kept out of fpsMax and fpsTotal, but framesTotal still counts the frame, so an
		// average built from these is slightly pulled down.
		if( fps < GB.fpsMin )
			GB.fpsMin = fps;
		if( fps > GB.fpsMax
		&&  fps < 10000 )
			GB.fpsMax = fps;
		if( fps < 10000 )
			GB.fpsTotal += fps;
		GB.framesTotal++;
		
		// Skips the first 10 seconds of play time when tracking the minimum.
		if( Time.time > 10 && fps < minfps )
			minfps = fps;
		
		// print ratio
		if(GB.debugBuild)
			guiText.text = fps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0");
		else
			guiText.text = "";
		
		// -1 marks the value as not yet loaded; it is fetched once here and reused afterwards.
		if( GB_Timeser == -1 )
			GB_Timeser = LevelControl_script.GetTimeser();
		// Credits one minute per 60 seconds elapsed. Advancing GB_Timeser_time by 60 instead of
		// resetting it keeps the leftover fraction. For example, at time 61.3 with base 0, one
		// minute is added and the base becomes 60, so the next credit falls at 120. A long gap is
		// credited one minute per frame.
		if( Time.time-GB_Timeser_time >= 60.0f )
		{
			FileIO_script.IncrementTimeserStats_Minutes(GB_Timeser, 1);
			GB_Timeser_time += 60.0f;
		}
		
		// activate meshes
		ActivateMeshes();
		
		// ruins water
		ruinsWater.DoFrame();
		
		// boulderRun
		if( boulderRun != null )
			boulderRun.DoFrame();
		
		// coconutRun
		if( coconutRun != null )
			coconutRun.DoFrame();
		
		// boldCoconutRun
		if( boldCoconutRun != null )
			boldCoconutRun.DoFrame();
		
		// dynamic shadow handling
		scratchTint = MedianFilter();
		// The 0.333 floor is applied only after the drop shadow and the top shadow have been fed.
		// Those two see the unclamped tint, while the shader global gets the clamped one.
		float min = 0.333f;
		s_scratchDropShadowA.UpdateAlpha( scratchTint );
		// Maps the tint inversely into 0.49..0.99. A tint of 1 gives 0.49, and a tint of 0.2 gives
		// 0.4 + 0.49 = 0.89.
		topShadow.currTint = (1f-scratchTint)/2f + 0.49f;
		
		// don't let the scratch get too dark
		if( scratchTint < min )
			scratchTint = min;
		
		// Publishes the tint to every shader reading _RuinsTint.
		Shader.SetGlobalFloat("_RuinsTint", scratchTint);
		
		// play ambient music
		if( !audio.isPlaying )
		{
			// Restarts the looping ambient clip at low volume whenever this object's source has
			// stopped.
			audio.clip = SndR.R.ambient;
			audio.loop = true;
			audio.volume = 0.1f;
			audio.Play();
		}

		// door trigger
		if( trigger_EntranceDoor != null
		&&	ruinsDoorEntrance != null
		&& !trigger_EntranceDoorDisarmed 
		&&	trigger_EntranceDoor.IsBBoxInTrigger(characterController.bounds) )
		{
			// The entrance door starts once, latched by trigger_EntranceDoorDisarmed. An
			// AudioSource is added to the door at runtime so its opening sound loops while it
			// slides.
			entranceDoorMoving = true;
			trigger_EntranceDoorDisarmed = true;
			startTime_EntranceDoor = Time.time;
			
			// play ambient door sound
			ruinsDoorEntrance.AddComponent(typeof(AudioSource));
			ruinsDoorEntrance.audio.loop = true;
			ruinsDoorEntrance.audio.playOnAwake = false;
			ruinsDoorEntrance.audio.clip = SndR.R.doorOpening;
			ruinsDoorEntrance.audio.Play();
		}
		if( entranceDoorMoving )
		{
			// Progress over 2 seconds, clamped to 0..1; for example, 1 second in gives 0.5. The
			// clamp assigns exactly 1, so the equality test below reliably stops the loop and
			// plays the closing clip at the door.
			float completion = (Time.time-startTime_EntranceDoor)/2.0f;
			if(completion<0) completion = 0;
			if(completion>1) completion = 1;
			
			ruinsDoorEntrance.transform.position = Vector3.Lerp( 
				ruinsDoorEntranceStart.transform.position,
				ruinsDoorEntranceEnd.transform.position,
				completion);
			if(completion == 1)
			{
				entranceDoorMoving = false;
				ruinsDoorEntrance.audio.Stop();
				AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone, ruinsDoorEntrance.transform.position);
			}
		}
		
		// check triggers for wind effects
		if( dropTriggerA != null
		&&	dropTriggerA.IsBBoxInTrigger(characterController.bounds)
		&& !GB.playedWaaah )
		{
			// GotBlasted reports whether this blast was fatal. GB.playedWaaah guards all three
			// drop triggers, so only the first one entered plays the cry and costs a blast; this
			// script never clears it. A fatal blast raises the restart dialog. Otherwise the
			// retrace dialog uses the respawnLocs entry matching this trigger, and the ruins
			// shrink flag is set.
			bool died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			GB.retracePosition = respawnLocs[0].transform.position;
			GB.retraceRotation = respawnLocs[0].transform.rotation;
			if( died )
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		// Same as the first drop trigger, but the retrace point is respawnLocs[1].
		if( dropTriggerB != null
		&&	dropTriggerB.IsBBoxInTrigger(characterController.bounds)
		&& !GB.playedWaaah )
		{
			bool died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			GB.retracePosition = respawnLocs[1].transform.position;
			GB.retraceRotation = respawnLocs[1].transform.rotation;
			if( died )
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		// Same again with respawnLocs[2]; respawnLocs therefore needs at least three entries.
		if( dropTriggerC != null
		&&	dropTriggerC.IsBBoxInTrigger(characterController.bounds)
		&& !GB.playedWaaah )
		{
			bool died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			GB.retracePosition = respawnLocs[2].transform.position;
			GB.retraceRotation = respawnLocs[2].transform.rotation;
			if( died )
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		
		// first comprehension set
		if( trigger_BattleA.IsBBoxInTrigger(characterController.bounds)
		&&  !finishedComprehensionA
		&&  comprehension == null )
		{
			// Builds comprehension set A by copying this level's objects and textures into a fresh
			// Comprehension with battleIdx 0. Only one set exists at a time, because creation
			// requires comprehension to be null. Starting a set calls TurnOff on the static
			// BoldCoconutRun.
			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 0;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesA;
			comprehension.spikesStart = spikesStartA;
			comprehension.spikesEnd = spikesEndA;
			comprehension.spikesBarrier = arenaBarrierA;
			comprehension.mouth = mouthA;
			comprehension.mouthStart = mouthStartA;
			comprehension.mouthEnd = mouthEndA;
			comprehension.cardLocator = aFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			for(int n = 0; n < 12; n++)
			{
				comprehension.cardTextures[n] = cardTextures[n];
			}
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			comprehension.snakeLocators = new GameObject[snakeLocatorsA.Length];
			for(int n = 0; n < snakeLocatorsA.Length; n++)
			{
				comprehension.snakeLocators[n] = snakeLocatorsA[n];
			}
			comprehension.numberBillboard = numberBillboard;
			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;
			
			s_boldCoconutRun.TurnOff();
		}
		// The set ticks only while the stage counter is 0. A set created for another letter while
		// the counter is still 0 is held without ticking. A DoFrame result of 1 means done: both
		// references are dropped and stage A is marked finished.
		if( comprehension != null
		&&  scratchCanUnlockIdx == 0 )
		{
			if( comprehension.DoFrame() == 1 )
			{
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionA = true;
			}
		}
		
		// mini boss A
		Vector3 diff = GB.scratchWrapper.transform.position - shieldA.transform.position; 
		// Straight-line distance from the player wrapper to shield A; mini boss A starts within 8
		// units once comprehension A is finished.
		float dist = diff.magnitude;
		
		if( dist < 8
		&&  finishedComprehensionA 
		&& !finishedMiniBossA 
		&&  miniBoss == null )
		{
			// Collects the 11 temple A steps by name with GameObject.Find; a missing name leaves a
			// null slot.
			templeStairs = new TempleStairs();
			GameObject[] steps = new GameObject[11];
			for(int n = 0; n < 11; n++)
			{
				string name = "step"+n+"_teA_c_";
				steps[n] = GameObject.Find(name);
			}
			// Rotates slots 4 to 6 before handing the list over. The found order step4, step5,
			// step6 becomes step5, step6, step4.
			GameObject tmp = steps[4];
			steps[4] = steps[5];
			steps[5] = steps[6];
			steps[6] = tmp;
			templeStairs.steps = steps;
			templeStairs.InitAfterSettingPublicVariables();
			
			// Public fields are set first, and InitAfterSettingPublicVariables is called last,
			// which is the order both TempleStairs and MiniBossD expect.
			miniBoss = new MiniBossD();
			miniBoss.templeStairs = templeStairs;
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 0;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldA;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			miniBoss.InitAfterSettingPublicVariables();
		}
		// On completion, the current basket number picks the hazard for run index 1 and activates
		// gazebo B. Basket 2 creates a BoulderRun, 3 a CoconutRun with hallLocsB, and 4 a
		// BoldCoconutRun with hallLocsB and boulderHallLocsB. The run fields that do not apply are
		// left null, and the statics mirror the results.
		if( miniBoss != null
		&&  scratchCanUnlockIdx == 0 )
		{
			if( miniBoss.DoFrame() == 1 )
			{
				miniBoss = null;
				finishedMiniBossA = true;
				
				boulderRun = null;
				if( LevelControl_script.currentBasket == 2 )
				{
					gazeboBArea.SetActiveRecursively(true);
					boulderRun = new BoulderRun(1, boulders);
				}
				s_boulderRun = boulderRun;
				
				coconutRun = null;
				if( LevelControl_script.currentBasket == 3 )
				{
					gazeboBArea.SetActiveRecursively(true);
					coconutRun = new CoconutRun(1, coconuts, hallLocsB);
				}
				s_coconutRun = coconutRun;
				
				boldCoconutRun = null;
				if( LevelControl_script.currentBasket == 4 )
				{
					gazeboBArea.SetActiveRecursively(true);
					boldCoconutRun = new BoldCoconutRun(1, coconuts, boulders, hallLocsB, boulderHallLocsB);
				}
				boldCoconutRun.flash = flash;
				s_boldCoconutRun = boldCoconutRun;
			}
		}
		// Descends the stairs one action per frame. At the bottom, the stage counter goes to 1.
		// Otherwise, a finished step starts the next StepDown, and an unfinished one advances with
		// DoFrame.
		if( scratchCanUnlockIdx == 0
		&&  finishedMiniBossA )
		{
			if( templeStairs.AtBottom() )
			{
				scratchCanUnlockIdx++;
			}
			else if( templeStairs.FinishedStep() )
			{
				templeStairs.StepDown();
			}
			else
			{
				templeStairs.DoFrame();
			}
		}
		
		// second comprehension set
		if( trigger_BattleB.IsBBoxInTrigger(characterController.bounds)
		&&  !finishedComprehensionB 
		&&  comprehension == null )
		{
			// Comprehension set B: same wiring as A, with battleIdx 1 and the B spikes, mouth,
			// barrier, card locator and snake locators.
			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 1;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesB;
			comprehension.spikesStart = spikesStartB;
			comprehension.spikesEnd = spikesEndB;
			comprehension.spikesBarrier = arenaBarrierB;
			comprehension.mouth = mouthB;
			comprehension.mouthStart = mouthStartB;
			comprehension.mouthEnd = mouthEndB;
			comprehension.cardLocator = bFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			for(int n = 0; n < 12; n++)
			{
				comprehension.cardTextures[n] = cardTextures[n];
			}
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			comprehension.snakeLocators = new GameObject[snakeLocatorsB.Length];
			for(int n = 0; n < snakeLocatorsB.Length; n++)
			{
				comprehension.snakeLocators[n] = snakeLocatorsB[n];
			}
			comprehension.numberBillboard = numberBillboard;
			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;
			
			s_boldCoconutRun.TurnOff();
		}
		// Ticks set B only while the stage counter is 1.
		if( comprehension != null
		&&  scratchCanUnlockIdx == 1 )
		{
			if( comprehension.DoFrame() == 1 )
			{
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionB = true;
			}
		}
		
		// mini boss B
		diff = GB.scratchWrapper.transform.position - shieldB.transform.position; 
		// Distance to shield B decides when mini boss B starts.
		dist = diff.magnitude;

		if( dist < 8
		&&  finishedComprehensionB 
		&& !finishedMiniBossB 
		&&  miniBoss == null )
		{
			// Same stair build as A, using the "_teB_c_" step names and the same slot 4 to 6
			// rotation.
			templeStairs = new TempleStairs();
			GameObject[] steps = new GameObject[11];
			for(int n = 0; n < 11; n++)
			{
				string name = "step"+n+"_teB_c_";
				steps[n] = GameObject.Find(name);
			}
			GameObject tmp = steps[4];
			steps[4] = steps[5];
			steps[5] = steps[6];
			steps[6] = tmp;
			templeStairs.steps = steps;
			templeStairs.InitAfterSettingPublicVariables();
			
			miniBoss = new MiniBossD();
			miniBoss.templeStairs = templeStairs;
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 1;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldB;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			miniBoss.InitAfterSettingPublicVariables();
		}
		if( miniBoss != null
		&&  scratchCanUnlockIdx == 1 )
		{
			// Completion picks the hazard for run index 2 with the C hall locators and activates
			// gazebo C, using the same basket-number rules as after mini boss A.
			if( miniBoss.DoFrame() == 1 )
			{
				miniBoss = null;
				finishedMiniBossB = true;
				
				boulderRun = null;
				if( LevelControl_script.currentBasket == 2 )
				{
					gazeboCArea.SetActiveRecursively(true);
					boulderRun = new BoulderRun(2, boulders);
				}
				s_boulderRun = boulderRun;
				
				coconutRun = null;
				if( LevelControl_script.currentBasket == 3 )
				{
					gazeboCArea.SetActiveRecursively(true);
					coconutRun = new CoconutRun(2, coconuts, hallLocsC);
				}
				s_coconutRun = coconutRun;

				boldCoconutRun = null;
				if( LevelControl_script.currentBasket == 4 )
				{
					gazeboCArea.SetActiveRecursively(true);
					boldCoconutRun = new BoldCoconutRun(2, coconuts, boulders, hallLocsC, boulderHallLocsC);
				}
				boldCoconutRun.flash = flash;
				s_boldCoconutRun = boldCoconutRun;
			}
		}
		// Stair descent for temple B; reaching the bottom moves the counter to 2.
		if( scratchCanUnlockIdx == 1
		&&  finishedMiniBossB )
		{
			if( templeStairs.AtBottom() )
			{
				scratchCanUnlockIdx++;
			}
			else if( templeStairs.FinishedStep() )
			{
				templeStairs.StepDown();
			}
			else
			{
				templeStairs.DoFrame();
			}
		}
		
		// third comprehension set
		if( trigger_BattleC.IsBBoxInTrigger(characterController.bounds)
		&&  !finishedComprehensionC 
		&&  comprehension == null )
		{
			// Before set C is built, its card locator turns 180° about local up and then 180°
			// about local right, which is net 180° about its local forward axis. This block runs
			// only when a fresh set C is created.
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180f, Vector3.up);
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180f, Vector3.right);

			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 2;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesC;
			comprehension.spikesStart = spikesStartC;
			comprehension.spikesEnd = spikesEndC;
			comprehension.spikesBarrier = arenaBarrierC;
			comprehension.mouth = mouthC;
			comprehension.mouthStart = mouthStartC;
			comprehension.mouthEnd = mouthEndC;
			comprehension.cardLocator = cFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			for(int n = 0; n < 12; n++)
			{
				comprehension.cardTextures[n] = cardTextures[n];
			}
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			comprehension.snakeLocators = new GameObject[snakeLocatorsC.Length];
			for(int n = 0; n < snakeLocatorsC.Length; n++)
			{
				comprehension.snakeLocators[n] = snakeLocatorsC[n];
			}
			comprehension.numberBillboard = numberBillboard;
			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;
			
			s_boldCoconutRun.TurnOff();
		}
		// Ticks set C only while the stage counter is 2.
		if( comprehension != null
		&&  scratchCanUnlockIdx == 2 )
		{
			if( comprehension.DoFrame() == 1 )
			{
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionC = true;
			}
		}
		
		// mini boss C
		diff = GB.scratchWrapper.transform.position - shieldC.transform.position; 
		// Distance to shield C decides when mini boss C starts.
		dist = diff.magnitude;

		if( dist < 8
		&&  finishedComprehensionC 
		&& !finishedMiniBossC 
		&&  miniBoss == null )
		{
			templeStairs = new TempleStairs();
			GameObject[] steps = new GameObject[11];
			for(int n = 0; n < 11; n++)
			{
				// Temple C steps use the "_C_c_" naming pattern, unlike the other two temples.
				string name = "step"+n+"_C_c_";
				steps[n] = GameObject.Find(name);
			}
			GameObject tmp = steps[4];
			steps[4] = steps[5];
			steps[5] = steps[6];
			steps[6] = tmp;
			templeStairs.steps = steps;
			templeStairs.InitAfterSettingPublicVariables();
			
			miniBoss = new MiniBossD();
			miniBoss.templeStairs = templeStairs;
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 2;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldC;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			miniBoss.InitAfterSettingPublicVariables();
		}
		if( miniBoss != null
		&&  scratchCanUnlockIdx == 2 )
		{
			// Finishing mini boss C starts no hazard run; the stairs below take over.
			if( miniBoss.DoFrame() == 1 )
			{
				miniBoss = null;
				finishedMiniBossC = true;
			}
		}
		// Reaching the bottom of temple C sets the counter to 3, which unlocks the basket boss
		// trigger.
		if( scratchCanUnlockIdx == 2
		&&  finishedMiniBossC )
		{
			if( templeStairs.AtBottom() )
			{
				scratchCanUnlockIdx++;
			}
			else if( templeStairs.FinishedStep() )
			{
				templeStairs.StepDown();
			}
			else
			{
				templeStairs.DoFrame();
			}
		}
		
		// basket boss
		if( !basketBossStarted
		&&  scratchCanUnlockIdx == 3
		&&  trigger_BattleD.IsBBoxInTrigger(characterController.bounds) )
		{
			// Starts the basket boss once the counter is 3 and the player is inside trigger D.
			// Before the first tick, the pickup counters and the think-notification flag are
			// reset.
			basketBossStarted = true;
			basketBossStartTime = Time.time;
		
			basketBoss = new BasketBoss();
			s_basketBoss = basketBoss;
			
			basketBoss.basketBossDoor = basketBossDoor;
			basketBoss.basketBossDoorStart = basketBossDoorStart;
			basketBoss.basketBossDoorEnd = basketBossDoorEnd;
			basketBoss.rocky = rocky;
			basketBoss.barrierCollider = (MeshCollider)basketBarrier.GetComponent(typeof(MeshCollider));
			basketBoss.AddRockyPieces(rockyPieces);
			basketBoss.rockyLftFoot = rockyLftFoot;
			basketBoss.rockyRgtFoot = rockyRgtFoot;
			basketBoss.rockyLftFootMesh = rockyLftFootMesh;
			basketBoss.rockyRgtFootMesh = rockyRgtFootMesh;
			basketBoss.timeserCard = rockyTimeserCard;
			basketBoss.timeseeCard = rockyTimeseeCard;
			basketBoss.rockyDoorChunks = rockyDoorChunks;
			basketBoss.ball = attackBall;
			basketBoss.rockyAttack = rockyAttack;
			// The boss gets its own copy of the times symbol via Instantiate, not the template.
			basketBoss.timesSymbol = (GameObject)Instantiate(timesSymbol);
			basketBoss.ruinsLevel = 1; // hardcoded
			basketBoss.answerGreen = answerGreen;
			basketBoss.answerBlue = answerBlue;
			basketBoss.answerRed = answerRed;
			GameHUD_Pickups.numPickedUp = 0;
			GameHUD_Pickups.numThrown = 0;
			
			BattleControl_script.sentThinkNotification = false;
		}
		// Ticks the boss every frame once started. A result of 1 clears it and sets the counter to
		// 4, which arms the exit trigger.
		if( basketBossStarted )
		{
			if( basketBoss.DoFrame() == 1 )
			{
				basketBossStarted = false;
				basketBoss = null;
				s_basketBoss = null;
				scratchCanUnlockIdx = 4;
			}
		}
		
		// open the final door
		if( !openingFinalDoor )
		{
			// CloseToLocation compares squared distance, so 36 means within 6 units. This check
			// does not consult the stage counter; proximity alone starts the final door.
			if( CloseToLocation(basketDoorTrigger, 36.0f) )
			{
				openingFinalDoor = true;
				finalDoorStart = Time.time;
				basketBossDoor2.AddComponent(typeof(AudioSource));
				basketBossDoor2.audio.loop = true;
				basketBossDoor2.audio.playOnAwake = false;
				basketBossDoor2.audio.clip = SndR.R.doorOpening;
				basketBossDoor2.audio.Play();
			}
		}
		if( openingFinalDoor
		&& !finalDoorOpen )
		{
			// Same 2-second clamped slide as the entrance door. Once step reaches 1, the loop
			// sound stops and finalDoorOpen prevents any further updates.
			float step = (Time.time - finalDoorStart) / 2.0f;
			if(step<0) step = 0;
			if(step>1) step = 1;
			
			if(step==1)
			{
				basketBossDoor2.audio.Stop();
				finalDoorOpen = true;
				AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone, basketBossDoor2.transform.position);
			}
			
			basketBossDoor2.transform.position = Vector3.Lerp( 
				basketBossDoorStart2.transform.position, 
				basketBossDoorEnd2.transform.position, 
				step);
		}
		
		// handle collision with trigger, then exit
		if( trigger_Done.IsBBoxInTrigger(characterController.bounds)
		&&  scratchCanUnlockIdx == 4
		&& !trigger_DoneDisarmed )
		{
			// avoids null ptr exception in Update() when running out of time
			s_scratchDropShadowA = null;
			// Requires stage 4 and fires once. Setting GB.noUpdate makes later Update calls return
			// right after input handling. The checkpoint is raised, the music mode is cleared and
			// the checkpoint statistic is incremented.
			s_coconutRun = null;
			s_boulderRun = null;
			s_boldCoconutRun = null;
			
			trigger_DoneDisarmed = true;
			GB.noUpdate = true;
			TAWindowBase.RaiseCheckpoint();
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
			FileIO_script.IncrementCheckpointReached();
		}
		
		// just in this start up call
		firstFrame = false;
	}
	
	/// <summary>
	/// Decides which of the 19 area groups are visible this frame. Every flag starts false. The
	/// hall and gazebo matching the BoldCoconutRun's run index are forced on. Each area box
	/// containing a point 1 unit above the player then adds its neighbour set, and the flags
	/// accumulate, so overlapping boxes give the union. Each group is toggled only when its active
	/// state differs from its flag.
	/// </summary>
	protected void ActivateMeshes()
	{
		bool a = false; // arena
		bool b = false; // arenaB
		bool c = false; // arenaC
		bool d = false; // basket
		bool f = false; // entrance
		bool g = false; // gazeboA
		bool h = false; // gazeboB
		bool i = false; // gazeboC
		bool k = false; // hallA
		bool l = false; // hallB
		bool m = false; // hallC
		bool n = false; // hallD
		bool p = false; // stairsA
		bool r = false; // stairsB
		bool s = false; // stairsC
		bool t = false; // templeA
		bool u = false; // templeB
		bool v = false; // templeC
		bool w = false; // endRoom
		bool x = false; // special
		
		// special case: activate the basket with the level being played
		if( boldCoconutRun.runIdx == 0 )
		{
			// Run index 0 keeps hall A and gazebo A on, 1 keeps hall B and gazebo B on, and 2
			// keeps hall C and gazebo C on, wherever the player stands.
			k = true;
			g = true;
		}
		else if( boldCoconutRun.runIdx == 1 )
		{
			l = true;
			h = true;
		}
		else if( boldCoconutRun.runIdx == 2 )
		{
			m = true;
			i = true;
		}
		
		// The test point sits 1 unit above the wrapper's position; every bounds check below uses
		// this one point.
		Vector3 pos = GB.scratchWrapper.transform.position + Vector3.up;
		if( entranceAreaBounds.Contains(pos) )
		{
			f = true;
			k = true;
			g = true;
		}
		if( hallAAreaBounds.Contains(pos) )
		{
			f = true;
			k = true;
			g = true;
			a = true;
		}
		if( gazeboAAreaBounds.Contains(pos) )
		{
			k = true;
			g = true;
			a = true;
			t = true;
			p = true;
		}
		if( arenaAAreaBounds.Contains(pos) )
		{
			k = true;
			g = true;
			a = true;
			p = true;
			t = true;
			// x is set only inside arena A's box; its only use is to suppress hall B's set below.
			x = true;
		}
		if( stairsAAreaBounds.Contains(pos) )
		{
			f = true;
			k = true;
			g = true;
			a = true;
			p = true;
			t = true;
			h = true;
		}
		if( templeAAreaBounds.Contains(pos) )
		{
			a = true;
			p = true;
			t = true;
			l = true;
		}
		
		// When the point is also inside arena A, hall B's neighbour set is skipped, so the overlap
		// shows only what arena A and any other containing boxes enable.
		if( hallBAreaBounds.Contains(pos)
		&& !x)
		{
			p = true;
			t = true;
			l = true;
			h = true;
			b = true;
		}
		if( gazeboBAreaBounds.Contains(pos) )
		{
			p = true;
			l = true;
			h = true;
			b = true;
		}
		if( arenaBAreaBounds.Contains(pos) )
		{
			l = true;
			h = true;
			b = true;
			r = true;
			u = true;
		}
		if( stairsBAreaBounds.Contains(pos) )
		{
			h = true;
			b = true;
			r = true;
			u = true;
		}
		if( templeBAreaBounds.Contains(pos) )
		{
			b = true;
			r = true;
			u = true;
			m = true;
		}
		
		if( hallCAreaBounds.Contains(pos) )
		{
			u = true;
			m = true;
			i = true;
			c = true;
		}
		if( gazeboCAreaBounds.Contains(pos) )
		{
			u = true;
			m = true;
			i = true;
			c = true;
		}
		if( arenaCAreaBounds.Contains(pos) )
		{
			m = true;
			i = true;
			c = true;
			s = true;
			v = true;
		}
		if( stairsCAreaBounds.Contains(pos) )
		{
			m = true;
			i = true;
			c = true;
			s = true;
			v = true;
			n = true;
		}
		if( templeCAreaBounds.Contains(pos) )
		{
			m = true;
			i = true;
			c = true;
			s = true;
			v = true;
			n = true;
			d = true;
			w = true;
		}
		if( hallDAreaBounds.Contains(pos) )
		{
			v = true;
			n = true;
			d = true;
			w = true;
		}
		if( basketAreaBounds.Contains(pos) )
		{
			v = true;
			n = true;
			d = true;
			w = true;
		}
		if( endRoomAreaBounds.Contains(pos) )
		{
			v = true;
			n = true;
			d = true;
			w = true;
		}

		// arenaAArea
		if(a)
		{
			// This pattern repeats for every group: SetActiveRecursively is called only when the
			// current state disagrees with the flag, so unchanged areas cost nothing per frame.
			if(!arenaAArea.active) arenaAArea.SetActiveRecursively(true);
		}
		else
		{
			if(arenaAArea.active) arenaAArea.SetActiveRecursively(false);
		}
		
		// arenaBArea
		if(b)
		{
			if(!arenaBArea.active) arenaBArea.SetActiveRecursively(true);
		}
		else
		{
			if(arenaBArea.active) arenaBArea.SetActiveRecursively(false);
		}
		
		// arenaCArea
		if(c)
		{
			if(!arenaCArea.active) arenaCArea.SetActiveRecursively(true);
		}
		else
		{
			if(arenaCArea.active) arenaCArea.SetActiveRecursively(false);
		}
		
		// basketArea
		if(d)
		{
			if(!basketArea.active) basketArea.SetActiveRecursively(true);
		}
		else
		{
			if(basketArea.active) basketArea.SetActiveRecursively(false);
		}
		
		// entranceArea
		if(f)
		{
			if(!entranceArea.active) entranceArea.SetActiveRecursively(true);
		}
		else
		{
			if(entranceArea.active) entranceArea.SetActiveRecursively(false);
		}
		
		// gazeboAArea
		if(g)
		{
			if(!gazeboAArea.active) gazeboAArea.SetActiveRecursively(true);
		}
		else
		{
			if(gazeboAArea.active) gazeboAArea.SetActiveRecursively(false);
		}

		// gazeboBArea
		if(h)
		{
			if(!gazeboBArea.active) gazeboBArea.SetActiveRecursively(true);
		}
		else
		{
			if(gazeboBArea.active) gazeboBArea.SetActiveRecursively(false);
		}
		
		// gazeboCArea
		if(i)
		{
			if(!gazeboCArea.active) gazeboCArea.SetActiveRecursively(true);
		}
		else
		{
			if(gazeboCArea.active) gazeboCArea.SetActiveRecursively(false);
		}

		// hallAArea
		if(k)
		{
			if(!hallAArea.active) hallAArea.SetActiveRecursively(true);
		}
		else
		{
			if(hallAArea.active) hallAArea.SetActiveRecursively(false);
		}
		
		// hallBArea
		if(l)
		{
			if(!hallBArea.active) hallBArea.SetActiveRecursively(true);
		}
		else
		{
			if(hallBArea.active) hallBArea.SetActiveRecursively(false);
		}
		
		// hallCArea
		if(m)
		{
			if(!hallCArea.active) hallCArea.SetActiveRecursively(true);
		}
		else
		{
			if(hallCArea.active) hallCArea.SetActiveRecursively(false);
		}
		
		// hallDArea
		if(n)
		{
			if(!hallDArea.active) hallDArea.SetActiveRecursively(true);
		}
		else
		{
			if(hallDArea.active) hallDArea.SetActiveRecursively(false);
		}
		
		// stairsAArea
		if(p)
		{
			if(!stairsAArea.active) stairsAArea.SetActiveRecursively(true);
		}
		else
		{
			if(stairsAArea.active) stairsAArea.SetActiveRecursively(false);
		}
		
		// stairsBArea
		if(r)
		{
			if(!stairsBArea.active) stairsBArea.SetActiveRecursively(true);
		}
		else
		{
			if(stairsBArea.active) stairsBArea.SetActiveRecursively(false);
		}
		
		// stairsCArea
		if(s)
		{
			if(!stairsCArea.active) stairsCArea.SetActiveRecursively(true);
		}
		else
		{
			if(stairsCArea.active) stairsCArea.SetActiveRecursively(false);
		}
		
		// templeAArea
		if(t)
		{
			if(!templeAArea.active) templeAArea.SetActiveRecursively(true);
		}
		else
		{
			if(templeAArea.active) templeAArea.SetActiveRecursively(false);
		}
		
		// templeBArea
		if(u)
		{
			if(!templeBArea.active) templeBArea.SetActiveRecursively(true);
		}
		else
		{
			if(templeBArea.active) templeBArea.SetActiveRecursively(false);
		}
		
		// templeCArea
		if(v)
		{
			if(!templeCArea.active) templeCArea.SetActiveRecursively(true);
		}
		else
		{
			if(templeCArea.active) templeCArea.SetActiveRecursively(false);
		}
		
		// endRoomArea
		if(w)
		{
			if(!endRoomArea.active) endRoomArea.SetActiveRecursively(true);
		}
		else
		{
			if(endRoomArea.active) endRoomArea.SetActiveRecursively(false);
		}
	}
	
	// debug function to draw space
	protected void DrawBounds(Bounds b, Color c)
	{
		// Draws the 12 edges of a box as debug rays starting from b.min. Three rays leave the min
		// corner, and the other nine are placed so that every edge is drawn exactly once, each ray
		// spanning a full side length.
		Vector3 x = new Vector3(1,0,0);
		Vector3 dx = x * b.size.x;
		Vector3 y = new Vector3(0,1,0);
		Vector3 dy = y * b.size.y;
		Vector3 z = new Vector3(0,0,1);
		Vector3 dz = z * b.size.z;
		
		Vector3 llf = b.min;
		Vector3 ulf = llf + dy;
		Vector3 urf = ulf + dx;
		Vector3 lrf = llf + dx;
		Vector3 llb = llf + dz;
		Vector3 ulb = llb + dy;
		Vector3 lrb = llb + dx;
		
		Debug.DrawRay(llf, dy, c);
		Debug.DrawRay(llf, dx, c);
		Debug.DrawRay(llf, dz, c);
		
		Debug.DrawRay(ulf, dx, c);
		Debug.DrawRay(ulf, dz, c);
		
		Debug.DrawRay(urf, -dy, c);
		Debug.DrawRay(urf, dz, c);
		
		Debug.DrawRay(lrf, dz, c);
		
		Debug.DrawRay(llb, dy, c);
		Debug.DrawRay(llb, dx, c);
		
		Debug.DrawRay(ulb, dx, c);
		
		Debug.DrawRay(lrb, dy, c);
	}
	
	// generic distance checker
	protected bool CloseToLocation(Vector3 loc, float dist2)
	{
		// dist2 is a squared radius compared strictly, so 36 means closer than 6 units to the
		// player wrapper.
		if( (loc-GB.scratchWrapper.transform.position).sqrMagnitude < dist2 )
			return true;
		return false;
	}
	
	/// <summary>
	/// Returns the brightest lightmap sample around the player, floored at 0.333, after running it
	/// through SmoothShadows. For example, samples 0.2, 0.5 and 0.4 pass 0.5, and samples that are
	/// all 0.1 pass 0.333. With no samples, the previous scratchTint is returned and the smoother
	/// is not fed.
	/// </summary>
	protected float MedianFilter()
	{
		GenerateTintList();
		
		// check for starup or exception
		if( tints.Count == 0 )
			return scratchTint;
		
		// worst case scenario is fully dark
		float max = 0.333f;

		// take the brightest sample
		for(int n = 0; n < tints.Count; n++)
		{
			if( max < (float)tints[n] )
				max = (float)tints[n];
		}
		
		return SmoothShadows( max );
	}
	
	/// <summary>
	/// Lays out 13 horizontal sample points around the wrapper. They are the centre, the four
	/// points 0.6 units along ±forward and ±left, the four corners of that square, and four
	/// half-diagonals 0.3 units along each axis. left is the cross product with world up, so it is
	/// perpendicular to both forward and up. Only the first tintCount points are raycast.
	/// </summary>
	protected void GenerateTintList()
	{
		tints.Clear();
		int size = 0;
		
		Vector3 forward = GB.scratchWrapper.transform.TransformDirection(Vector3.forward);
		Vector3 left = Vector3.Cross(forward, Vector3.up);
		forward *= 0.6f;
		left *= 0.6f;
		Vector3 diag0 = forward + left;
		Vector3 diag1 = forward - left;
		diag0 /= 2.0f;
		diag1 /= 2.0f;
		
		Vector3[] points = new Vector3[13];
		points[0] = GB.scratchWrapper.transform.position; // center
		
		// 4 neighbors of the center
		points[1] = points[0] - left;
		points[2] = points[0] + left;
		points[3] = points[0] + forward;
		points[4] = points[0] - forward;
		
		// 4 corners
		points[5] = points[3] - left;
		points[6] = points[3] + left;
		points[7] = points[4] - left;
		points[8] = points[4] + left;
		
		// 4 mid-corners
		points[9] = points[0] + diag1;
		points[10] = points[0] + diag0;
		points[11] = points[0] - diag1;
		points[12] = points[0] - diag0;
		
		for(int n = 0; n < 13; n++)
			Debug.DrawRay(points[n], Vector3.down, Color.blue);
		
		for(int i = 0; i < tintCount; i++)
		{
			RaycastHit hitInfo;
			// Inverting the bit gives a mask of every layer except 11, the layer
			// RecursivelyAddColliders gives barriers.
			int layerMask = 1 << 11;
			layerMask = ~layerMask;
			// Casts from 1 unit above each point straight down for up to 100 units. A hit counts
			// only if its renderer's material has a _LightMap texture.
			if( Physics.Raycast(points[i]+Vector3.up, -Vector3.up, out hitInfo, 100.0f, layerMask) )
			{
				Renderer renderer = hitInfo.collider.renderer;
				if( renderer != null 
				&&  renderer.material != null
				&&  renderer.material.HasProperty("_LightMap") )
				{
					Texture2D lightMap = (Texture2D)renderer.material.GetTexture("_LightMap");
					// The second UV set is scaled to pixel coordinates and truncated; for example,
					// u = 0.25 on a 512-wide map gives x = 128. Only the alpha channel is stored
					// as the tint.
					Vector2 pixelUV = hitInfo.textureCoord2;
					int x = (int)(pixelUV.x * lightMap.width);
					int y = (int)(pixelUV.y * lightMap.height);
					Color color = lightMap.GetPixel(x, y);
					tints.Add( color.a );
					size++;
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the mean of the last 10 inputs without re-summing. It multiplies the mean by 10 to get
	/// the sum, swaps out the oldest slot's value for num and divides by 10. For example, a mean of
	/// 0.5 (sum 5.0) with 0.4 replaced by 0.9 gives a sum of 5.5 and a mean of 0.55.
	/// </summary>
	protected float SmoothShadows(float num)
	{
		currentSmoothAvg *= 10f;
		currentSmoothAvg -= smoothList[smoothIndex];
		smoothList[smoothIndex] = num;
		currentSmoothAvg += num;
		currentSmoothAvg *= 0.1f;
		
		// Advances the ring position, wrapping after slot 9 so the next call overwrites the oldest
		// sample.
		smoothIndex++;
		if( smoothIndex >= 10 )
			smoothIndex = 0;
		
		return currentSmoothAvg;
	}
	
	// respawn function
	protected GameObject[] respawnLocs;
	protected float timeOfTextCheckpointReached = 0;
	public static bool canTriggerCheckpoint;
}
