/*
 * Sets up a dungeon scene and drives its per-frame events. Awake copies inspector clips and the
 * pickup template into statics, then the static SynchronousAwake puts the wrapper at a start
 * marker chosen by the repeat state, adds mesh colliders, wires named scene objects into
 * BattleControl_script and activates keys. Update then tallies frame rates, counts minutes, slides
 * the wall door, plays growl and ambience sounds, and turns trigger flags plus scratchCanUnlockIdx
 * into battle cards, the boss fight or a checkpoint. KeyCollision_Dungeon_script writes
 * scratchCanUnlockIdx, and each room check resets it to -1 so it fires only once.
 */
using UnityEngine;
using System;

public class GB_Dungeon_script : MonoBehaviour {

	public GameObject pickupBundleTemplate;
	public static  GameObject s_pickupBundleTemplate;

	public AudioClip growlClip;

	public AudioClip ambiance1Clip;
	public AudioClip ambiance2Clip;

	public AudioClip checkPointClip;

	public static AudioClip growlClip_s;

	public static AudioClip ambiance1Clip_s;
	public static AudioClip ambiance2Clip_s;

	public static AudioClip checkPointClip_s;


	/// <summary>
	/// Lowest smoothed frame rate seen after the first 10 seconds; it starts high so the first real
	/// sample replaces it.
	/// </summary>
	float minfps = 1000;

	static GameObject objSceneRoot;
	public static GameObject scratchWrapper;


	/// <summary>
	/// Index of the room whose trigger may open a battle next, and -1 for none. SynchronousAwake
	/// and the key pickup set it, Update consumes it, and the value 4 raises the checkpoint.
	/// </summary>
	public static int scratchCanUnlockIdx;

	public static int GB_Timeser;
	/// <summary>
	/// Time base for the minute counter. Update moves it forward 60 s per counted minute, and the
	/// wall door also waits until a second after it.
	/// </summary>
	public static float GB_Timeser_time;

	public static bool raiseDungeon4Elevator;
	public static GameObject wallDoor;

	public static GameObject dungeon4Pad;

	public static bool firstFall;

	public Shader shaderWallNonParallax;
	public Shader shaderWallParallax;

	public static GameObject roomLower;
	public static Material roomLowerMaterial;
	public static bool usingParallax;

	protected static Transform scratchForUnityTransform;

	public static bool tallyDungeonFallFPS;
	public static float totalDungeonFallFPSFrames;
	public static float startTimeDungeonFallFPS;

	public static Vector3 startElevatorPos;


	/// <summary>
	/// Starts far in the past so the first growl and the first ambience clip are not held back
	/// after load.
	/// </summary>
	protected float timeOfLastGrowl = -1000f;

	protected float timeOfLastAmbiance = -1000f;
	

	protected float timeOfTextCheckpointReached;
	public static bool canTriggerCheckpoint;

	public void Awake()
	{
		// Without prior initialization the named scene is loaded instead and setup is skipped, so
		// the statics below stay unset.
		if ( !GB.isInitialized )
		{
			Explorer_script.Load("palaceDungeon1");
			return;
		}

		// The statics let the static SynchronousAwake and other classes reach these inspector
		// values.
		ambiance1Clip_s = this.ambiance1Clip;
		ambiance2Clip_s = this.ambiance2Clip;

		checkPointClip_s = checkPointClip;

		growlClip_s = growlClip;

		s_pickupBundleTemplate = pickupBundleTemplate;

		SynchronousAwake();
	}
	
	public static void SynchronousAwake()
	{
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;

		scratchWrapper = GameObject.Find("ScratchWrapper");
		if ( scratchWrapper==null )
		{
			Debug.Log("scratchWrapper == null");
		}
		GB.scratchWrapper = scratchWrapper;
		scratchForUnityTransform = scratchWrapper.transform.FindChild("Scratch");
		if ( scratchForUnityTransform == null )
		{
			GB.SSDebug("scratchForUnityTransform == null");
		}
		if ( scratchForUnityTransform==null )
		{
			Debug.Log("scratchForUnityTransform == null");
		}
		
		// Worked cases: not a repeat gives "ScratchStartLocation" and index -1. A repeat with
		// marker 3 gives "ScratchStartLocation3" and index 2. Marker 0 keeps the plain name and
		// clamps the index to 0, so room A's card can still show.
		string locationName = "ScratchStartLocation";
		scratchCanUnlockIdx = -1;
		if ( FileIO_script.IsRepeat() )
		{
			int mb = FileIO_script.GetRepeatMiniBossMarker();
			if ( mb > 0 )
			{
				locationName +=  mb;
			}
			scratchCanUnlockIdx = mb-1;
			if ( scratchCanUnlockIdx < 0 ){
				scratchCanUnlockIdx = 0;		
			}
		} 
		GameObject scratchLoc = GameObject.Find(locationName);
		if ( scratchLoc==null )
		{
			Debug.Log("scratchLoc == null");
		}
		Vector3 v = scratchLoc.transform.position;
		// The marker's world pose is written as the wrapper's local pose, and the scale is reset
		// to 1.
		scratchWrapper.transform.localPosition = new Vector3(v.x,v.y,v.z);
		Quaternion q = scratchLoc.transform.rotation;
		scratchWrapper.transform.localRotation = new Quaternion(q.x,q.y,q.z,q.w);
		scratchWrapper.transform.localScale = new Vector3(1,1,1);

		WalkScratch_script.WalkSpeed = 6;
		WalkScratch_script.RunSpeed = 15;


		AttenuateScratch_script.SynchronousAwake();

		PlaceTorchLights_Dungeon_script.SynchronousAwake();
		GB.noUpdate = false;

		
		if ( GB.ND )
			GB.SSDebug("10");
		

		// Hints are forced off in debug builds. Otherwise they are switched on for basket 1 and
		// left as they are for other baskets.
		TAWindowBase.SetHints(1);
		if ( !GB.debugBuild ){
			if ( LevelControl_script.currentBasket==1 ){
				GB.ToggleHints (true);
			}
		} else {
			GB.ToggleHints ( false );
		}
		// Walks the whole SceneRoot hierarchy so objects whose names carry "_c_" or "_rc_" get a
		// MeshCollider before the door objects below are looked up.
		objSceneRoot = GameObject.Find ("SceneRoot");
		if ( objSceneRoot!=null )
			RecursivelyAddColliders ( objSceneRoot.transform);
		else
			Debug.Log ( "objSceneRoot == null" );
		
		GameObject dirtObj = GameObject.Find ("Dirt");
		dirtObj.layer = 11;
		
		if ( dirtObj==null )
			Debug.Log ( "dirt == null" );

		
		GameObject obj;
		
		obj = GameObject.Find ("BDoor0_c_");
		if ( obj==null )
			Debug.Log ( "BDoor0_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("BDoor1_c_");
		if ( obj==null )
			Debug.Log ( "BDoor1_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor0_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor0_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor1_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor1_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor2_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor2_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor3_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor3_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor4_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor4_c_ == null" );
		obj.layer=11;
		
		obj = GameObject.Find ("Mdoor5_c_");
		if ( obj==null )
			Debug.Log ( "Mdoor5_c_ == null" );
		obj.layer=11;
		
		GameObject cellDoor = GameObject.Find ("CellDoor_c_");
		if ( cellDoor != null )
			cellDoor.layer=11;
		if ( cellDoor == null )
			Debug.Log ( "cellDoor == null" );


		// Ambient light is a grey at the saved brightness. The shader option maps brightness b to
		// b/2+0.25, so 0 gives 0.25 and 1 gives 0.75.
		GameOptions options = FileIO_script.GetCurrentOptions();
		Color ambientColor = new Color(options.brightness,options.brightness,options.brightness,1);
		RenderSettings.ambientLight = ambientColor;
		
		Shader.SetGlobalFloat("_BrightnessOption", options.brightness/2+0.25f );
		Shader.SetGlobalFloat("_NewShadowFactor", 1f);
		Shader.SetGlobalFloat("_ScratchAlphaFac", 1f);




		Key_Dungeon_script.SynchronousAwake();


		// Both ids default to 0. On a repeat with a marker mb above 0 both become mb-1, so marker
		// 2 gives 1 and 1.
		int miniBossID = 0;
		int deactID = 0;
		if ( FileIO_script.IsRepeat() ){
			int mb = FileIO_script.GetRepeatMiniBossMarker();
			if ( mb > 0 ){
				miniBossID = mb - 1;
				deactID = mb - 1;
			}			
		} 
		
		Key_Dungeon_script.ActivateKey ( miniBossID, deactID );


		ScoreControl_script.Healed();


		// Scene objects are found by exact name. A missing one only logs, and its
		// BattleControl_script field stays null.
		BattleControl_script.battleCardStartLocation1 = GameObject.Find("BattleCardStartLocation1");
		BattleControl_script.battleCardStartLocation2 = GameObject.Find("BattleCardStartLocation2");
		BattleControl_script.battleCardStartLocation3 = GameObject.Find("BattleCardStartLocation3");
		BattleControl_script.battleCardRoot = GameObject.Find("BattleCardRoot");
		
		BattleControl_script.c_answer1 = GameObject.Find("Answer1");
		BattleControl_script.c_answer2 = GameObject.Find("Answer2");
		BattleControl_script.c_answer3 = GameObject.Find("Answer3");
		BattleControl_script.c_line = GameObject.Find("Underline");
		BattleControl_script.c_timesSymbol = GameObject.Find("Times Symbol");
		BattleControl_script.c_timesee1 = GameObject.Find("Timesee1 (top)");
		BattleControl_script.c_timesee2 = GameObject.Find("Timesee2 (top)");
		BattleControl_script.c_timeser1 = GameObject.Find("Timeser1 (bottom)");
		BattleControl_script.c_timeser2 = GameObject.Find("Timeser2 (bottom)");
		
		if ( BattleControl_script.battleCardStartLocation1 == null )
			Debug.Log("BattleControl_script.battleCardStartLocation1 == null");
		if ( BattleControl_script.battleCardStartLocation2 == null )
			Debug.Log("BattleControl_script.battleCardStartLocation2 == null");
		if ( BattleControl_script.battleCardStartLocation3 == null )
			Debug.Log("BattleControl_script.battleCardStartLocation3 == null");
		if ( BattleControl_script.battleCardRoot == null )
			Debug.Log("BattleControl_script.battleCardRoot == null");
		
		if ( BattleControl_script.c_answer1 == null )
			Debug.Log("BattleControl_script.c_answer1 == null");
		if ( BattleControl_script.c_answer2 == null )
			Debug.Log("BattleControl_script.c_answer2 == null");
		if ( BattleControl_script.c_answer3 == null )
			Debug.Log("BattleControl_script.c_answer3 == null");
		if ( BattleControl_script.c_line == null )
			Debug.Log("BattleControl_script.c_line == null");
		if ( BattleControl_script.c_timesSymbol == null )
			Debug.Log("BattleControl_script.c_timesSymbol == null");
		if ( BattleControl_script.c_timesee1 == null )
			Debug.Log("BattleControl_script.c_timesee1 == null");
		if ( BattleControl_script.c_timesee2 == null )
			Debug.Log("BattleControl_script.c_timesee2 == null");
		if ( BattleControl_script.c_timeser1 == null )
			Debug.Log("BattleControl_script.c_timeser1 == null");
		if ( BattleControl_script.c_timeser2 == null )
			Debug.Log("BattleControl_script.c_timeser2 == null");
		


		// The template is handed over before Awaken runs.
		BattleControl_script.pickupBundleTemplate = s_pickupBundleTemplate;
		BattleControl_script.Awaken();


		// -1 makes Update fetch the value from LevelControl_script on its first frame.
		GB_Timeser = -1;
		GB_Timeser_time = Time.time;

		wallDoor = GameObject.Find("walldoor0_c_");
		if ( wallDoor == null )
			Debug.Log("wallDoor == null");



		dungeon4Pad = GameObject.Find("pad");
		if ( dungeon4Pad == null )
			Debug.Log("dungeon4Pad == null");


		// Basket 4 starts with the pad at its raised local origin.
		if ( LevelControl_script.currentBasket == 4 )
		{
			if ( dungeon4Pad!=null )
				dungeon4Pad.transform.localPosition = new Vector3(0,0,0);
		}

		raiseDungeon4Elevator = false;
		firstFall = false;


		// The mirror stays on only in basket 1; later baskets turn it off at once.
		Mirror_script.EnableMirror();
		if ( LevelControl_script.currentBasket > 1 )
		{
			Mirror_script.DisableMirror();
		}


		tallyDungeonFallFPS = false;
		totalDungeonFallFPSFrames = 0;
		startTimeDungeonFallFPS = 0;
	}
	
	/// <summary>
	/// Adds a MeshCollider to node when its name contains "_c_" or "_rc_", then recurses into every
	/// child. The loop bounds keep each Substring inside the name: for "Door_c_" (length 7) i runs
	/// from 0 to 4, and i = 4 matches. Names shorter than the marker skip the loop. An existing
	/// MeshCollider is kept, so a second pass adds none.
	/// </summary>
	protected static void RecursivelyAddColliders(Transform node)
	{
		GameObject obj = node.gameObject;
		string name = obj.name;
		bool addCollider = false;
		int i;
		for ( i=0; i<name.Length-2; i++ )
		{
			if ( name.Substring(i,3).Equals("_c_") )
			{
				addCollider = true;
			}
		}

		for ( i=0; i<name.Length-3; i++ )
		{
			if ( name.Substring(i,4).Equals("_rc_") )
			{
				addCollider = true;
			}
		}

		if ( addCollider && obj.GetComponent(typeof(MeshCollider)) == null )
		{
			obj.AddComponent(typeof(MeshCollider));
		}

		foreach(Transform child in node)
		{
			RecursivelyAddColliders ( child );
		}
	}

	public void Update()
	{
		
		// Once this flag is set, for example by the checkpoint branch below, every later frame
		// stops here.
		if ( GB.noUpdate==true )
			return;

		// For frame stats, samples at or above 10000 fps are left out of the max and the sum, but
		// framesTotal still counts them.
		float fps = 1/Time.smoothDeltaTime;

		{
			if ( fps < GB.fpsMin )
				GB.fpsMin = fps;
			if ( fps > GB.fpsMax && fps < 10000 )
				GB.fpsMax = fps;
			if ( fps < 10000 )
				GB.fpsTotal += fps;
			GB.framesTotal += 1f;
		}
		if ( Time.time > 10 && fps < minfps )
			minfps = fps;

		if ( GB.debugBuild )
			guiText.text = fps.ToString("#,##0.0 : ")+minfps.ToString("#,##0.0");
		else
			guiText.text = "";

		// The value is fetched once, on the first frame after setup.
		if ( GB_Timeser == -1 )
			GB_Timeser = LevelControl_script.GetTimeser();
		
		// Adds one minute per 60 s. Because the base moves by exactly 60, a long stall is caught
		// up one minute per frame rather than skipped.
		if ( Time.time - GB_Timeser_time >= 60f )
		{
			FileIO_script.IncrementTimeserStats_Minutes ( GB_Timeser, 1 );
			GB_Timeser_time += 60f;
		}
		
		// wallDoor stays non-null until the door reaches its end stop. Then it is cleared and this
		// block no longer runs.
		if ( wallDoor != null )
		{
			GB.ASObject1.transform.position = Camera.main.transform.position;

			if ( FileIO_script.IsRepeat() )
				GB.ASObject1.audio.volume = 0;

			// In each basket the door slides 2 units per second after the one-second wait, looping
			// the grinding clip, until it passes a fixed coordinate: x above -14 in basket 2, x
			// above 64 in basket 3, z below 29 in basket 4. Passing it plays the end clip once. In
			// other baskets the door does not move.
			if ( LevelControl_script.currentBasket==2 )
			{
				Vector3 v = wallDoor.transform.position;
				if ( v.x > -14 )
				{
					GB.ASObject1.audio.Stop();
					GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1End;
					GB.ASObject1.audio.loop = false;
					GB.ASObject1.audio.Play();
					wallDoor = null;
				} else if ( Time.time - GB_Timeser_time > 1 ) {
					v.x = v.x + Time.deltaTime*2;
					wallDoor.transform.position = v;
					GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1;
					if ( !GB.ASObject1.audio.isPlaying)
					{
						GB.ASObject1.audio.loop = true;
						GB.ASObject1.audio.Play();
					}
				}
			} else if ( LevelControl_script.currentBasket==3 )
			{
				Vector3 v = wallDoor.transform.position;
				if ( v.x > 64 )
				{
					GB.ASObject1.audio.Stop();
					GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1End;
					GB.ASObject1.audio.loop = false;
					GB.ASObject1.audio.Play();
					wallDoor = null;
				} else {
					if ( Time.time - GB_Timeser_time > 1 )
					{
						v.x = v.x + Time.deltaTime*2;
						wallDoor.transform.position = v;
						GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1;
						if ( !GB.ASObject1.audio.isPlaying)
						{
							GB.ASObject1.audio.loop = true;
							GB.ASObject1.audio.Play();
						}
					}
				}
			} else if ( LevelControl_script.currentBasket==4 )
			{
				Vector3 v = wallDoor.transform.position;
				if ( v.z < 29 )
				{
					GB.ASObject1.audio.Stop();
					GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1End;
					GB.ASObject1.audio.loop = false;
					GB.ASObject1.audio.Play();
					wallDoor = null;
				} else {
					if ( Time.time - GB_Timeser_time > 1 )
					{
						v.z = v.z - Time.deltaTime*2;
						wallDoor.transform.position = v;
						GB.ASObject1.audio.clip = SndD.D.doorHeavyStone1;
						if ( !GB.ASObject1.audio.isPlaying)
						{
							GB.ASObject1.audio.loop = true;
							GB.ASObject1.audio.Play();
						}
					}
				}
			}
		}

		// Plays at most one growl per 10 seconds while the flag holds, at the wrapper's position.
		if ( TriggerTest_Dungeon_script.inTrigger_Growl && Time.time - timeOfLastGrowl > 10 )
		{
			Vector3 v = scratchWrapper.transform.position;
			AudioSource.PlayClipAtPoint(growlClip, v, 1f);
			timeOfLastGrowl = Time.time;
		}

		// Random.Range with ints excludes 30, so the stored time lies 0 to 29 s ahead and the next
		// clip starts 60 to 89 s after this one.
		if ( (Time.time - timeOfLastAmbiance) > 60 )
		{
			audio.clip = ( UnityEngine.Random.value < 0.5f ? ambiance1Clip : ambiance2Clip );
			audio.volume = 0.75f;
			audio.Play();
			timeOfLastAmbiance = Time.time + UnityEngine.Random.Range(0, 30) ;
		}
		
		// Each room fires only when the index matches it. Resetting to -1 first means that if a
		// card is already on screen, the event is dropped instead of repeated.
		if ( TriggerTest_Dungeon_script.inTrigger_RoomA && scratchCanUnlockIdx==0 )
		{
			scratchCanUnlockIdx = -1;
			if ( !BattleControl_script.IsActiveBattleCard() )
			{
				BattleControl_script.ShowInitialCard(0);
			}
		}
		
		if ( TriggerTest_Dungeon_script.inTrigger_RoomB && scratchCanUnlockIdx==1 )
		{
			scratchCanUnlockIdx = -1;
			if ( !BattleControl_script.IsActiveBattleCard() )
			{
				BattleControl_script.ShowInitialCard(1);
			}
		}
		
		if ( TriggerTest_Dungeon_script.inTrigger_RoomC && scratchCanUnlockIdx==2 )
		{
			scratchCanUnlockIdx = -1;
			if ( !BattleControl_script.IsActiveBattleCard() )
			{
				BattleControl_script.ShowInitialCard(2);
			}
		}
		
		// Room D starts the boss: it clears the pickup counts, opens door 3, wakes the ogre and
		// sets battle mode 2.
		if ( TriggerTest_Dungeon_script.inTrigger_RoomD && scratchCanUnlockIdx==3 )
		{
			scratchCanUnlockIdx = -1;
			BattleControl_script.DisableBattleCard();
			GameHUD_Pickups.numPickedUp = 0;
			GameHUD_Pickups.numThrown = 0;
			BattleControl_script.sentThinkNotification = false;
			Door_Dungeon_script.Open(3);
			OgreAI_Basket_Dungeon_script.Awaken(3);
			ScoreControl_script.StartBasketBossBattle();
			BattleControl_script.mode = 2;
			
		}

		// Index 4 stops all later Update work through noUpdate, so the checkpoint is raised and
		// counted only once.
		if ( scratchCanUnlockIdx==4 )
		{
			GB.noUpdate = true;
			TAWindowBase.RaiseCheckpoint();
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
			FileIO_script.IncrementCheckpointReached();
		}

		// Lowers the pad 32 units so the lift below can raise it back.
		if ( LevelControl_script.currentBasket==4 && TriggerTest_Dungeon_script.inTrigger_Checkpoint )
		{
			dungeon4Pad.transform.localPosition = new Vector3(0,-32.0f,0);
		}

		// The start sound plays now, the loop after 0.125 s and the end clip at 3.625 s, matching
		// the ride time computed below.
		if ( TriggerTest_Dungeon_script.inTrigger_Elevator && !raiseDungeon4Elevator )
		{
			raiseDungeon4Elevator = true;
			startElevatorPos = scratchWrapper.transform.localPosition;
			AudioUtils_script.PlayDelayedAtPoint ( SndD.D.level4LiftStart, Time.time, 1.0f,   Camera.main.transform.position );
			AudioUtils_script.PlayDelayedAtPoint ( SndD.D.level4LiftLoop,  Time.time+0.125f, 0.5f, Camera.main.transform.position );
			AudioUtils_script.PlayDelayedAtPoint ( SndD.D.level4LiftEnd,   Time.time+3.75f-0.125f, 1.0f, Camera.main.transform.position );
		}

		if ( raiseDungeon4Elevator )
		{
			Vector3 t = dungeon4Pad.transform.localPosition;
			Vector3 s = scratchWrapper.transform.localPosition;

			float fac;

			// 10*3.2 = 32 units over 3.65 s is about 8.77 units per second, so a pad at -32
			// reaches 0 in 3.65 s. The wrapper rises by the same step so it rides along with the
			// pad.
			fac = Time.deltaTime*10*3.2f/3.65f;//Based on elevator going from -32.0f to 0.


			t.y = t.y + fac;
			s.y = s.y + fac;

			// Overshoot is clamped on the pad only; the wrapper keeps its last full step.
			if ( t.y > 0 )
			{
				t.y = 0;
				raiseDungeon4Elevator = false;
			}

			dungeon4Pad.transform.localPosition = t;
			scratchWrapper.transform.localPosition = s;
		}

		// The first landing after the fall trigger disables the mirror and starts a one-second
		// frame count.
		if ( TriggerTest_Dungeon_script.inTrigger_FirstFall )
			firstFall = true;
		if ( firstFall && WalkScratch_script.controller.isGrounded )
		{
			firstFall = false;
			Mirror_script.DisableMirror();

			tallyDungeonFallFPS = true;
			startTimeDungeonFallFPS = Time.time;
		}

		// Frames counted in the first full second after landing are stored as the fall fps,
		// together with the screen size as a string such as "1280x720".
		if ( tallyDungeonFallFPS ){
			totalDungeonFallFPSFrames++;
			if ( Time.time - startTimeDungeonFallFPS >= 1 )
			{
				tallyDungeonFallFPS = false;
				GB.fpsDungeonFall = totalDungeonFallFPSFrames;
				int width = Screen.width;
				GB.resolutionAtDungeonFall = width.ToString()+"x"+Screen.height.ToString();
			}
		}

		// A very low frame rate turns the mirror off; this is checked every frame.
		if ( FPSControl_script.fps <= 5f )
		{
			Mirror_script.DisableMirror();
		}
	}

	/// <summary>
	/// Runs after the frame's Update calls and reapplies the 1/16 scale each frame. The Unity
	/// object check skips it when the transform was not found.
	/// </summary>
	public void LateUpdate()
	{
		if ( scratchForUnityTransform )
			scratchForUnityTransform.localScale = new Vector3(1f/16f,1f/16f,1f/16f);
	}
}
