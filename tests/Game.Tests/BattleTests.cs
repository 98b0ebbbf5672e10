using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The battles and pickups, driven once a frame through their own DoFrame as the level scripts
// drive them, on a game in play (a new home game: its timeser and timesees come from FileIO).
[Collection("Engine")]
public class BattleTests
{
	// Calls a DoFrame from Update each frame, as a level does; a battle's until it reports 1 (done).
	public class Driver : MonoBehaviour
	{
		public Func<int> step;
		public Action postRender;
		public bool untilDone;
		public int result;
		void Update() { if (!untilDone || result != 1) result = step(); }
		void LateUpdate() { if (postRender != null && (!untilDone || result != 1)) postRender(); }
	}

	// The final boss, with the fact it asks in view as the player sees it on its cards.
	class FinalBossInView : FinalBoss
	{
		public bool Asking { get { return state == 1 && subMode_Battle == 2; } }
		public int Product { get { return currTimeser * currTimesee; } }
		public int Timesee { get { return currTimesee; } }
	}

	// The basket boss, with the fact it asks in view.
	class BasketBossInView : BasketBoss
	{
		public bool Asking { get { return mode == 1 && subMode_Battle == 2; } }
		public int Product { get { return currTimeser * currTimesee; } }
	}

	static void StartGame()
	{
		PlayerLoop.Reset();
		Input.Reset();
		PlayerLoop.ThrowErrors = true;
		Application.dataPath = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"), "Data");
		Directory.CreateDirectory(Application.dataPath);
		Screen.SetResolution(1280, 800, false);
		GB.online = false;
		GB.gameVersion = GB.GameVersionEnum.FULL;
		new GameObject("Main Camera").AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("TAWinPrototypes"));
		ShellWindows_script assets = new GameObject("ShellWindows").AddComponent<ShellWindows_script>();
		assets.solidColorBlackAsset = new Texture2D(4, 4);
		new GameObject("CommonSounds").AddComponent<SndC>();
		new GameObject("RuinsSounds").AddComponent<SndR>();
		GB.scratchWrapper = new GameObject("ScratchWrapper");
		GB.scratchWrapper.AddComponent<CapsuleCollider>();
		GB.noUpdate = true;		// the level scripts below only lend their textures
		LevelControl_script.currentBasket = 1;
		GameHUD_Pickups.numPickedUp = GameHUD_Pickups.numThrown = 0;

		TAWindowBase.SynchronousAwake();
		FileIO_script.SynchronousAwake();
		ScoreControl_script.SynchronousAwake();
		ShellWindows_script.SynchronizedAwake();
		FileIO_script.SaveNewHomeGame(0, "Ann");
		FileIO_script.LoadHomeGame(0);
	}

	static Driver Drive(Func<int> step, bool untilDone)
	{
		Driver d = new GameObject("Driver").AddComponent<Driver>();
		d.step = step;
		d.untilDone = untilDone;
		return d;
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
	}

	internal static void Type(int number)
	{
		foreach (char c in number.ToString())
		{
			Input.QueueEvent("key " + c);
			PlayerLoop.RunFrame();
		}
	}

	static GameObject Part(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject CardTemplate()
	{
		GameObject card = new GameObject("HorizontalBattleCardRoot");
		foreach (string name in new[] { "Timesee1 (top)", "Timesee2 (top)", "Timeser1 (bottom)", "Timeser2 (bottom)",
			"Answer1", "Answer2", "Answer3", "Times Symbol", "Equals Symbol" })
			Part(card, name, typeof(MeshRenderer));
		return card;
	}

	static GameObject NumberBillboard()
	{
		GameObject billboard = new GameObject("NumberBillboard");
		foreach (string name in new[] { "Digit1", "Digit2", "Digit3" }) Part(billboard, name, typeof(MeshRenderer));
		return billboard;
	}

	static GameObject PickupTemplate(string name)
	{
		GameObject pickup = new GameObject(name);
		pickup.AddComponent<SphereCollider>();
		pickup.AddComponent<Rigidbody>();
		pickup.AddComponent<AudioSource>();
		pickup.AddComponent<AudioUtils_script>().numbers = new AudioClip[145];
		return pickup;
	}

	// The Ruins A mini boss: its shield in front of the way on, which right answers open.
	static MiniBoss MiniBossA(out GameObject shield, out GameObject barrier)
	{
		shield = new GameObject("ShieldA");
		GameObject end = new GameObject("ShieldEndA");
		end.transform.position = new Vector3(0, 6, 10);
		barrier = new GameObject("MinibossABarrier");
		MiniBoss boss = new MiniBoss();
		boss.battleIdx = 0;
		boss.shield = shield;
		boss.shieldStart = new GameObject("ShieldStartA");
		boss.shieldEnd = end;
		boss.horizontalBattleCardRoot = CardTemplate();
		boss.barrier = barrier;
		boss.shieldStart.transform.position = shield.transform.position = new Vector3(0, 0, 10);
		return boss;
	}

	[Fact]
	public void MiniBossBattleIsWonByThreeRightAnswers()
	{
		StartGame();
		GameObject shield, barrier;
		MiniBoss boss = MiniBossA(out shield, out barrier);
		Driver d = Drive(boss.DoFrame, true);
		int timeser = LevelControl_script.GetTimeser(), timesee = LevelControl_script.GetTimesee(0);

		RunFrames(3);
		boss.horizontalBattleCardRoot.active = false;		// the template; its copy is the card
		GameObject card = GameObject.Find("HorizontalBattleCardRoot");
		Vector2 cell = card.transform.Find("Timeser1 (bottom)").renderer.material.mainTextureOffset;
		Assert.Equal((timeser % 10 == 0 ? 9 : timeser % 10 - 1) / 12f, cell.x, 3);	// the fact is on the card
		for (int i = 0; i < 3; i++)
		{
			Type(timeser * timesee);
			RunFrames(120);		// green for a second, the shield opens a step, the next card
		}
		Assert.Equal(1, d.result);
		Assert.Equal(6f, shield.transform.position.y, 3);
		Assert.False(barrier.active);
	}

	[Fact]
	public void MiniBossBattleIsLostByRunningOutOfTime()
	{
		StartGame();
		GameObject shield, barrier;
		Driver d = Drive(MiniBossA(out shield, out barrier).DoFrame, true);
		int product = LevelControl_script.GetTimeser() * LevelControl_script.GetTimesee(0);
		float answerTime = FileIO_script.GetBaseAnswerTime() * product.ToString().Length;

		RunFrames((int)(answerTime / Time.frameStep) + 5);		// one fact timed out: a life gone
		Assert.Null(GameObject.Find("RestartDiedCover"));
		RunFrames(2 * (int)(answerTime / Time.frameStep) + 10);	// two more: the last life
		Assert.NotNull(GameObject.Find("RestartDiedCover"));
		Assert.Equal(0, d.result);
		Assert.Equal(0f, shield.transform.position.y, 3);
		Assert.True(barrier.active);
	}

	[Fact]
	public void BerryIsPickedUpThenThrownAtTheHatchedSnakeThroughTheReticle()
	{
		StartGame();
		GameObject template = PickupTemplate("BerryPrefab");
		Part(Part(template, "Berry", typeof(Animation), typeof(AudioSource)), "Root", typeof(MeshRenderer));
		GameObject[] shadowColliders = { new GameObject("c0"), new GameObject("c1"), new GameObject("c2") };
		foreach (GameObject c in shadowColliders) c.AddComponent<MeshCollider>();
		GameObject billboard = NumberBillboard();
		Berry berry = new Berry(template, new ArrayList(), 3, billboard, shadowColliders);
		Driver d = Drive(berry.DoFrame, false);

		berry.Launch(new Vector3(0, 1, 0), Vector3.forward);	// launched where the player stands
		RunFrames(1);
		Assert.Equal(1, GameHUD_Pickups.numPickedUp);
		billboard.active = false;
		GameObject floater = GameObject.Find("NumberBillboard");
		Assert.Equal(2f / 12f, floater.transform.Find("Digit1").renderer.material.mainTextureOffset.x, 3);	// "3" floats up
		RunFrames(10);

		// One snake (timeser 1) hatches on a floor locator 10 units ahead, where the camera aims.
		GameObject[] prefabs = new GameObject[3];
		for (int i = 0; i < 3; i++) { prefabs[i] = new GameObject("Snake" + i); prefabs[i].AddComponent<Animation>(); }
		GameObject[] locators = new GameObject[9];
		for (int i = 0; i < 9; i++) { locators[i] = new GameObject("SnakeLocator" + i); locators[i].transform.position = new Vector3(3 * i, 1, 10); }
		SnakeHatchery hatchery = new SnakeHatchery(prefabs, locators, 0);
		hatchery.snakeTex = new Material[3];
		hatchery.timeser = 1;
		hatchery.GenerateSnakes();
		foreach (GameObject prefab in prefabs) prefab.active = false;
		hatchery.Hatch();
		Assert.NotNull(GameObject.Find("Snake0"));
		FactTiles tiles = new FactTiles(1, new Texture2D(4, 4), Part(new GameObject("Card"), "Tile", typeof(MeshRenderer)), locators[8].transform, Vector3.right);
		Driver snakes = Drive(hatchery.DoFrame, true);
		RunFrames(5);
		Assert.True(hatchery.IsSnakeTargetable());
		Camera.main.transform.rotation = Quaternion.Euler(0, 40, 0);
		Assert.False(hatchery.IsSnakeTargetable());
		Camera.main.transform.rotation = Quaternion.identity;

		berry.Throw(hatchery, tiles);
		RunFrames(60);		// along the curve; the snake is hit and dies
		Assert.Equal(1, snakes.result);
		Assert.Equal(1, GameHUD_Pickups.numThrown);
		Assert.Null(GameObject.Find("Snake0"));
	}

	[Fact]
	public void SphereIsLaunchedAndPickedUp()
	{
		StartGame();
		GameObject boss = new GameObject("MetalEye");
		boss.AddComponent<SphereCollider>();
		GB.scratchWrapper.transform.position = new Vector3(0, 0.5f, 0);
		GameObject billboard = NumberBillboard();
		CollectableSphere sphere = new CollectableSphere(PickupTemplate("collect0"), 4, billboard, Vector3.up);
		Driver d = Drive(sphere.DoFrame, false);
		Assert.Equal(3, d.step());		// ready to launch

		sphere.LaunchSphere(boss.transform);		// it starts 2 up from the boss, at the player
		RunFrames(1);
		Assert.Equal(1, GameHUD_Pickups.numPickedUp);
		billboard.active = false;
		Assert.Equal(3f / 12f, GameObject.Find("NumberBillboard").transform.Find("Digit1").renderer.material.mainTextureOffset.x, 3);	// "4"
	}

	static GameObject Ball()
	{
		GameObject ball = new GameObject("AttackBall");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<BallControl_script>();
		return ball;
	}

	[Fact]
	public void BasketBossAnswerTypedRightThenWrongAndCorrected()
	{
		StartGame();
		new GameObject("GB_Ruins").AddComponent<GB_Ruins_script>();
		GameObject ball = Ball();
		DrawThoughtCloud_PS cloud = new DrawThoughtCloud_PS(ball);
		BasketBossAnswer answer = new BasketBossAnswer(6, 7, cloud, ball);
		answer.EnableInput();
		Driver d = Drive(answer.DoFrame, false);
		d.postRender = cloud.DoPostRenderFrame;

		Type(4);
		RunFrames(1);
		Assert.Equal(4, cloud.number);		// the typed digit shows in the thought cloud
		Type(2);
		Assert.Equal((int)BasketBossAnswer.RetCodes.CORRECT, d.result);

		answer = new BasketBossAnswer(6, 7, cloud, ball);
		answer.EnableInput();
		d.step = () =>		// as the basket boss answers the codes
		{
			int ret = answer.DoFrame();
			if (ret == (int)BasketBossAnswer.RetCodes.WRONG) answer.DisplayWrongAnswerRed(2f);
			if (ret == (int)BasketBossAnswer.RetCodes.CORRECT_SHOW) answer.DisplayCorrectAnswerGreen(2f, true);
			return ret;
		};
		Type(4);
		Type(1);
		Assert.Equal((int)BasketBossAnswer.RetCodes.WRONG, d.result);
		RunFrames(1);
		Assert.Equal(0, cloud.colorIdx);		// red
		RunFrames(103);
		Assert.Equal(42, cloud.number);		// the right answer, in green
		Assert.Equal(1, cloud.colorIdx);
		int shut = 0;
		for (int i = 0; i < 105 && shut == 0; i++) { PlayerLoop.RunFrame(); if (d.result != 0) shut = d.result; }
		Assert.Equal((int)BasketBossAnswer.RetCodes.INCORRECT_SHUT, shut);
	}

	// The player of the older levels, on a floor: its "throw" clip runs 0.6 s, as the scene's art has it.
	static void WalkingPlayer()
	{
		new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
		GB.scratchWrapper.transform.position = new Vector3(0, 1.5f, 0);
		GB.scratchWrapper.AddComponent<CharacterController>();
		GB.scratchWrapper.AddComponent<AudioSource>();
		Part(GB.scratchWrapper, "Scratch", typeof(Animation)).animation["throw"].length = 0.6f;
		GB.scratchWrapper.AddComponent<WalkScratch_script>();
	}

	// A Ruins C berry battle, 3 x 8, as the level sets it up: the berries come out of the tiles, are
	// caught and thrown at the snakes, one press of "f" a throw; with all three tiles hit the spikes
	// barrier drops and the card takes its answer.
	[Fact]
	public void BerryBattleTakesOneThrowAPressToTheBarrierDroppingAndTheCardsAnswer()
	{
		StartGame();
		WalkingPlayer();
		GameObject berry = PickupTemplate("BerryPrefab");
		Part(Part(berry, "Berry", typeof(Animation), typeof(AudioSource)), "Root", typeof(MeshRenderer));
		berry.active = false;
		Comprehension battle = new Comprehension();
		battle.timeser = 3;
		battle.timesee = 8;
		foreach (string name in new[] { "spikes", "spikesStart", "spikesEnd", "spikesBarrier", "mouth", "mouthStart", "mouthEnd", "cardLocator" })
			typeof(Comprehension).GetField(name).SetValue(battle, new GameObject(name));
		battle.cardLocator.transform.position = new Vector3(-12.6f, 0, 12);
		battle.cardGameObject = Part(new GameObject("Card"), "Tile", typeof(MeshRenderer));
		battle.battleCardRoot = CardTemplate();
		battle.battleCardRoot.active = battle.cardGameObject.active = false;
		battle.berry = berry;
		battle.snakeGameObjects = new GameObject[3];
		battle.snakeLocators = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			(battle.snakeGameObjects[i] = new GameObject("Snake")).AddComponent<Animation>();
			battle.snakeGameObjects[i].active = false;
			(battle.snakeLocators[i] = new GameObject("SnakeLocator")).transform.position = new Vector3(0, 1, 10);	// in the aim
		}
		battle.snakeTex = new Material[3];
		battle.numberBillboard = NumberBillboard();
		battle.numberBillboard.active = false;
		battle.ignoreColliderListForBerries = new ArrayList();
		battle.berryColliderObjs = new GameObject[3];
		for (int i = 0; i < 3; i++) (battle.berryColliderObjs[i] = new GameObject("c" + i)).AddComponent<MeshCollider>();
		Driver d = Drive(() => { TAInput.DoFrame(); return battle.DoFrame(); }, true);	// as the level's Update
		d.postRender = battle.DoPostRenderFrame;
		GB.noUpdate = false;

		GameObject caught;
		for (int i = 0; i < 1000 && GameHUD_Pickups.numPickedUp < 3; i++)
		{
			if ((caught = GameObject.Find("BerryPrefab")) != null) GB.scratchWrapper.transform.position = caught.transform.position;
			PlayerLoop.RunFrame();
		}
		GB.scratchWrapper.transform.position = new Vector3(0, 1.5f, 0);
		RunFrames(100);
		Assert.Equal(3, Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Tile" && o != battle.cardGameObject && ((GameObject)o).active).Length);	// the tiles, copies of the hidden card, all shown
		for (int thrown = 1; thrown <= 3; thrown++)
		{
			Assert.True(battle.spikesBarrier.active);
			Input.QueueEvent("key f");
			RunFrames(100);
			Assert.Equal(thrown, GameHUD_Pickups.numThrown);
		}
		Assert.False(battle.spikesBarrier.active);
		Type(24);
		RunFrames(200);		// green, then the card goes
		Assert.Equal(1, d.result);
	}

	// Ruins C's basket boss, set up as the level sets it, before the player who walks on a floor. A
	// wrong answer has the boss throw a rock that blasts the player; once revived, the battle goes on.
	[Fact]
	public void BasketBossBattleGoesOnAfterTheBlastOfAWrongAnswerToItsWin()
	{
		StartGame();
		new GameObject("GB_Ruins").AddComponent<GB_Ruins_script>().enabled = false;	// only its textures
		new GameObject("DungeonSounds").AddComponent<SndD>();
		Camera.main.gameObject.AddComponent<FollowScratch_script>().enabled = false;	// the shakes' camera, woken only
		WalkingPlayer();
		GameObject rocky = new GameObject("Rocky");
		rocky.AddComponent<Animation>();
		rocky.transform.position = new Vector3(0, 0.5f, 10);
		rocky.transform.rotation = Quaternion.Euler(0, 180, 0);
		new GameObject("BossLight").AddComponent<BossTopShadow_script>().bossWrapper = rocky;
		Part(rocky, "RuinsReference:Rt_hand").transform.position = new Vector3(1, 3, 10);
		Part(rocky, "RuinsReference:RIG_DO_NOT_TOUCH");
		Part(rocky, "RuinsReference:wholeBody_ctrl_0");
		BoxCollider body = Part(rocky, "RockMonsterFinal_BakedNEW").AddComponent<BoxCollider>();	// the ball hits it
		body.isTrigger = true;
		body.size = new Vector3(8, 10, 8);
		BasketBossInView boss = new BasketBossInView();
		boss.rocky = rocky;
		boss.rockyDoorChunks = Part(rocky, "DoorChunks", typeof(Animation));
		boss.rockyLftFoot = Part(rocky, "LftFoot");
		boss.rockyRgtFoot = Part(rocky, "RgtFoot");
		boss.timeserCard = Part(rocky, "TimeserCard");
		boss.timeseeCard = Part(rocky, "TimeseeCard");
		boss.timesSymbol = new GameObject("Times Symbol");
		boss.ball = Ball();
		boss.rockyAttack = new GameObject("RockyAttack");
		boss.basketBossDoor = new GameObject("BasketBossDoor");
		boss.basketBossDoorStart = new GameObject("DoorStart");
		boss.basketBossDoorEnd = new GameObject("DoorEnd");
		boss.basketBossDoorEnd.transform.position = new Vector3(0, 8, 14);
		boss.AddRockyPieces(Part(rocky, "RockyPieces"));
		Driver d = Drive(() => { TAInput.DoFrame(); return boss.DoFrame(); }, true);	// as the level's Update
		d.postRender = boss.DoPostRenderFrame;
		GB.noUpdate = false;

		for (int i = 0; i < 300 && !boss.Asking; i++) PlayerLoop.RunFrame();
		Type(boss.Product + 1);
		for (int i = 0; i < 300 && !WalkScratch_script.blasted; i++) PlayerLoop.RunFrame();
		Assert.True(WalkScratch_script.blasted);		// the rock has landed
		for (int i = 0; i < 300 && !boss.Asking; i++) PlayerLoop.RunFrame();
		Assert.True(boss.Asking);		// revived: the next fact
		Assert.False(WalkScratch_script.lyingDown || WalkScratch_script.blasted);
		for (int asked = 0; asked < 3; asked++)
		{
			for (int i = 0; i < 300 && !boss.Asking; i++) PlayerLoop.RunFrame();
			Type(boss.Product);
			for (int i = 0; i < 300 && boss.Asking; i++) PlayerLoop.RunFrame();
		}
		RunFrames(300);		// the boss falls apart, the door opens
		Assert.True(ScoreControl_script.won);
		Assert.Equal(1, d.result);
		Assert.Equal(new Vector3(0, 8, 14), boss.basketBossDoor.transform.position);
	}

	[Fact]
	public void FinalBossResultReachesScoreControl()
	{
		StartGame();
		LevelControl_script.currentBasket = 5;
		new GameObject("GB_Ruins").AddComponent<GB_RuinsE_script>();
		GameObject rocky = new GameObject("Rocky");
		rocky.AddComponent<Animation>();
		new GameObject("BossLight").AddComponent<BossTopShadow_script>().bossWrapper = rocky;
		new GameObject("FenceMiddle_c_");
		new GameObject("FenceMiddle_c_ 1");
		new GameObject("Times Symbol");
		GameObject[] rocks = { new GameObject("rock_Arm1"), new GameObject("rock_Head1") };
		RockyPiece[] pieces = new RockyPiece[2];
		for (int i = 0; i < 2; i++)
		{
			rocks[i].AddComponent<MeshRenderer>();
			rocks[i].transform.position = new Vector3(5 * i, 0, 20);
			pieces[i] = new RockyPiece(rocks[i], rocky.transform.position, Vector3.zero);
			pieces[i].targetCenter = new Vector3(0, 3 + i, 0);
		}
		rocks[1].AddComponent<Rigidbody>();
		FinalBossInView boss = new FinalBossInView();
		boss.rocky = rocky;
		boss.rockyRocks = new GameObject("RockyRocks");
		boss.rockyHead = rocks[1];
		boss.headLoc = new Vector3(0, 4, 0);
		boss.gatherPieces = pieces;
		boss.ball = Ball();
		boss.timeserCard = new GameObject("TimeserCard");
		boss.timeseeCard = new GameObject("TimeseeCard");
		Driver d = Drive(boss.DoFrame, true);
		d.postRender = boss.DoPostRenderFrame;

		RunFrames(250);		// the rocks fly together, the head drops on, the battle begins
		Assert.Equal(new Vector3(0, 3, 0), rocks[0].renderer.bounds.center);
		for (int asked = 0; asked < 12; asked++)
		{
			for (int i = 0; i < 200 && !boss.Asking; i++) PlayerLoop.RunFrame();
			Type(boss.Timesee == 7 ? boss.Product + 1 : boss.Product);		// 7 answered wrong
			for (int i = 0; i < 200 && boss.Asking; i++) PlayerLoop.RunFrame();
		}
		RunFrames(100);
		Assert.Equal(1, d.result);
		Assert.True(ScoreControl_script.won);
		Assert.False(ScoreControl_script.DidWeWinFinalBattle());
		for (int timesee = 1; timesee <= 12; timesee++)
			Assert.Equal(timesee == 7 ? 0 : 1, ScoreControl_script.gotRight[timesee - 1]);
	}

	// A Dungeon pickup bundle, as the prefab holds it: the snail in its wrapper, the ball, the card
	// and the number billboard (without its scripts).
	internal static GameObject SnailBundle()
	{
		GameObject bundle = new GameObject("PickupBundle");
		GameObject wrapper = Part(bundle, "PickupWrapper", typeof(CharacterController), typeof(AudioSource));
		Part(Part(wrapper, "Snail", typeof(Animation)), "SnailMesh");
		GameObject ballWrapper = Part(bundle, "BallWrapper");
		foreach (string name in new[] { "ball_56", "TopLight", "explosion" }) Part(ballWrapper, name);
		Part(bundle, "Card");
		NumberBillboard().transform.parent = bundle.transform;
		return bundle;
	}

	// A Dungeon pickup bundle: its snail is put out on the floor, walks towards the player 4 ahead
	// and is collected when it comes within 2.2; its number and card then show.
	[Fact]
	public void DungeonSnailWalksToThePlayerAndIsCollected()
	{
		StartGame();
		new GameObject("DungeonSounds").AddComponent<SndD>();
		new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);
		GB.scratchWrapper.transform.position = new Vector3(0, 1.5f, 4);
		GameObject bundle = SnailBundle();
		GameObject wrapper = bundle.transform.Find("PickupWrapper").gameObject;
		new GameObject("Answer3");		// the battle card's answer, where the card goes
		bundle.transform.position = new Vector3(0, 1.5f, 0);
		PickupBundle_script parent = bundle.AddComponent<PickupBundle_script>();
		parent.timesee = 3;
		wrapper.AddComponent<SnailAI_Dungeon_script>();
		Assert.False(wrapper.active);

		RunFrames(2);		// put out: the snail walks
		Assert.True(wrapper.active);
		Assert.True(wrapper.audio.isPlaying);
		RunFrames(35);
		Assert.False(wrapper.active);
		Assert.Equal(2, parent.mode);
		Assert.Equal(1, GameHUD_Pickups.numPickedUp);
		Assert.InRange(wrapper.transform.position.z, 1.8f, 2f);
		Assert.Equal(1.5f, wrapper.transform.position.y, 3);	// on the floor
		Assert.Equal(2f / 12f, bundle.transform.Find("NumberBillboard/Digit1").renderer.material.mainTextureOffset.x, 3);	// 1 x 3
		Assert.Equal(new Vector3(0, 1.2f, 0), bundle.transform.Find("Card").position);	// card 1 of the timeser's 2: 24 up
	}
}
