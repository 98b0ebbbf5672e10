using UnityEngine;
using System.Collections;

/// <summary>
/// The shell (front end): a 640x480 layout centred on the screen, made of the scene's GameObjects
/// found by name. ShellBase is the backdrop, ShellTop the menu, ShellFrame the frame of the
/// other shell screens. The five home slots show the names FileIO_script reads from
/// SavedGames/Home; the class list holds FileIO_script's classes.
/// </summary>
public class ShellControl_script : MonoBehaviour
{
	public static GameObject Shell;
	public static GameObject ShellBase;
	public static GameObject ShellTop;
	public static GameObject ShellFrame;
	public static GameObject ShellAndMouse;
	public static GameObject ShellHardwareTest;
	public static GameObject ShellHardwareTestText1;
	public static GameObject ShellHardwareTestText2;
	public static GameObject SelectedGameText;
	public static GameObject[] SavedGamesFinalText;
	public static GameObject Button_Restart;
	public static GameObject Button_Home2;
	public static GameObject Button_ReallyQuit;
	public static ArrayList classNameList = new ArrayList();
	public static GameObject MessageFrame;
	public static GameObject SavedGamesFrame_SelectClass, SliderHorz_ClassNames;
	public static GameObject SavedGamesFrame_SelectClassGame, SliderHorz_ClassGameNames;
	public static ArrayList classGameNameList = new ArrayList();
	public static int maxNumClassNamesShown = 5;
	public static int maxNumClassGameNamesShown = 5;

	protected static GameObject Tutorial;

	public static void SynchronousAwake()
	{
		Shell                  = GameObject.Find("Shell");
		ShellBase              = GameObject.Find("ShellBase");
		ShellTop               = GameObject.Find("ShellTop");
		ShellFrame             = GameObject.Find("ShellFrame");
		ShellAndMouse          = GameObject.Find("ShellAndMouse");
		ShellHardwareTest      = GameObject.Find("ShellHardwareTest");
		ShellHardwareTestText1 = GameObject.Find("ShellHardwareTestText1");
		ShellHardwareTestText2 = GameObject.Find("ShellHardwareTestText2");
		SelectedGameText       = GameObject.Find("SelectedGameText");
		Button_Restart         = GameObject.Find("Button_Restart");
		Button_Home2           = GameObject.Find("Button_Home2");
		Button_ReallyQuit      = GameObject.Find("Button_ReallyQuit");
		Tutorial               = GameObject.Find("Tutorial");
		MessageFrame           = GameObject.Find("MessageFrame");
		SavedGamesFrame_SelectClass     = GameObject.Find("SavedGamesFrame_SelectClass");
		SliderHorz_ClassNames           = GameObject.Find("SliderHorz_ClassNames");
		SavedGamesFrame_SelectClassGame = GameObject.Find("SavedGamesFrame_SelectClassGame");
		SliderHorz_ClassGameNames       = GameObject.Find("SliderHorz_ClassGameNames");
		SavedGamesFinalText = new GameObject[5];
		for (int i = 0; i < 5; i++) SavedGamesFinalText[i] = GameObject.Find("SavedGamesFinalText" + i);
	}

	// Places the 640x480 layout in the middle of the screen, after a change of resolution.
	public static void ResetShellTransform()
	{
		Shell.transform.position = new Vector3((Screen.width - 640) / 2.0f / Screen.width, (Screen.height - 480) / 2.0f / Screen.height, 0);
	}

	/// <summary>
	/// Shows the shell menu. Free and Pilot rules (GB.cs): Free plays only the free worlds whatever
	/// the date, and an expired Pilot plays as Free; the version itself is never raised here. During
	/// a game (not at startup) the menu offers restart, home and quit.
	/// </summary>
	public static void InitiateShell(bool atStartup)
	{
		if (GB.gameVersion == GB.GameVersionEnum.FREE || (GB.gameVersion == GB.GameVersionEnum.PILOT && GB.ExpiredVersion()))
		{
			GB.canPlay_Machine = false;
			GB.canPlay_Lava = false;
			GB.canPlay_Ruins = false;
			GB.canPlay_RockTower = false;
		}

		EnableGamePlayScripts(false);
		ShellBase.active = true;
		ShellTop.active = true;
		if (ShellAndMouse != null) ShellAndMouse.active = true;
		Button_Restart.active = !atStartup;
		Button_Home2.active = !atStartup;
		Button_ReallyQuit.active = !atStartup;

		FileIO_script.PopulateSavedHomeGamesList();
		classNameList = new ArrayList(FileIO_script.GetClassNames());
	}

	// Online the shell is only a cover while the web game starts.
	public static void RaiseShellCover()
	{
		ShellBase.active = true;
		ShellFrame.active = true;
	}

	public static void RaiseTutorial()
	{
		if (Tutorial != null) Tutorial.active = true;
	}

	public static void LowerShell(bool keepBase, bool withMouse)
	{
		ShellTop.active = false;
		ShellFrame.active = false;
		ShellBase.active = keepBase;
		if (withMouse && ShellAndMouse != null) ShellAndMouse.active = false;
		if (Tutorial != null) Tutorial.active = false;
	}

	// Hides the shell and gives the game back its scripts; hideBase takes the backdrop down too.
	public static void TerminateShell(bool hideBase)
	{
		LowerShell(!hideBase, true);
		EnableGamePlayScripts(true);
	}

	// Player control and camera run only while no shell is up.
	public static void EnableGamePlayScripts(bool enable)
	{
		foreach (WalkScratch_script s in FindObjectsOfType(typeof(WalkScratch_script))) s.enabled = enable;
		foreach (FollowScratch_script s in FindObjectsOfType(typeof(FollowScratch_script))) s.enabled = enable;
	}

	/// <summary>
	/// Starts the home game of that name: the slot showing it, or else a new game saved in the next
	/// open slot (none when all five are full), then the level its progress names.
	/// </summary>
	public static void BeginHomeGame(string gameName)
	{
		int slot = -1;
		for (int i = 0; i < 5 && slot < 0; i++)
			if (SavedGamesFinalText[i].guiText.text != "" && SavedGamesFinalText[i].guiText.text == gameName) slot = i;
		if (slot < 0)
		{
			if (FileIO_script.AllSlotsFull()) return;
			slot = FileIO_script.FindNextOpenSlot();
			FileIO_script.SaveNewHomeGame(slot, gameName);
		}

		FileIO_script.LoadHomeGame(slot);
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
		Application.LoadLevel(LevelControl_script.GetBasketName());
	}

	// The sliders scroll the class lists: the lines ClassNameText0.. (ClassGameNameText0..) show the
	// names from firstIndex on.
	public static void PositionSchoolClassList(int firstIndex)     { ShowList(classNameList, firstIndex, "ClassNameText", maxNumClassNamesShown); }
	public static void PositionSchoolClassGameList(int firstIndex) { ShowList(classGameNameList, firstIndex, "ClassGameNameText", maxNumClassGameNamesShown); }

	protected static void ShowList(ArrayList list, int first, string lineName, int shown)
	{
		if (first > list.Count - shown) first = list.Count - shown;
		if (first < 0) first = 0;
		for (int i = 0; i < shown; i++)
		{
			GameObject line = GameObject.Find(lineName + i);
			if (line != null) line.guiText.text = first + i < list.Count ? (string)list[first + i] : "";
		}
	}

	public static void LowerFrameRateAdjustDlg()
	{
		foreach (NewTAFPSDlg dlg in FindObjectsOfType(typeof(NewTAFPSDlg))) dlg.enabled = false;
	}
}
