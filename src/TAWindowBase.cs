using UnityEngine;
using System.Collections;

/// <summary>
/// Window manager of the in-game screens. Raise* opens a screen and Lower* closes it; a
/// TAWindowBase component on TAWinPrototypes (which GB keeps through level loads) runs the open
/// screens once a frame. The screens no file draws (splashes, hints, keep-resolution,
/// brightness, repeat, winner, game HUD) are kept as their isActive flags; the repeat screen
/// also puts the game into repeat and loads its level under the restart cover.
/// </summary>
public class TAWindowBase : MonoBehaviour
{
	public static bool isActiveIntroSplash;
	public static bool isActiveExitSplash;
	public static bool isActiveCheckpoint;
	public static bool isActiveHintsDlg;
	public static bool isActiveKeepRes;
	public static bool isActiveAdjustBrightness;
	public static bool isActiveRepeatSplash;
	public static bool isActiveWinnerFrame;
	public static bool[] isActiveGameHUD = new bool[3];		// 0 pickups, 1 boss, 2 health
	public static int hints;								// 0 Cell, 1 with score and ammo, 2 without

	protected static ArrayList screens = new ArrayList();
	protected static RestartDiedCover restartDied;
	protected static ResultsFrame resultsFrame;
	protected static RetraceDiedCover retraceDied;
	protected static CheckpointText checkpoint;
	protected static TextureWindow recycleFrame;
	protected static TextWindow writeAccessAbort;

	public static void SynchronousAwake()
	{
		GameObject host = GameObject.Find("TAWinPrototypes");
		if (host == null) host = new GameObject("TAWinPrototypes");
		if (host.GetComponent(typeof(TAWindowBase)) == null) host.AddComponent(typeof(TAWindowBase));

		foreach (Window w in screens) Destroy(w.obj);
		screens.Clear();
		restartDied = null;
		resultsFrame = null;
		retraceDied = null;
		checkpoint = null;
		recycleFrame = null;
		writeAccessAbort = null;
		isActiveIntroSplash = isActiveExitSplash = isActiveCheckpoint = isActiveHintsDlg = false;
		isActiveKeepRes = isActiveAdjustBrightness = isActiveRepeatSplash = isActiveWinnerFrame = false;
		isActiveGameHUD = new bool[3];
	}

	public void Update()
	{
		EventData eventData = new EventData(new Vector2(Input.mousePosition.x, Input.mousePosition.y), Input.GetMouseButtonDown(0));
		foreach (Window w in screens.ToArray()) w.DoFrame(eventData);

		// Requests to take the HUD frames down, as GB makes on every level load.
		if (GameHUD_Pickups.lowerPickupFrame) { GameHUD_Pickups.lowerPickupFrame = false; LowerGameHUD(0); }
		if (GameHUD_Boss.lowerFrame)          { GameHUD_Boss.lowerFrame = false;          LowerGameHUD(1); }
		if (GameHUD_Health.lowerFrame)        { GameHUD_Health.lowerFrame = false;        LowerGameHUD(2); }
	}

	protected static void Raise(Window w)
	{
		screens.Add(w);
		DontDestroyOnLoad(w.obj);
	}

	protected static void Lower(Window w)
	{
		if (w == null) return;
		screens.Remove(w);
		Destroy(w.obj);
	}

	// The cover over the whole screen that fades out, reloads the level and fades back in.
	public static void RaiseRestartDied(bool died, float fadeToBlackTime)
	{
		if (restartDied != null) return;
		restartDied = new RestartDiedCover(0, 0, Screen.width, Screen.height, "RestartDiedCover", died, fadeToBlackTime);
		Raise(restartDied);
	}

	public static void LowerRestartDied()
	{
		Lower(restartDied);
		restartDied = null;
	}

	// The 640x480 results panel, centred on the screen.
	public static void RaiseResultsFrame()
	{
		if (resultsFrame != null) return;
		resultsFrame = new ResultsFrame((Screen.width - 640) / 2, (Screen.height - 480) / 2, 640, 480, "ResultsFrame");
		Raise(resultsFrame);
	}

	public static void LowerResultsFrame()
	{
		Lower(resultsFrame);
		resultsFrame = null;
	}

	// As the restart cover, but it puts the player back at GB.retracePosition instead of reloading.
	public static void RaiseRetraceDied(bool died, float fadeToBlackTime)
	{
		if (retraceDied != null) return;
		retraceDied = new RetraceDiedCover(0, 0, Screen.width, Screen.height, "RetraceDiedCover", died, fadeToBlackTime);
		Raise(retraceDied);
	}

	public static void LowerRetraceDied()
	{
		Lower(retraceDied);
		retraceDied = null;
	}

	public static void RaiseCheckpoint()
	{
		if (checkpoint != null) return;
		isActiveCheckpoint = true;
		checkpoint = new CheckpointText(0, 0, Screen.width, Screen.height, "CheckpointText");
		Raise(checkpoint);
	}

	public static void LowerCheckpoint()
	{
		Lower(checkpoint);
		checkpoint = null;
		isActiveCheckpoint = false;
	}

	// The 640x480 recycle screen, centred; GB.newRecycle picks the four-world one (with the Ruins).
	public static void RaiseRecycleFrame()
	{
		if (recycleFrame != null) return;
		int x = (Screen.width - 640) / 2, y = (Screen.height - 480) / 2;
		if (GB.newRecycle) recycleFrame = new RecycleFrame(x, y, 640, 480, "RecycleFrame", 450);
		else recycleFrame = new RecycleFrame2(x, y, 640, 480, "RecycleFrame2", 450);
		Raise(recycleFrame);
	}

	public static void LowerRecycleFrame()
	{
		Lower(recycleFrame);
		recycleFrame = null;
	}

	public static void RaiseWriteAccessAbort(string path)
	{
		if (writeAccessAbort != null) return;
		writeAccessAbort = new TextWindow("WriteAccessAbort");
		writeAccessAbort.SetPos(Screen.width / 2, Screen.height / 2, TextWindow.TAWindowAnchorPoint.CENTER);
		writeAccessAbort.SetText("Cannot write to " + path, TextWindow.TAWindowFontType.TA_HALFSIZE);
		Raise(writeAccessAbort);
	}

	public static void RaiseIntroSplash()                { isActiveIntroSplash = true; }
	public static void LowerIntroSplash()                { isActiveIntroSplash = false; }
	public static void RaiseExitSplash()                 { isActiveExitSplash = true; }
	public static void RaiseHintsDlg()                   { isActiveHintsDlg = true; }
	public static void LowerHintsDlg()                   { isActiveHintsDlg = false; }
	public static void SetHints(int mode)                { hints = mode; }
	public static void LowerKeepRes(bool keep)           { isActiveKeepRes = false; }
	public static void LowerAdjustBrightness(bool keep)  { isActiveAdjustBrightness = false; }
	public static void RaiseWinnerFrame()                { isActiveWinnerFrame = true; }
	public static void RaiseGameHUD(int hud)             { isActiveGameHUD[hud] = true; }
	public static void LowerGameHUD(int hud)             { isActiveGameHUD[hud] = false; }

	// After a lost final battle: the game goes into repeat on the battle's timeser, with the
	// timesees missed to be repeated, and the cover loads the level the repeat starts at.
	public static void RaiseRepeatSplash()
	{
		isActiveRepeatSplash = true;
		FileIO_script.SetRepeat(true);
		FileIO_script.SetRepeatTimeser(ScoreControl_script.GetFinalBossBattleTimeser());
		for (int i = 0; i < 12; i++)
			FileIO_script.SetRepeatTimesee(i + 1, ScoreControl_script.gotRight[i] == 0);
		FileIO_script.ComputeRepeatMarkers();
		// From here the checkpoint counter and the repeat's marker name the level together.
		FileIO_script.SetWhichCheckpointReached(FileIO_script.GetRepeatBasketMarker());
		RaiseRestartDied(false, 2.0f);
	}
}
