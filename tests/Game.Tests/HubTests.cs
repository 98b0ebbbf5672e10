using System;
using System.IO;
using UnityEngine;
using Xunit;

// The older game's hub: GB with its window manager, shell, score keeping and options, run on
// the engine stand-in in a scene made as GB's scene would hold it.
public class HubTests
{
	// GB's scene: the game brain (the shell lives under it, so it outlasts level loads), the
	// debug text, the window prototypes, the jukebox, the asset holders and a camera.
	static GameObject BuildScene()
	{
		PlayerLoop.Reset();
		Input.Reset();
		PlayerLoop.ThrowErrors = true;
		string root = Path.Combine(Path.GetTempPath(), "hub-" + Guid.NewGuid().ToString("N"));
		Application.dataPath = Path.Combine(root, "App", "Data");
		Directory.CreateDirectory(Application.dataPath);
		Screen.SetResolution(1280, 800, false);
		GameResolutions_script.initialDesktopResolution = Screen.currentResolution;
		GB.online = false;
		GB.debugBuild = false;
		GB.gameVersion = GB.GameVersionEnum.FULL;

		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("DebugText").AddComponent<GUIText>();
		new GameObject("Jukebox");
		GameObject protos = new GameObject("TAWinPrototypes");
		UnityEngine.Object.DontDestroyOnLoad(protos);

		GameObject brain = new GameObject("GameBrain");
		brain.AddComponent<AudioSource>();
		ShellWindows_script assets = Child(brain, "ShellWindows").AddComponent<ShellWindows_script>();
		assets.escapeAsset = new AudioClip();
		assets.buttonPress3Asset = new AudioClip();
		assets.solidColorBlackAsset = new Texture2D(4, 4);
		assets.resultsPanelAsset = new Texture2D(4, 4);
		Child(brain, "CommonSounds").AddComponent<SoundAssets_Common_script>();

		GameObject shell = Child(brain, "Shell");
		foreach (string name in new[] { "ShellBase", "ShellHardwareTest" }) Child(shell, name).AddComponent<GUITexture>();
		foreach (string name in new[] { "ShellTop", "ShellFrame", "ShellAndMouse", "Button_Restart", "Button_Home2", "Button_ReallyQuit" }) Child(shell, name);
		foreach (string name in new[] { "ShellHardwareTestText1", "ShellHardwareTestText2", "SelectedGameText" }) Child(shell, name).AddComponent<GUIText>();
		for (int i = 0; i < 5; i++) Child(shell, "SavedGamesFinalText" + i).AddComponent<GUIText>();
		return brain;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// The parts of GB.Awake that the screens and the score keeping rest on, without GB's frame cap.
	static void StartHub()
	{
		TAWindowBase.SynchronousAwake();
		ShellControl_script.SynchronousAwake();
		FileIO_script.SynchronousAwake();
		ScoreControl_script.SynchronousAwake();
		ShellWindows_script.SynchronizedAwake();
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
	}

	static void NewHomeGameInPlay(string name)
	{
		int slot = FileIO_script.FindNextOpenSlot();
		FileIO_script.SaveNewHomeGame(slot, name);
		FileIO_script.LoadHomeGame(slot);
	}

	[Fact]
	public void WindowManagerRaisesAndLowersTheRestartCover()
	{
		BuildScene();
		StartHub();
		NewHomeGameInPlay("Ann");
		ScoreControl_script.GotBlasted();
		ScoreControl_script.GotBlasted();	// one life left
		GB.playedWaaah = true;	// as a Ruins fall trigger sets it

		TAWindowBase.RaiseRestartDied(true, 0.5f);
		Assert.NotNull(GameObject.Find("RestartDiedCover"));
		Assert.Equal("TRY AGAIN!", GameObject.Find("Died Text").guiText.text);

		RunFrames(30);	// faded to black: the level of the game's progress is loaded again
		Assert.Equal("Cell", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("RestartDiedCover"));
		Assert.True(GB.noUpdate);
		Assert.False(GB.playedWaaah);	// the fall triggers are armed again
		Assert.False(ScoreControl_script.GotBlasted());	// healed: this blast is not the last life

		RunFrames(80);	// faded back in
		Assert.Null(GameObject.Find("RestartDiedCover"));
		Assert.False(GB.noUpdate);
	}

	[Fact]
	public void ResultsScreenListsTheFinalBattlesRightAndWrongFacts()
	{
		BuildScene();
		StartHub();
		NewHomeGameInPlay("Ann");
		ScoreControl_script.StartFinalBossBattle();
		for (int i = 0; i < 12; i++)
		{
			int timesee = ScoreControl_script.GetFinalBossBattleTimesee();
			if (timesee == 5 || timesee == 7) ScoreControl_script.GotFinalAnswerWrong(timesee);
			else ScoreControl_script.GotFinalAnswerRight(timesee);
		}
		Assert.True(ScoreControl_script.won);
		Assert.False(ScoreControl_script.DidWeWinFinalBattle());

		TAWindowBase.RaiseResultsFrame();
		RunFrames(500);	// fade in, ten right and two wrong listed, then the message
		Assert.Equal("1", GameObject.Find("NumberRight0").guiText.text);
		Assert.Equal("12", GameObject.Find("NumberRight9").guiText.text);
		Assert.Equal("5", GameObject.Find("NumberWrong0").guiText.text);
		Assert.Equal("7", GameObject.Find("NumberWrong1").guiText.text);
		Assert.Equal("Almost there!", GameObject.Find("Message").guiText.text);

		RunFrames(250);	// held, faded out, lowered; a lost battle leads to the repeat screen
		Assert.Null(GameObject.Find("ResultsFrame"));
		Assert.True(TAWindowBase.isActiveRepeatSplash);
	}

	[Fact]
	public void ShellListsTheHomeGamesAndStartsOne()
	{
		GameObject brain = BuildScene();
		FileIO_script.SynchronousAwake();
		FileIO_script.SaveNewHomeGame(0, "Ann");
		FileIO_script.SaveNewHomeGame(2, "Bob");
		GB.testHardware = false;
		brain.AddComponent<HardwareTest_script>();
		brain.AddComponent<FileIO_script>();
		brain.AddComponent<GB>();

		RunFrames(3);	// no hardware test: the intro splash is up
		Assert.True(TAWindowBase.isActiveIntroSplash);
		Input.QueueEvent("key space");
		RunFrames(1);	// a key ends the splash and brings up the shell
		Assert.False(TAWindowBase.isActiveIntroSplash);
		Assert.True(ShellControl_script.ShellTop.active);
		string[] listed = new string[5];
		for (int i = 0; i < 5; i++) listed[i] = ShellControl_script.SavedGamesFinalText[i].guiText.text;
		Assert.Equal(new[] { "Ann", "", "Bob", "", "" }, listed);

		ShellControl_script.BeginHomeGame("Bob");
		ShellControl_script.TerminateShell(true);
		RunFrames(2);
		Assert.Equal("Bob", FileIO_script.currentGame.gameName);
		Assert.Equal("Cell", Application.loadedLevelName);
		Assert.False(ShellControl_script.ShellTop.active);
		Assert.False(ShellControl_script.ShellBase.active);
	}

	[Fact]
	public void ScoreKeepingRecordsRightAndWrongFactsAndABossBattleWon()
	{
		BuildScene();
		StartHub();
		NewHomeGameInPlay("Ann");

		// The first mini boss of the first basket drills 2 x 4.
		ScoreControl_script.StartMiniBossBattle(0);
		int timeser = ScoreControl_script.GetMiniBossBattleTimeser();
		int timesee = ScoreControl_script.GetMiniBossBattleTimesee();
		Assert.Equal(2, timeser);
		Assert.Equal(4, timesee);
		ScoreControl_script.StartFact(timeser * timesee);
		ScoreControl_script.GotAnswerRight();
		ScoreControl_script.EndFact();

		ScoreControl_script.StartFact(timeser * timesee);
		RunFrames(150);
		Assert.False(ScoreControl_script.timeRanOut);
		RunFrames(50);	// past the 3.75 seconds of a one-digit answer
		Assert.True(ScoreControl_script.timeRanOut);
		ScoreControl_script.GotAnswerWrong();
		Assert.False(ScoreControl_script.GotBlasted());
		ScoreControl_script.EndFact();
		ScoreControl_script.EndMiniBossBattle();

		GameFileFactPair pair = FileIO_script.currentGame.factPairs[timeser - 1, timesee - 1];
		Assert.Equal(2, pair.attempts);
		Assert.Equal(1, pair.successes);
		Assert.Equal(1, pair.completed);

		// The basket boss is won once each of the basket's three facts is answered right.
		ScoreControl_script.StartBasketBossBattle();
		int answered = 0;
		while (!ScoreControl_script.won && answered < 10)
		{
			timesee = ScoreControl_script.GetBasketBattleTimesee();
			ScoreControl_script.StartFact(ScoreControl_script.GetBasketBattleTimeser() * timesee);
			ScoreControl_script.GotAnswerRight();
			ScoreControl_script.EndFact();
			answered++;
		}
		Assert.True(ScoreControl_script.won);
		Assert.Equal(3, answered);
		Assert.Equal(1, FileIO_script.currentGame.factPairs[1, 9].successes);	// 2 x 10
		Assert.Equal(1, FileIO_script.currentGame.factPairs[1, 1].successes);	// 2 x 2
	}

	[Fact]
	public void OptionsChooseAResolutionFromTheTable()
	{
		BuildScene();
		StartHub();
		FileIO_script.GetCurrentOptions().aspect = GameResolutions_script.IsMonitorWidescreen() ? 1 : 0;
		Assert.Equal(1, FileIO_script.GetCurrentOptions().aspect);	// 1280x800 is wide

		Screen.SetResolution(1000, 650, true);
		int resX, resY;
		OptionsSlider_script.GetListedResolutionClosestToActual(out resX, out resY);
		Assert.Equal(1024, resX);
		Assert.Equal(640, resY);

		OptionsSlider_script.ForceLowestResolution();
		Assert.Equal(800, Screen.width);
		Assert.Equal(500, Screen.height);
		Assert.Equal(800, FileIO_script.GetCurrentOptions().resX);

		OptionsSlider_script.ForceWindowMode(false);
		Assert.Equal(1, FileIO_script.GetCurrentOptions().window);
		Assert.False(Screen.fullScreen);
	}
}
