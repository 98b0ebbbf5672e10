using System;
using System.IO;
using UnityEngine;
using Xunit;

// The level controllers that set themselves up (Cell, XCell, Dungeon, final Lava), each run on the
// engine stand-in through its own set-up and first frames, in a scene holding the objects its code
// looks up by name. The player walks into a trigger by being put inside it, or, in the Cell, on held
// keys.
[Collection("engine")]
public class LevelTests
{
	// A game in play (a saved home game, loaded), GB set up, and an empty scene with a camera.
	static void StartGame()
	{
		PlayerLoop.Reset();
		Input.Reset();
		PlayerLoop.ThrowErrors = true;
		Application.dataPath = Path.Combine(Path.GetTempPath(), "levels-" + Guid.NewGuid().ToString("N"), "App", "Data");
		Directory.CreateDirectory(Application.dataPath);
		GB.online = false;
		GB.debugBuild = false;
		GB.updateFile = true;
		GB.isInitialized = true;
		GB.noUpdate = true;
		new GameObject("Main Camera").AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("TAWinPrototypes"));	// as GB keeps it
		new GameObject("ShellWindows").AddComponent<ShellWindows_script>();
		new GameObject("CommonSounds").AddComponent<SndC>();
		FileIO_script.SynchronousAwake();
		TAWindowBase.SynchronousAwake();
		ShellWindows_script.SynchronizedAwake();
		FileIO_script.SaveNewHomeGame(0, "Ann");
		FileIO_script.LoadHomeGame(0);
	}

	// An object at a path of names ("a/b/c"), made with its parents where they are missing.
	static GameObject Obj(string path, params Type[] components)
	{
		Transform parent = null;
		GameObject go = null;
		foreach (string name in path.Split('/'))
		{
			Transform t = parent != null ? parent.Find(name) : GameObject.Find(name)?.transform;
			go = t != null ? t.gameObject : new GameObject(name);
			if (t == null && parent != null) go.transform.parent = parent;
			parent = go.transform;
		}
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}

	// The player: the wrapper with its controller, and the model under it.
	static GameObject Player()
	{
		GameObject wrapper = Obj("ScratchWrapper", typeof(CharacterController));
		Obj("ScratchWrapper/Scratch");
		return wrapper;
	}

	// A box of the given size at a position, with a mesh for its renderer's bounds.
	static GameObject Box(string path, Vector3 position, Vector3 size)
	{
		GameObject go = Obj(path);
		go.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
		go.AddComponent<MeshRenderer>();
		go.transform.position = position;
		go.transform.localScale = size;
		return go;
	}

	// A trigger volume 4 units a side at a position, with its scripts.
	static GameObject Volume(string name, Vector3 position, params Type[] scripts)
	{
		GameObject go = Obj(name, scripts);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 4, 4);
		go.transform.position = position;
		return go;
	}

	static T Script<T>(string path) where T : Component
	{
		return (T)Obj(path, typeof(T)).GetComponent(typeof(T));
	}

	// The level controller's own object: its debug text and ambience source, then the script.
	static T Level<T>(string name) where T : MonoBehaviour
	{
		return (T)Obj(name, typeof(GUIText), typeof(AudioSource)).AddComponent(typeof(T));
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
	}

	// The checkpoint screen has loaded the next level, which flushes the game: the checkpoint as
	// the game file holds it.
	static int SavedCheckpoint()
	{
		FileIO_script.LoadHomeGame(0);
		return FileIO_script.GetWhichCheckpointReached();
	}

	[Fact]
	public void CellPlacesThePlayerWhoWalksIntoItsTriggerWhichSavesTheCheckpoint()
	{
		StartGame();
		GameObject player = Player();
		Obj("ScratchWrapper/Scratch", typeof(Animation));
		player.AddComponent<AudioSource>();
		player.AddComponent<WalkScratch_script>();
		Obj("ScratchStartLocation").transform.position = new Vector3(4, 1, -7);
		Box("SceneRoot/Floor1_c_", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		Obj("TorchMasterHighLOD");
		Obj("TorchMasterLowLOD");
		foreach (string name in new[] { "SceneRoot/Floor1_c_", "SceneRoot/RoomLower_c_", "SceneRoot/RoomLowerLo_c_",
			"Stairs_c_", "Dirt", "wallsOut_c_", "wallsOutLo_c_", "CellDoor", "Cell", "LOD", "InvisibleRamp0_c_", "InvisibleRamp1_c_" })
			Obj(name);
		for (int i = 0; i < 9; i++) Obj("stairs/Stairblocks/block" + i + "_rc_");
		for (int i = 0; i < 19; i++) Obj("Floorup/BlocksFloor/block" + i + "_c_");
		Obj("BlocksTopLight_Stairs", typeof(BlockTopShadow_script));
		Obj("BlocksTopLight_UpperFloor", typeof(BlockTopShadow_script));
		Volume("Trigger_Checkpoint", new Vector3(4, 1, 5), typeof(TriggerTest_Cell_script));
		Level<GB_Cell_script>("GB_Cell");

		RunFrames(3);
		Assert.Equal(new Vector3(4, 1, -7), player.transform.position);
		Assert.False(GB.noUpdate);
		Assert.NotNull(GameObject.Find("CellDoor").GetComponent(typeof(Door_script)));
		Assert.False(TAWindowBase.isActiveCheckpoint);

		Input.QueueEvent("hold w");		// runs ahead, on the floor the level made solid
		RunFrames(50);
		Assert.True(TAWindowBase.isActiveCheckpoint);
		Assert.Equal(1f, player.transform.position.y, 3);
		RunFrames(155);
		Assert.Equal("Dungeon1", Application.loadedLevelName);
		Assert.Equal(1, SavedCheckpoint());
	}

	// A dungeon: the player's start, the locked doors, the key, the battle card, the room triggers,
	// the ogre and the level, which holds the snails' bundle. The sound banks and the looping door
	// source come from GB's scene.
	static GameObject BuildDungeon(string start)
	{
		Player();
		Obj(start).transform.position = new Vector3(2, 0, 3);
		foreach (string name in new[] { "TorchMasterHighLOD", "TorchMasterLowLOD", "Dirt", "BDoor0_c_", "BDoor1_c_", "walldoor0_c_", "pad" })
			Obj(name);
		for (int i = 0; i < 6; i++) Obj("Mdoor" + i + "_c_");
		Obj("Ogre", typeof(OgreAI_Basket_Dungeon_script));
		Volume("Key", new Vector3(0, 0, 10), typeof(Key_Dungeon_script), typeof(KeyCollision_Dungeon_script));
		for (int i = 1; i <= 3; i++) Obj("BattleCardStartLocation" + i).transform.position = new Vector3(10 * i, 0, 0);
		foreach (string name in new[] { "Answer1", "Answer2", "Answer3", "Underline", "Times Symbol",
			"Timesee1 (top)", "Timesee2 (top)", "Timeser1 (bottom)", "Timeser2 (bottom)" })
			Obj("BattleCardRoot/" + name, typeof(MeshRenderer));
		Volume("Trigger_RoomA", new Vector3(0, 0, 20), typeof(TriggerTest_Dungeon_script));
		Volume("Trigger_RoomB", new Vector3(0, 0, 40), typeof(TriggerTest_Dungeon_script));
		Volume("Trigger_RoomC", new Vector3(0, 0, 50), typeof(TriggerTest_Dungeon_script));
		Volume("Trigger_RoomD", new Vector3(0, 0, 30), typeof(TriggerTest_Dungeon_script));
		Obj("DungeonSounds", typeof(SndD));
		GB.ASObject1 = Obj("ASObject_.5Rolloff", typeof(AudioSource));
		LevelControl_script.currentBasket = 1;
		GameObject card = GameObject.Find("BattleCardRoot"), template = BattleTests.SnailBundle();
		template.SetActiveRecursively(false);
		template.AddComponent<PickupBundle_script>();
		template.transform.Find("PickupWrapper").gameObject.AddComponent<SnailAI_Dungeon_script>();
		GameObject level = Obj("GB_Dungeon", typeof(GUIText), typeof(AudioSource));
		level.active = false;		// its template set before it wakes
		level.AddComponent<GB_Dungeon_script>().pickupBundleTemplate = template;
		level.active = true;
		return card;
	}

	[Fact]
	public void DungeonKeyUnlocksRoomAWhoseTriggerShowsTheBattleCard()
	{
		StartGame();
		GameObject card = BuildDungeon("ScratchStartLocation");
		RunFrames(3);
		Assert.Equal(new Vector3(2, 0, 3), GameObject.Find("ScratchWrapper").transform.position);
		Assert.Equal(-1, GB_Dungeon_script.scratchCanUnlockIdx);
		Assert.False(card.active);

		GameObject key = GameObject.Find("Key"), player = GameObject.Find("ScratchWrapper");
		player.transform.position = new Vector3(0, 0, 10);
		RunFrames(1);
		Assert.Equal(0, GB_Dungeon_script.scratchCanUnlockIdx);
		Assert.False(key.active);

		player.transform.position = new Vector3(0, 0, 20);
		RunFrames(1);
		Assert.True(BattleControl_script.IsActiveBattleCard());
		Assert.True(card.active);
		Assert.Equal(new Vector3(10, 0, 0), card.transform.position);
		Assert.Equal(-1, GB_Dungeon_script.scratchCanUnlockIdx);
	}

	[Fact]
	public void DungeonRepeatAtTheOgresRoomOpensItsDoorAndStartsTheBasketBoss()
	{
		StartGame();
		FileIO_script.SetRepeat(true);
		for (int i = 1; i <= 12; i++) FileIO_script.SetRepeatTimesee(i, true);
		FileIO_script.ComputeRepeatMarkers();	// all twelve to repeat: the first basket
		FileIO_script.currentGame.repeatMiniBossMarker = 4;	// the key of room 3 is out
		BuildDungeon("ScratchStartLocation4");
		RunFrames(3);
		Assert.Equal(new Vector3(2, 0, 3), GameObject.Find("ScratchWrapper").transform.position);
		Assert.Equal(3, Key_Dungeon_script.battleLocationIdx);
		Assert.NotNull(GameObject.Find("BDoor0_c_"));

		GameObject.Find("ScratchWrapper").transform.position = new Vector3(0, 0, 30);
		RunFrames(1);
		Assert.Null(GameObject.Find("BDoor0_c_"));
		Assert.Null(GameObject.Find("BDoor1_c_"));
		Assert.NotNull(GameObject.Find("Mdoor0_c_"));
		Assert.Equal(2, BattleControl_script.mode);
	}

	// The battle's fact in view: the timesee the card shows. Its control object went with the last
	// test's scene, as with a level load.
	class BattleInView : BattleControl_script
	{
		public static int Timesee { get { return timesee; } }
		public static void SceneUnloaded() { instance = null; }
	}

	// Each snail put out for the fact is caught: the player is put on it.
	static void CatchSnails(GameObject player)
	{
		RunFrames(2);
		GameObject snail;
		for (int i = 0; i < 100 && (snail = GameObject.Find("PickupWrapper")) != null; i++)
		{
			player.transform.position = snail.transform.position;
			RunFrames(1);
		}
		Assert.True(GameHUD_Pickups.AllPickupUp());
	}

	// Key 0 taken, rooms A to C and then the ogre's three facts won on the battle card, the snails
	// of each fact caught first; room B's first answer is wrong.
	[Fact]
	public void DungeonBattlesWonRoomByRoomThenTheOgreReachTheCheckpoint()
	{
		StartGame();
		BattleInView.SceneUnloaded();
		BuildDungeon("ScratchStartLocation");
		RunFrames(3);
		GameObject player = GameObject.Find("ScratchWrapper"), key = GameObject.Find("Key");
		int timeser = LevelControl_script.GetTimeser();
		Vector3[] rooms = { new Vector3(0, 0, 20), new Vector3(0, 0, 40), new Vector3(0, 0, 50), new Vector3(0, 0, 30) };

		for (int room = 0; room < 4; room++)
		{
			Assert.True(key.active);
			Assert.Equal(room, Key_Dungeon_script.battleLocationIdx);
			player.transform.position = new Vector3(0, 0, 10);	// the key
			RunFrames(1);
			player.transform.position = rooms[room];
			RunFrames(1);
			for (int fact = 0; fact < (room == 3 ? 3 : 1); fact++)
			{
				CatchSnails(player);
				if (room == 1)
				{
					WalkScratch_script.sadThinking = false;
					BattleTests.Type(timeser * BattleInView.Timesee + 1);
					RunFrames(210);		// red, then the right answer in green, then asked again
					Assert.True(WalkScratch_script.sadThinking);
					Assert.False(key.active);
				}
				BattleTests.Type(timeser * BattleInView.Timesee);
				RunFrames(60);
			}
		}
		Assert.True(TAWindowBase.isActiveCheckpoint);
	}

	[Fact]
	public void XCellKeyStartsTheShrinkThatEndsAtTheSavedCheckpoint()
	{
		StartGame();
		GameObject player = Player();
		Obj("ScratchStartLocation").transform.position = new Vector3(-3, 2, 8);
		foreach (string name in new[] { "Bonfire", "HiRez_Xcell" }) Obj(name);
		GameObject lowDetail = Obj("LoRez_Xcell");
		Volume("Key", new Vector3(0, 2, 20), typeof(Key_Dungeon_script), typeof(KeyCollision_Dungeon_script));
		GB_Dungeon_script.scratchCanUnlockIdx = -1;	// no key touched yet; XCell itself never clears it
		Script<FollowScratch_script>("Main Camera").enabled = false;	// the follow camera, woken only
		GB_XCell_script level = Level<GB_XCell_script>("GB_XCell");
		level.shrinkLocation = Obj("ShrinkLocation");
		RunFrames(3);
		Assert.Equal(new Vector3(-3, 2, 8), player.transform.position);
		Assert.False(GB.noUpdate);
		Assert.False(lowDetail.active);
		Assert.False(TAWindowBase.isActiveCheckpoint);

		player.transform.position = new Vector3(0, 2, 20);
		RunFrames(50);
		Assert.InRange(player.transform.position.z, 1f, 19f);	// halfway to the shrink location
		Assert.False(TAWindowBase.isActiveCheckpoint);
		RunFrames(60);
		Assert.Equal(-1, WalkScratch_script.restrictMovementIdx);	// freed at the end of the shrink
		Assert.True(TAWindowBase.isActiveCheckpoint);
		RunFrames(155);
		Assert.Equal(1, SavedCheckpoint());
	}

	// The final lava level: the player's starts, the exit portal and its triggers, the sliding
	// platforms, the boss elevator pad, the countdown and the dragon.
	static void BuildLava()
	{
		Player();
		Obj("ScratchStart0").transform.position = new Vector3(0, 0, 0);
		Obj("ScratchStartLocationTop").transform.position = new Vector3(0, 30, 0);
		foreach (string name in new[] { "platform0_c_", "aMiniBossB5start0", "aMiniBossB4end0", "platform1_c_",
			"bMiniBossB5start1", "bMiniBossB5end1", "up_c_", "BossForce_c_", "Portalnew", "Portal Camera" })
			Obj(name);
		Obj("R01_globalMover/R01_mover/R01_root", typeof(MeshRenderer));
		Obj("Countdown", typeof(GUITexture));
		Obj("Dragon", typeof(CharacterController), typeof(DragonAI_Final_Lava_script));
		Box("Trigger_Portal", new Vector3(20, 1, 0), new Vector3(4, 4, 4));
		Box("Portal_trigger", new Vector3(40, 1, 0), new Vector3(2, 2, 2));

		// The exit portal, its inspector fields set before it wakes.
		GameObject top = Obj("Portal_Final/Top"), barrier = Obj("Portal_Final/Barrier"), smoke = Obj("Portal_Final/Smoke", typeof(ParticleEmitter));
		Transform start = Obj("Portal_Final/Start").transform, end = Obj("Portal_Final/End").transform;
		GameObject[] locks = { Obj("Portal_Final/Lock0"), Obj("Portal_Final/Lock1"), Obj("Portal_Final/Lock2"), Obj("Portal_Final/Lock3") };
		GameObject[] lights = { Obj("Portal_Final/Light0"), Obj("Portal_Final/Light1") };
		end.position = new Vector3(40, 3, 0);
		GameObject portal = GameObject.Find("Portal_Final");
		portal.active = false;
		PortalControl_script control = portal.AddComponent<PortalControl_script>();
		control.portalTop = top;
		control.locks = locks;
		control.lights = lights;
		control.barrier = barrier;
		control.start = start;
		control.end = end;
		control.smoke = smoke;
		portal.active = true;
		Level<GB_Final_Lava_script>("GB_Final_Lava");
	}

	static void RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) PlayerLoop.RunFrame();
		Assert.True(done());
	}

	[Fact]
	public void LavaExitPortalOpensAtItsTriggerAndClosesOverThePlayerToTheCheckpoint()
	{
		StartGame();
		BuildLava();
		RunFrames(3);
		GameObject player = GameObject.Find("ScratchWrapper");
		Assert.Equal(new Vector3(0, -20, 0), GameObject.Find("up_c_").transform.localPosition);
		Assert.Null(GameObject.Find("Countdown"));	// hidden until the boss fight
		GameObject top = GameObject.Find("Portal_Final/Top");
		Assert.Equal(Vector3.zero, top.transform.position);

		player.transform.position = new Vector3(20, 0, 0);	// walks into the portal's opening trigger
		RunFrames(200);
		Assert.Equal(3f, top.transform.position.y, 0);	// risen to its end: open

		player.transform.position = new Vector3(40, 0, 0);	// into the portal
		RunUntil(() => TAWindowBase.isActiveCheckpoint, 1000);	// faded out, then closed over the player
		Assert.Equal(Vector3.zero, top.transform.position);
	}

	[Fact]
	public void LavaBossDoorTriggerRaisesThePadWithTheDragonThroughTheCountdown()
	{
		StartGame();
		BuildLava();
		Obj("LavaSounds", typeof(SndL));
		RunFrames(3);
		GameObject dragon = GameObject.Find("Dragon");

		Volume("Trigger_DoorBoss", new Vector3(0, 0, 30), typeof(TriggerTest_Lava_script));
		GameObject.Find("ScratchWrapper").transform.position = new Vector3(0, 0, 30);
		RunFrames(1);
		Assert.True(BattleControl_script.inFinalBattle);
		RunFrames(55);	// the first tick of the countdown, a second in
		Assert.NotNull(GameObject.Find("Countdown"));
		Assert.Equal(5, GB_Final_Lava_script.countdownIdx);
		RunUntil(() => GB_Final_Lava_script.finalMode == 4, 500);
		Assert.Null(GameObject.Find("Countdown"));
		Assert.Equal(0.7068689f, GameObject.Find("up_c_").transform.localPosition.y, 4);
		Assert.Equal(DragonAI_Final_Lava_script.DragonModeEnum.OM_IDLE, DragonAI_Final_Lava_script.dragonMode);
		Assert.True(dragon.transform.position.y > 17f);	// lifted with the pad (and moved 3 down on waking)
	}

	// The dragon's fact as the player is asked it.
	class DragonInView : DragonAI_Final_Lava_script
	{
		public static int Product { get { return ScoreControl_script.GetFinalBossBattleTimeser() * currTimesee; } }
	}

	[Fact]
	public void LavaDragonsFinalBattleWonIsRecordedAndSlidesTheExitPlatformIn()
	{
		StartGame();
		BuildLava();
		Obj("LavaSounds", typeof(SndL));
		GameObject exit = GameObject.Find("platform1_c_");
		GameObject.Find("bMiniBossB5end1").transform.position = new Vector3(0, 0, 50);
		RunFrames(3);
		int timeser = LevelControl_script.GetTimeser();
		Volume("Trigger_DoorBoss", new Vector3(0, 0, 30), typeof(TriggerTest_Lava_script));
		GameObject.Find("ScratchWrapper").transform.position = new Vector3(0, 0, 30);
		RunUntil(() => GB_Final_Lava_script.finalMode == 4, 600);
		for (int asked = 0; asked < 12; asked++)
		{
			RunFrames(1);		// the dragon asks its next fact
			foreach (char c in DragonInView.Product.ToString())
			{
				Input.QueueEvent(asked == 0 ? "key [" + c + "]" : "key " + c);	// the first on the keypad
				PlayerLoop.RunFrame();
			}
		}
		Assert.True(GB_Final_Lava_script.finalMode >= 5);
		Assert.True(FileIO_script.GetTimeserStats_Finished(timeser));

		RunUntil(() => GB_Final_Lava_script.closedPlatform1, 2000);	// the pad down, the results shown
		Assert.Equal(new Vector3(0, 0, 50), exit.transform.position);
		Assert.Null(GameObject.Find("BossForce_c_"));	// the force barrier is down
		Assert.Equal(8, GB_Final_Lava_script.finalMode);
	}
}
