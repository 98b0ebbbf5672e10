using System;
using System.IO;
using UnityEngine;
using Xunit;

// The in-game screens, raised through TAWindowBase as the level scripts raise them, on a 1280x800
// screen (the 640x480 recycle and results screens sit at 320,160).
[Collection("Engine")]
public class ScreensTests
{
	static void StartGame()
	{
		PlayerLoop.Reset();
		Input.Reset();
		PlayerLoop.ThrowErrors = true;
		Application.dataPath = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"), "Data");
		Directory.CreateDirectory(Application.dataPath);
		Screen.SetResolution(1280, 800, false);
		GB.online = false;
		GB.debugBuild = false;
		GB.newRecycle = true;
		GB.gameVersion = GB.GameVersionEnum.FULL;
		GB.canPlay_Machine = GB.canPlay_Lava = true;
		GB.canPlay_Ruins = false;

		new GameObject("Main Camera").AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("TAWinPrototypes"));	// as GB keeps it
		ShellWindows_script assets = new GameObject("ShellWindows").AddComponent<ShellWindows_script>();
		assets.movieTexture_Dungeon = new MovieTexture();
		assets.movieTexture_Machine = new MovieTexture();
		assets.movieTexture_Lava = new MovieTexture();
		assets.movieTexture_Ruins = new MovieTexture();
		new GameObject("CommonSounds").AddComponent<SndC>();
		foreach (string name in new[] { "ShellBase", "ShellTop", "ShellFrame" }) new GameObject(name);

		TAWindowBase.SynchronousAwake();
		ShellControl_script.SynchronousAwake();
		FileIO_script.SynchronousAwake();
		ScoreControl_script.SynchronousAwake();
		ShellWindows_script.SynchronizedAwake();
		FileIO_script.SaveNewHomeGame(0, "Ann");
		FileIO_script.LoadHomeGame(0);
	}

	static void RunFrames(int n)
	{
		for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
	}

	// x, y from the bottom left, as the windows place themselves.
	static void Click(int x, int y)
	{
		Input.QueueEvent("mouse " + x + " " + (Screen.height - y));
		Input.QueueEvent("click 0");
		PlayerLoop.RunFrame();
	}

	static float Alpha(string name)
	{
		return GameObject.Find(name).GetComponent<GUITexture>().color.a;
	}

	[Fact]
	public void RecycleScreenLoadsAnAllowedWorldAndRefusesALockedOne()
	{
		StartGame();
		FileIO_script.SetWhichCheckpointReached(5);	// the world's final level
		TAWindowBase.RaiseCheckpoint();
		RunFrames(190);	// checkpoint text, then the recycle screen fades in
		Assert.NotNull(GameObject.Find("RecycleFrame"));
		Assert.Equal(1, FileIO_script.GetWhichCheckpointReached());

		Click(820, 500);	// Ruins, not in this access level
		Click(820, 600);	// Load
		Assert.Equal("Ruins", GameObject.Find("World Name").guiText.text);
		Assert.Equal(0.5f, Alpha("Available in upgrade"));
		Assert.Equal(0, FileIO_script.GetCurrentWorld());

		Click(790, 290);	// Machine
		Assert.Equal(0f, Alpha("Available in upgrade"));
		Click(820, 600);
		Assert.Equal(1, FileIO_script.GetCurrentWorld());
		RunFrames(25);	// faded out: the first level of the chosen world is loaded
		Assert.Null(GameObject.Find("RecycleFrame"));
		Assert.Equal("Machine1", Application.loadedLevelName);
		RunFrames(80);
		Assert.Null(GameObject.Find("CheckpointText"));
		Assert.False(TAWindowBase.isActiveCheckpoint);
		Assert.False(GB.noUpdate);
	}

	[Fact]
	public void CheckpointWithinAWorldLoadsItsNextLevel()
	{
		StartGame();
		FileIO_script.SetWhichCheckpointReached(2);
		TAWindowBase.RaiseCheckpoint();
		FileIO_script.IncrementCheckpointReached();	// as GB_Dungeon_script counts it
		Assert.Equal("CHECKPOINT REACHED", GameObject.Find("Checkpoint Text").guiText.text);
		RunFrames(155);
		Assert.Null(GameObject.Find("RecycleFrame"));
		Assert.Equal("Dungeon3", Application.loadedLevelName);
	}

	[Fact]
	public void RetraceCoverPutsThePlayerBackWithoutAReload()
	{
		StartGame();
		GB.scratchWrapper = new GameObject("ScratchWrapper");
		GB.scratchWrapper.transform.position = new Vector3(0, -40, 0);
		GB.retracePosition = new Vector3(10, 2, 5);
		GB.playedWaaah = true;
		GB.ruinsShrinking = true;
		TAWindowBase.RaiseRetraceDied(true, 2.0f);
		RunFrames(50);
		Assert.Equal(0.5f, Alpha("RetraceDiedCover"), 2);
		Assert.Equal(-40f, GB.scratchWrapper.transform.position.y);
		RunFrames(51);
		Assert.Equal(new Vector3(10, 2, 5), GB.scratchWrapper.transform.position);
		Assert.False(GB.playedWaaah);
		Assert.True(GB.noUpdate);
		RunFrames(30);
		Assert.Null(GameObject.Find("RetraceDiedCover"));
		Assert.False(GB.noUpdate);
		Assert.Equal("", Application.loadedLevelName);
	}

	[Fact]
	public void ResultsScreenListsAWonBattleAndResumesPlay()
	{
		StartGame();
		ScoreControl_script.StartFinalBossBattle();
		for (int i = 0; i < 12; i++) ScoreControl_script.GotFinalAnswerRight(ScoreControl_script.GetFinalBossBattleTimesee());
		TAWindowBase.RaiseResultsFrame();
		RunFrames(450);	// twelve right, no wrong, then the message
		Assert.Equal("1", GameObject.Find("NumberRight0").guiText.text);
		Assert.Equal("12", GameObject.Find("NumberRight11").guiText.text);
		Assert.Equal("", GameObject.Find("NumberWrong0").guiText.text);
		Assert.Contains(GameObject.Find("Message").guiText.text, new[] { "WAY TO GO!!", "YOU'RE AMAZING!!", "CONGRATULATIONS!", "YOU DID IT!!" });
		RunFrames(300);
		Assert.Null(GameObject.Find("ResultsFrame"));
		Assert.False(TAWindowBase.isActiveRepeatSplash);
		Assert.False(GB.noUpdate);
	}

	[Fact]
	public void ResultsOfALostBattlePutTheGameIntoRepeatAndLoadItsLevel()
	{
		StartGame();
		FileIO_script.SetWhichCheckpointReached(5);	// the world's final level
		ScoreControl_script.StartFinalBossBattle();
		int timeser = ScoreControl_script.GetFinalBossBattleTimeser();
		for (int i = 0; i < 12; i++)
		{
			int timesee = ScoreControl_script.GetFinalBossBattleTimesee();
			if (timesee == 7) ScoreControl_script.GotFinalAnswerWrong(timesee);
			else ScoreControl_script.GotFinalAnswerRight(timesee);
		}
		TAWindowBase.RaiseResultsFrame();
		RunFrames(740);	// eleven right, one wrong, the message, then the repeat screen fades out
		Assert.Null(GameObject.Find("ResultsFrame"));
		Assert.True(TAWindowBase.isActiveRepeatSplash);
		Assert.Equal("Dungeon4", Application.loadedLevelName);	// one timesee to repeat: the last basket
		Assert.True(GB.noUpdate);
		RunFrames(80);
		Assert.False(GB.noUpdate);

		FileIO_script.LoadHomeGame(0);		// the repeat as the saved game holds it
		Assert.True(FileIO_script.IsRepeat());
		Assert.Equal(timeser, LevelControl_script.GetTimeser());
		Assert.Equal(7, LevelControl_script.GetTimesee(2));
		// The basket boss asks the basket's other two: timesees that were passed off.
		Assert.InRange(LevelControl_script.GetTimesee(0), 1, 12);
		Assert.NotEqual(7, LevelControl_script.GetTimesee(1));
		Assert.InRange(LevelControl_script.GetTimesee(1), 1, 12);

		TAWindowBase.RaiseCheckpoint();		// the repeat's checkpoint, counted as GB_Dungeon_script counts it
		FileIO_script.IncrementCheckpointReached();
		RunFrames(155);
		Assert.Equal("Dungeon5", Application.loadedLevelName);
		ScoreControl_script.StartFinalBossBattle();		// won this time
		for (int i = 0; i < 12; i++) ScoreControl_script.GotFinalAnswerRight(ScoreControl_script.GetFinalBossBattleTimesee());
		ScoreControl_script.RecordTimeserResults();
		Assert.False(FileIO_script.IsRepeat());
		Assert.Equal(FileIO_script.GetTimeserOrderForMap(1), LevelControl_script.GetTimeser());
	}

	[Fact]
	public void TypedAnswerTakesDigitsAndABackspaceAndJudges()
	{
		StartGame();
		TAAnswer2 answer = new TAAnswer2(42);
		Assert.Equal(0, answer.AddDigit(5));
		Assert.Equal(0, answer.AddDigit(10));	// backspace
		Assert.Equal(0, answer.AddDigit(4));
		Assert.Equal(4, answer.GetCurrentAnswer());
		Assert.Equal(1, answer.AddDigit(2));

		answer = new TAAnswer2(42);
		answer.AddDigit(2);
		Assert.Equal(2, answer.AddDigit(4));
		Assert.Equal(0, new TAAnswer2(7).AddDigit(10));	// one digit: nothing to take back
	}
}
