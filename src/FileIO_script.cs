/*
 * Keeps one in-progress game record in static state and moves it between disk, a web service and
 * the rest of the game. SynchronousAwake has to run before anything else here. Offline it builds
 * the save-folder paths and checks write access; online it fetches the student's encoded game and
 * access level and decides which worlds are playable. LoadGame parses one of three line-per-value
 * file formats into currentGame, the getters and setters read or change that record, and SaveGame
 * writes it back in the newest format or uploads it. Other helpers manage class folders, five home
 * slots, a 16-byte UtilData.bin holding registration and demo-date data, and macOS file
 * permissions.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Everything here is static. The MonoBehaviour exists so the static code has a component on which
/// to start coroutines, through s_fileIO_script.
/// </summary>
public class FileIO_script : MonoBehaviour {

	/// <summary>
	/// Set in Awake. LoadGame and SaveGame start upload coroutines on it when GB.pingHome is set,
	/// so a component must have awoken before such a load or save.
	/// </summary>
	public static  FileIO_script 		s_fileIO_script;

	/// <summary>
	/// Encoded game text fetched online at startup. LoadHomeGame decodes it, and it is replaced by
	/// a blank free game's encoding when the fetch gives nothing.
	/// </summary>
	static public string       encodedOnlineGameString  = "";
	/// <summary>
	/// On Windows this comes from command-line argument 3, elsewhere from an environment variable.
	/// "quickplay" or "" means no server game; SaveGame skips uploading only for "quickplay".
	/// </summary>
	static public string       onlineGameID             = "";
	static public string       onlineSchoolID           = "";
	/// <summary>
	/// The server's reply to GetGameAccessLevel. "full" gives the full version unless GB.onlineFree
	/// is set, and DemoDaysRemaining treats "free" and "permanent" specially.
	/// </summary>
	static public string       onlineGameType           = "";

	/// <summary>
	/// Reset to false at each online start and set true only after a real game was fetched and its
	/// begin was marked.
	/// </summary>
	static public bool         shouldBeAbleToUploadGames= false;

	/// <summary>
	/// True when SynchronousAwake had to create at least one save folder during this start.
	/// </summary>
	static public bool         createdDirectories       = false;

	//these are local to the given machine (not the server-players must be able to write to these on install)
	static string SaveDir               = "";
	/// <summary>
	/// These stay empty until SynchronousAwake fills them. Every path-building method below
	/// concatenates names straight onto them, so each directory value ends with a separator.
	/// </summary>
	static string SavedGamesDir         = "";
	static string SavedGamesHomeDir     = "";
	static string SavedGamesSchoolDir   = "";
	static string ErrorFile             = "";
	/// <summary>
	/// Only set offline on Windows; it then becomes SaveDir.
	/// </summary>
	static string winSaveDir            = "";  //({App path with .exe});
	/// <summary>
	/// Only set offline on non-Windows platforms. Chmod uses it as the root for its recursive
	/// permission change.
	/// </summary>
	static string macSaveDir            = "";  //({App path with .app});
	/// <summary>
	/// Relative parts appended to the save root: backslash forms on Windows, slash forms elsewhere.
	/// </summary>
	static string winSavedGamesDir      = @"SavedGames\";
	static string winSavedGamesHomeDir  = @"SavedGames\Home\";
	static string winSavedGamesSchoolDir= @"SavedGames\School\";
	static string winErrorFile          = @"status.txt";
	static string macSavedGamesDir      = @"SavedGames/";
	static string macSavedGamesHomeDir  = @"SavedGames/Home/";
	static string macSavedGamesSchoolDir= @"SavedGames/School/";
	static string macErrorFile          = @"status.txt";

	/// <summary>
	/// The one game being played; null means none. GameInPlay and most getters test it and return
	/// fixed defaults when it is null.
	/// </summary>
	static public GameFileContents currentGame;
	/// <summary>
	/// The file SaveGame writes back to. Only LoadGame sets it, so it stays null for an online
	/// game.
	/// </summary>
	protected static string currentPathAndFilename;

	/// <summary>
	/// Rows are baskets 1-4, indexed by marker minus one; columns are the three slots of each
	/// basket. This initial table is used until Populate_repeatTimeseeOrderByBasket replaces it.
	/// </summary>
	public static int[,] repeatTimeseeOrderByBasket = new int[,] {{4,10,2},{6,5,11},{8,7,1},{9,12,3}};
	/// <summary>
	/// Holds every timesee 1-12 not flagged for repeat. It stays null until
	/// Populate_repeatTimeseeOrderByBasket runs, and GetRandomRepeatTimeseeThatWasPassedOff reads
	/// it.
	/// </summary>
	public static ArrayList repeatTimeseeThatWasPassedOff;

	//GameOptions are used in the pre-game time as well, before a game gets laoded.
	//So here are the default or loaded-from-previous-game GameOptions until such time as the game is loaded.
	protected static GameOptions preGameOptions;

	/// <summary>
	/// Time.time when LoadGame finished. UploadWhenSaved subtracts it to get the minutes played.
	/// </summary>
	public static float startGameTime;

	/// <summary>
	/// Native download into a local file. GETURL treats a return of 0 as success and any other
	/// value as an error code.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("AGG")]
	static extern int AGG_URLDownloadToFile(string URL,string filename);

	[System.Runtime.InteropServices.DllImport("CompressGame")]
	static extern string _CompressGame(string game);

	/// <summary>
	/// Gets a URL's reply by having the native library write it to a file, then returns that file's
	/// first line. The result is never null: it is "" when the download fails or the file can't be
	/// read.
	/// </summary>
	static string GETURL(string URL) {
		string str="";
		// The default reply file sits inside the data folder.
		string filename=Application.dataPath + "/url_data.txt";
		int    dwl=0;
		if(Application.platform == RuntimePlatform.WindowsPlayer) {
			Debug.Log("filenameA: " + filename);
			// Installs under Program Files use a per-user folder instead. For example
			// "...\AppData\Roaming" loses its last seven characters and becomes
			// "...\AppData\LocalLow", and a fixed subfolder is then appended.
			if(Application.dataPath.StartsWith("C:/Program Files")){ //not a cool way to test...
				string appDataPath=Environment.GetEnvironmentVariable("APPDATA");
				if(appDataPath.Substring(appDataPath.Length-7,7) == "Roaming"){
					appDataPath = appDataPath.Substring(0,appDataPath.Length-7) + "LocalLow";
				}
				appDataPath += @"\BigBrainz";
				filename=appDataPath + @"\url_data.txt";
				Debug.Log("filenameB: " + filename);
			}
			ErrOutOnline("URL: [" + URL + "]" );
			ErrOutOnline("filename: [" + filename + "]" );
			// Only the Windows and macOS players download. On other platforms dwl stays 0, so
			// whatever file already sits at filename is read.
			dwl=AGG_URLDownloadToFile(URL,filename);
		} else if(Application.platform == RuntimePlatform.OSXPlayer) { //not the most precise way to test..
			Debug.Log("filenameA: " + filename);
			dwl=AGG_URLDownloadToFile(URL,filename);
			Debug.Log("urlB: " + URL);
		}

		// A nonzero code goes to ErrOutOnline and str stays "".
		if(dwl != 0) {
			ErrOutOnline(dwl.ToString());
		} else {
			try {
				StreamReader reader = File.OpenText( filename );
				// Only the first line of the reply is kept; ?? turns an empty file into "".
				str=reader.ReadLine() ?? "";
				reader.Close();
			} catch {
				//GET FAILED!
			}
		}
		return(str);
	}

	public static void ErrOutOnline(string message) {
	}

	/// <summary>
	/// Builds one extra "name=value" query pair that changes with time and chance. For example,
	/// with Time.time at 12.5 it gives "dummy1205", then the epoch seconds, then "=", then a random
	/// number.
	/// </summary>
	static string GetRandomGETVars() {

		//field name must start with a non-numeral (per web stuff)
		DateTime beginTime=new DateTime(1970,1,1,0,0,0,0);
		TimeSpan nowTime=DateTime.Now-beginTime;
		// Whole seconds since the Unix epoch, truncated to int.
		int sinceTime = (int) Math.Floor(nowTime.TotalSeconds);
		string output="dummy";

		//the right 1-7 most significant digits of Time.time
		string leftSide = "" + Time.time;
		// Replacing the dot keeps the name to letters and digits, so "12.5" becomes "1205".
		leftSide = leftSide.Replace('.','0');
		output += leftSide;

		//30 bits of time(seconds)
		output += sinceTime;
		output += "=";

		// The integer Random.Range excludes its upper bound, so the value is 0 to 999999.
		output += UnityEngine.Random.Range(0,1000000);

		return(output);
	}

	/// <summary>
	/// Status 0 marks the game's begin and any other value marks its end. No random pair is
	/// appended here, unlike the other requests.
	/// </summary>
	public static void UploadBeginEndStatus(int status) {
		string url;
		
		if(status == 0) {
			url = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=MarkBegin&gID=" + onlineGameID;
		} else {
			url = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=MarkEnd&gID=" + onlineGameID;
		}
		
		GETURL(url);
	}

	static string getGame;

	/// <summary>
	/// Also keeps the reply in getGame. It returns "" when the request fails, because GETURL does.
	/// </summary>
	static string GetGame(string ID) {
		string SwfUrl   = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=GetGData";
		SwfUrl += "&gID=" + ID;
		SwfUrl += "&" + GetRandomGETVars();
		getGame=GETURL(SwfUrl);
		return(getGame);
	}

	/// <summary>
	/// The encoded game is appended to the query string without escaping. The result of GETURL is
	/// ignored.
	/// </summary>
	static void SetGame(string ID, string newGameData) {
		string SwfUrl   = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=SetGData3";
		SwfUrl += "&gID=" + ID;
		SwfUrl += "&gData=" + newGameData;
		SwfUrl += "&" + GetRandomGETVars();
		GETURL(SwfUrl);
	}

	static string getExpirationDate;

	/// <summary>
	/// Returns the raw reply, which DemoDaysRemaining interprets as "", "0", "never" or a count of
	/// epoch seconds.
	/// </summary>
	static string GetExpirationDate(string ID) {
		string SwfUrl   = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=GetExpirationDate";
		SwfUrl += "&gID=" + ID;
		SwfUrl += "&" + GetRandomGETVars();
		getExpirationDate=GETURL(SwfUrl);
		return(getExpirationDate);
	}

	static string GetGameAccessLevel(string ID) {
		string SwfUrl   = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=GetGameAccessLevel";
		SwfUrl += "&gID=" + ID;
		SwfUrl += "&" + GetRandomGETVars();
		return(GETURL(SwfUrl));
	}

	/// <summary>
	/// True only for the exact reply "yes!"; a failed request gives "" and so false.
	/// </summary>
	static bool PlayOnlyRuins(string schoolID) {
		string SwfUrl   = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=PlayOnlyRuins";
		SwfUrl += "&sID=" + schoolID;
		SwfUrl += "&" + GetRandomGETVars();

		if(GETURL(SwfUrl) == "yes!")
			return(true);
		else
			return(false);
	}

	/// <summary>
	/// values must be at least as long as names. An empty name skips its pair, but idx still
	/// advances so later names stay matched to their values: names {"a","","c"} with values
	/// {"1","2","3"} add "&amp;a=1&amp;c=3".
	/// </summary>
	public static void UploadDebugInfo(string[] names,string[] values) {
		string SwfUrl = "http://www.dorverix.example/Online/OnlineGIO.php?GAction=ReportDebugInfo";
		int idx=0;
		foreach(string dummy in names) {
			if(dummy != "") {
				SwfUrl += "&" + names[idx] + "=" + values[idx];
			}
			idx++;
		}
		SwfUrl += "&" + GetRandomGETVars();
		GETURL(SwfUrl);
	}

	public void Awake() {

		// Only registers the instance; the real setup runs in SynchronousAwake, which is called
		// separately.
		s_fileIO_script = this;

	}

	/// <summary>
	/// Startup setup for both modes. It must finish before any load, save or class-folder call,
	/// because those build paths from the fields set here. Online it also makes the blocking server
	/// requests.
	/// </summary>
	public static void SynchronousAwake() {

		// Cleared first so no value from an earlier start leaks into this one.
		encodedOnlineGameString = "";
		onlineGameID            = "";
		onlineSchoolID          = "";
		onlineGameType          = "";

		if(!GB.online) {

			// The Windows editor takes the Windows path layout too.
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {

				// The save root sits two folders above the data folder.
				winSaveDir = Application.dataPath + @"\..\..\TimezAttackData\";
				SaveDir             = winSaveDir;
				SavedGamesDir       = winSaveDir + winSavedGamesDir;
				SavedGamesHomeDir   = winSaveDir + winSavedGamesHomeDir;
				SavedGamesSchoolDir = winSaveDir + winSavedGamesSchoolDir;
				ErrorFile           = winSaveDir + winErrorFile;

			} else {

				macSaveDir = Application.dataPath + @"/../../TimezAttackData/";
				SaveDir             = macSaveDir;
				SavedGamesDir       = macSaveDir + macSavedGamesDir;
				SavedGamesHomeDir   = macSaveDir + macSavedGamesHomeDir;
				SavedGamesSchoolDir = macSaveDir + macSavedGamesSchoolDir;
				ErrorFile           = macSaveDir + macErrorFile;

			}

			// Each missing folder is created and opened up on macOS. Any exception sets
			// GB.writeAccessAbort with a message naming the games folder.
			try {

				createdDirectories=false;
				if(!Directory.Exists(SaveDir)) {
					Directory.CreateDirectory(SaveDir);
					ChmodDir(macSaveDir);
					createdDirectories=true;
				}
				if(!Directory.Exists(SavedGamesDir)) {
					Directory.CreateDirectory(SavedGamesDir);
					ChmodDir(SavedGamesDir);
					createdDirectories=true;
				}
				if(!Directory.Exists(SavedGamesHomeDir)) {
					Directory.CreateDirectory(SavedGamesHomeDir);
					ChmodDir(SavedGamesHomeDir);
					createdDirectories=true;
				}
				if(!Directory.Exists(SavedGamesSchoolDir)) {
					Directory.CreateDirectory(SavedGamesSchoolDir);
					ChmodDir(SavedGamesSchoolDir);
					createdDirectories=true;
				}
				
				// The result is unused. The only effect is that an exception from listing the
				// school folder reaches the catch below.
				if(GetClassNames().Length == 0) {
				}

			} catch {
				GB.writeAccessAbortString = SavedGamesDir + " or lower";
				GB.writeAccessAbort = true;
			}
			
			if(!GB.online) {
				try {
					// File.CreateText truncates an existing file, so the status file starts empty
					// at each launch and ErrOut then appends to it.
					StreamWriter writer = File.CreateText( ErrorFile );
					writer.Close();
					ChmodFile(ErrorFile);
				} catch {
					GB.writeAccessAbortString = ErrorFile;
					GB.writeAccessAbort = true;
				}
			}


			//find out where the network-shared school game contents are at
			string schoolDirPath = SaveDir + "SavedGamesLocation.txt";
			// If this file exists, its first line names a base folder, and the school games are
			// then looked up there instead of under the local save root. A resulting folder that
			// doesn't exist flags a write-access abort naming it.
			try {
				if(File.Exists(schoolDirPath)) {
					StreamReader reader = File.OpenText( schoolDirPath );
					string baseDir = reader.ReadLine();
					if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
						SavedGamesSchoolDir = baseDir + @"\TimezAttackData\" + winSavedGamesSchoolDir;
					} else {
						SavedGamesSchoolDir = baseDir + @"/TimezAttackData/" + macSavedGamesSchoolDir;
					}
					if(!Directory.Exists(SavedGamesSchoolDir)) {
						GB.writeAccessAbortString = SavedGamesSchoolDir;
						GB.writeAccessAbort = true;
					}
				}
			} catch {
				GB.writeAccessAbortString = schoolDirPath;
				GB.writeAccessAbort = true;
			}


		}

		// Cleared in both modes, so no game is in play until a load.
		currentGame=null;
		currentPathAndFilename=null;
		// Default options used by the option getters until a game is loaded.
		preGameOptions = new GameOptions();

		if(GB.online) {

			shouldBeAbleToUploadGames=false; //means not all conditions have been met yet

			onlineGameID=null;

			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				// Argument 2 is taken as the school ID and argument 3 as the game ID. With fewer
				// than four arguments the game ID stays null.
				string[] IDs = System.Environment.GetCommandLineArgs();
				if(IDs != null && IDs.Length >= 4) {
					onlineGameID=IDs[3];
					onlineSchoolID=IDs[2];
				}
			} else {
				onlineGameID  =System.Environment.GetEnvironmentVariable("TAStudentID");
				onlineSchoolID=System.Environment.GetEnvironmentVariable("TASchoolID");
			}

			// On macOS a null ID is retried from a fixed support file's first line. Failure there
			// is only logged.
			if(onlineGameID == null) {
				Debug.Log("-F onlineGameID == null");
				if (Application.platform == RuntimePlatform.OSXPlayer) {
					try {
						StreamReader reader = File.OpenText( "/Library/Application Support/TimezAttack/student_id.txt" );
						onlineGameID=reader.ReadLine();
						reader.Close();
					} catch(Exception ee) {
						Debug.Log("-E.5 onlineGameID exception: " + ee.ToString());
					}
				}
				if(onlineGameID == null) {
					Debug.Log("-E onlineGameID still null");
				} else {
					Debug.Log("-E new onlineGameID: [" + onlineGameID + "]");
				}
			}
			Debug.Log("-D onlineGameID: [" + onlineGameID + "]");

			// A real ID triggers two blocking requests, one for the encoded game and one for its
			// access level.
			if(onlineGameID != "quickplay" && onlineGameID != "") {
				encodedOnlineGameString=GetGame(onlineGameID);
				Debug.Log("-C marker");
				onlineGameType=GetGameAccessLevel(onlineGameID);
				Debug.Log("-B marker");
			}
			Debug.Log("A encodedOnlineGameString.Length:" + encodedOnlineGameString.Length);
			Debug.Log("A encodedOnlineGameString: [" + encodedOnlineGameString + "]");
			Debug.Log("A onlineGameType: [" + onlineGameType + "]");
			Debug.Log("A onlineGameID: [" + onlineGameID + "]");

			// An empty server reply also lands here, since GETURL returns "" on failure. The
			// student then plays a blank free game that is never marked as begun.
			if( onlineGameID == "quickplay" || onlineGameID == "" || encodedOnlineGameString == "") {
				//fall back to a blank free game if something went wrong.
				GameFileContents g=new GameFileContents("");
				encodedOnlineGameString=g.EncodeToString();
				onlineGameType="free";
				Debug.Log("invalid game or ID");
				Debug.Log("B encodedOnlineGameString.Length:" + encodedOnlineGameString.Length);
				Debug.Log("B encodedOnlineGameString: [" + encodedOnlineGameString + "]");
				Debug.Log("B onlineGameType: [" + onlineGameType + "]");
				Debug.Log("B onlineGameID: [" + onlineGameID + "]");
			} else {
				Debug.Log("C encodedOnlineGameString.Length:" + encodedOnlineGameString.Length);
				Debug.Log("C encodedOnlineGameString: [" + encodedOnlineGameString + "]");
				Debug.Log("C onlineGameType: [" + onlineGameType + "]");
				Debug.Log("C onlineGameID: [" + onlineGameID + "]");
				// Only a successfully fetched game is marked as begun on the server.
				UploadBeginEndStatus(0);
				Debug.Log("valid game");
				Debug.Log("D encodedOnlineGameString.Length:" + encodedOnlineGameString.Length);
				Debug.Log("D encodedOnlineGameString: [" + encodedOnlineGameString + "]");
				Debug.Log("D onlineGameType: [" + onlineGameType + "]");
				Debug.Log("D onlineGameID: [" + onlineGameID + "]");
				shouldBeAbleToUploadGames=true;
			}
			// Starts as FREE and becomes FULL only for access level "full" when GB.onlineFree is
			// off.
			GB.gameVersion=GB.GameVersionEnum.FREE;
			if(onlineGameType == "full" && !GB.onlineFree) {
				GB.gameVersion=GB.GameVersionEnum.FULL;
			}
			Debug.Log("GB.gameVersion: "+GB.gameVersion);
			// Full online play opens Machine, Lava and Ruins, but never RockTower. FREE closes all
			// four.
			GB.canPlay_Machine = true;
			GB.canPlay_Lava = true;
			GB.canPlay_Ruins = true;
			GB.canPlay_RockTower = false;
			if(GB.gameVersion == GB.GameVersionEnum.FREE) {
				GB.canPlay_Machine = false;
				GB.canPlay_Lava = false;
				GB.canPlay_Ruins = false;
				GB.canPlay_RockTower = false;
			}
		}
	}

	/// <summary>
	/// Most accessors below call this first and fall back to a fixed default when it is false.
	/// </summary>
	public static bool GameInPlay() {
		return( currentGame != null );
	}

	/// <summary>
	/// Writes the game to its file offline, or uploads it online, and never starts the ping-home
	/// upload.
	/// </summary>
	public static void FlushCurrentGame() {

		SaveGame(false);

	}

	/// <summary>
	/// Same as above, but passes upload on so SaveGame can start the UploadWhenSaved coroutine.
	/// </summary>
	public static void FlushCurrentGame(bool upload) {

		SaveGame(upload);

	}

	public static void CloseGame() {
		CloseGame(false);
	}

	/// <summary>
	/// The game is flushed before being cleared; swapping these two steps would drop unsaved
	/// progress.
	/// </summary>
	public static void CloseGame(bool upload) {

		FlushCurrentGame(upload);
		currentGame=null;
		currentPathAndFilename=null;

	}



	//of the 10 in the ordered list for this game, which is the lowest one that has not yet been successfully completed (1-12)?
	public static int GetLowestIncompleteTimeser() {

		// With no game in play the answer is 2.
		if(!GameInPlay()) return(2);
		// Walks the game's ten-entry order and returns the first timeser that is neither finished
		// nor skipped. For example, with order 2,3,4,… where 2 is finished and 3 is skipped, the
		// result is 4. If all ten are done, it returns 2.
		for(int i=0;i<10;i++) {
			// Order entries must be 1-12, since each is used minus one as an index into
			// timeserStats.
			int lowestIncompleteTimeser=currentGame.timeserOrder[i];
			if(currentGame.timeserStats[lowestIncompleteTimeser-1].finished == 0 && currentGame.timeserStats[lowestIncompleteTimeser-1].skip == 0) {
				// Also records the answer in a GB field as a side effect.
				GB.lowestIncompleteTimeserForWindowsBetaUpload = lowestIncompleteTimeser;
				return(lowestIncompleteTimeser);
			}
		}
		return(2);

	}

	/// <summary>
	/// Checks all twelve timesers, including ones absent from the ten-entry order. Each must be
	/// finished or skipped.
	/// </summary>
	public static bool AreAllTimesersCompleted() {

		if(!GameInPlay()) return(false);
		for(int i=0;i<12;i++) {
			if(currentGame.timeserStats[i].finished == 0 && currentGame.timeserStats[i].skip == 0) {
				return(false);
			}
		}
		return(true);
	}

	public static int NumTimesersWorkedThrough() {

		if(!GameInPlay()) return(0);
		int sz=0;
		for(int i=0;i<12;i++) {
			// A timeser that is finished but also marked skip is not counted.
			if(currentGame.timeserStats[i].finished == 1 && currentGame.timeserStats[i].skip == 0) {
				sz++;
			}
		}
		return(sz);
	}

	public static int NumTimesersMarkedToSkip() {

		if(!GameInPlay()) return(0);
		int sz=0;
		for(int i=0;i<12;i++) {
			if(currentGame.timeserStats[i].skip == 1) {
				sz++;
			}
		}
		return(sz);
	}

	public static int GetWhichCheckpointReached() {
		if(!GameInPlay()) return(0);
		return(currentGame.whichCheckpointReached);
	}

	/// <summary>
	/// Like the counters below, this changes nothing unless a game is in play and GB.updateFile is
	/// true.
	/// </summary>
	public static void SetWhichCheckpointReached(int checkpoint) {
		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		currentGame.whichCheckpointReached			 = checkpoint;
	}

	public static void IncrementCheckpointReached() {

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		// Checkpoints run 1 to 5 and then wrap, so 5 becomes 6 and is reset to 1.
		currentGame.whichCheckpointReached++;
		if(currentGame.whichCheckpointReached > 5)
			currentGame.whichCheckpointReached = 1;

		// In repeat mode every checkpoint also moves to the next basket and restarts its mini-boss
		// count at 0.
		if(currentGame.repeat == 1) {
			currentGame.repeatBasketMarker++;
			currentGame.repeatMiniBossMarker = 0;
		}

	}

	//the game can get unlocked as background levels are completed
	public static int GetLevelLock() {
		if(!GameInPlay()) return(0);
		return(currentGame.levelLock);
	}

	/// <summary>
	/// Unlike the counters, this does not check GB.updateFile.
	/// </summary>
	public static void SetLevelLock(int levelUnlockIdx) {
		if(GameInPlay() == false)
			return;
		currentGame.levelLock = levelUnlockIdx;
	}

	//(0) 2.5 lava, (1) 3.0 machine, (2) 3.0 dinosaur
	public static int GetCurrentWorld() {
		if(!GameInPlay()) return(0);
		return(currentGame.currentWorld);
	}

	public static void SetCurrentWorld(int currentWorld) {
		if(GameInPlay() == false)
			return;
		currentGame.currentWorld = currentWorld;
	}

	//keep track of how often the user has gotten a specific fact (multiplying this by that time) correct/incorrect
	public static void IncrementFactPair_Attempts(int timeser,int timesee) {
		// Out-of-range inputs are clamped rather than rejected, so timeser 0 counts as 1 and 15
		// counts as 12. The clamping happens before the in-play check.
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;
		if(timesee < 1)  timesee=1;
		if(timesee > 12) timesee=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		// The table is indexed from zero, so the pair 3×7 is stored at [2,6].
		currentGame.factPairs[timeser-1,timesee-1].attempts++;
	}

	public static void IncrementFactPair_Successes(int timeser,int timesee) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;
		if(timesee < 1)  timesee=1;
		if(timesee > 12) timesee=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		currentGame.factPairs[timeser-1,timesee-1].successes++;
	}

	//this fact pair has been correct enough times in a row to be considered 'known'
	public static void SetFactPair_Completed(int timeser,int timesee) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;
		if(timesee < 1)  timesee=1;
		if(timesee > 12) timesee=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		// Only sets the flag; nothing here ever clears it back to 0.
		currentGame.factPairs[timeser-1,timesee-1].completed = 1;
	}

	//this stuff gets used for the gold star rankings of the stamps
	public static void IncrementTimeserStats_Minutes(int timeser,int additionalMinutes) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		// Minutes are added as given, with no check on sign or size.
		currentGame.timeserStats[timeser-1].numMinutesOnTimeser+=additionalMinutes;
	}

	public static void IncrementTimeserStats_Attempts(int timeser) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		currentGame.timeserStats[timeser-1].attempts++;
	}

	public static void IncrementTimeserStats_Challenges(int timeser) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;

		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		currentGame.timeserStats[timeser-1].challenges++;
	}

	public static bool GetTimeserStats_Finished(int timeser) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;

		if(!GameInPlay()) return(false);
		// Any stored value above 0 counts as finished.
		return(currentGame.timeserStats[timeser-1].finished > 0);
	}

	public static void SetTimeserStats_Finished(int timeser) {
		if(timeser < 1)  timeser=1;
		if(timeser > 12) timeser=12;
		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		currentGame.timeserStats[timeser-1].finished = 1;
	}

	public static bool GetTimeserStats_Skip(int timeser) {
		// Skip accessors clamp to 2-12, so timeser 1 can never be read or marked as skipped.
		if(timeser < 2)  timeser=2;
		if(timeser > 12) timeser=12;

		if(!GameInPlay()) return(false);
		return(currentGame.timeserStats[timeser-1].skip > 0);
	}

	public static void SetTimeserStats_Skip(int timeser,bool skip) {
		if(timeser < 2)  timeser=2;
		if(timeser > 12) timeser=12;
		if(GameInPlay() == false)
			return;
		if(GB.updateFile == false)
			return;
		// Stored as 0 or 1 so the file holds a plain integer.
		currentGame.timeserStats[timeser-1].skip = ((skip==false) ? 0 : 1);
	}

	//teacher intervention
	public static bool IsRepeat() {
		if(!GameInPlay()) return(false);
		return(currentGame.repeat == 1);
	}

	/// <summary>
	/// Does not check GB.updateFile.
	/// </summary>
	public static void SetRepeat(bool repeat) {
		if(GameInPlay() == false)
			return;
		currentGame.repeat = ((repeat==false) ? 0 : 1);
	}

	//without repeat taken into account, the boss battle currently underway is on basket n
	public static int GetRepeatBasketMarker() {
		// Returns 1 when no game is loaded, matching the lowest basket number.
		if(!GameInPlay()) return(1);
		return(currentGame.repeatBasketMarker);
	}

	//if the above is actually a mini boss, this is 1, 2, E1, or E2 (beat 1 cleared, just started beat 2, clearing out E1 flag-burn, or E2)
	public static int GetRepeatMiniBossMarker() {
		if(!GameInPlay()) return(0);
		return(currentGame.repeatMiniBossMarker);
	}

	//the timeser to play the flag-burn repeats on
	public static int GetRepeatTimeser() {
		if(!GameInPlay()) return(2);
		return(currentGame.repeatTimeser);
	}

	/// <summary>
	/// The value is stored unclamped.
	/// </summary>
	public static void SetRepeatTimeser(int repeatTimeser) {
		if(GameInPlay() == false)
			return;
		currentGame.repeatTimeser = repeatTimeser;
	}

	//'n' being baskets 0,1,2,3.  Returns timesees to pass off at that basket #
	public static int GetRepeatTimesee(int battleRoomIdx) {
		// repeatBasketMarker must be 1-4 and battleRoomIdx 0-2, or the table lookup throws. With
		// no game in play it returns 2.
		if(!GameInPlay()) return(2);
		return(repeatTimeseeOrderByBasket[currentGame.repeatBasketMarker-1,battleRoomIdx]);
	}

	public static void SetRepeatTimesee(int repeatTimesee,bool _repeat) {
   	    // Clamps to 1-12 and stores 0 or 1. Unlike most setters, it does not check GB.updateFile.
   	    if(!GameInPlay())  return;
   	    if(repeatTimesee < 1)  repeatTimesee=1;
		if(repeatTimesee > 12) repeatTimesee=12;
		currentGame.repeatTimesee[repeatTimesee-1] = ((_repeat==false) ? 0 : 1);
	}

	/// <summary>
	/// Rebuilds the repeat position from how many timesees are flagged for repeat, so a restarted
	/// game resumes at the right basket. currentGame must be non-null.
	/// </summary>
	public static void ComputeRepeatMarkers() {
		//used when a game is loaded, to follow along as the user plays through the intended repeats
		int szRepeats=0;
		for(int i=0;i<12;i++) {
			if(currentGame.repeatTimesee[i] == 1) {
				szRepeats++;
			}
		}
		if(currentGame.repeat > 0 && szRepeats > 0) {
			//recalc currentGame.repeatBasketMarker and Mini (for restarting games)
			currentGame.repeatBasketMarker	=4-(szRepeats-1)/3;
			currentGame.repeatMiniBossMarker=1-(szRepeats-(5-currentGame.repeatBasketMarker)*3);

			// This replaces the whole basket table and the passed-off list with freshly shuffled
			// values.
			Populate_repeatTimeseeOrderByBasket(szRepeats);
			//the basket boss asks all three: the slots the repeats leave empty take timesees that were passed off
			for(int i=0;i<3;i++) {
				// With 5 repeats, basket 3 gets only two of them, so its empty slot 0 is filled
				// with a random timesee that is not being repeated.
				if(repeatTimeseeOrderByBasket[currentGame.repeatBasketMarker-1,i] == 0)
					repeatTimeseeOrderByBasket[currentGame.repeatBasketMarker-1,i]=GetRandomRepeatTimeseeThatWasPassedOff();
			}
		}
	}

	/// <summary>
	/// Returns 2 with no game in play and -1 when nothing was passed off. The list must already be
	/// built by Populate_repeatTimeseeOrderByBasket.
	/// </summary>
	public static int GetRandomRepeatTimeseeThatWasPassedOff() {
		if(!GameInPlay()) return(2);
		int len=repeatTimeseeThatWasPassedOff.Count;
		if(len == 0) return(-1);
		return((int)repeatTimeseeThatWasPassedOff[UnityEngine.Random.Range(0,len)]);
	}

	//for the order of the ordered list of ten bosses besides first & second, read from file
	public static int GetTimeserOrderForMap(int idx) {
		// The index is clamped to the ten order positions, so -1 reads entry 0 and 12 reads entry
		// 9.
		if(idx < 0) idx=0;
		if(idx > 9) idx=9;
		if(!GameInPlay()) return(0);
		return(currentGame.timeserOrder[idx]);
	}

	public static void SetTimeserOrderForMap(int idx,int timeser) {
		if(idx < 0)  idx=0;
		if(idx > 9)  idx=9;
		// Order entries are clamped to 2-12, which keeps timeser 1 out of the ordered list.
		if(timeser < 2)  timeser=2;
		if(timeser > 12) timeser=12;
		if(GameInPlay() == false)
			return;
		currentGame.timeserOrder[idx] = timeser;
	}

	/// <summary>
	/// A game's own base answer time wins; otherwise the default 3.75 is used.
	/// </summary>
	public static float GetBaseAnswerTime() {
		if(GameInPlay())
			return(currentGame.baseAnswerTime);
		else
			return(3.75f);
	}

	//used for quick access to images instead of having to call a function in OptionsSlider_script
	public static bool IsWidescreen() {
		// Reads the loaded game's options, or the pre-game options when no game is loaded.
		if(currentGame != null) return(currentGame.options.aspect == 1);
		else return(preGameOptions.aspect == 1);
	}

	//used for quick access to anim type instead of having to call a function in OptionsSlider_script
	public static bool IsCurrentCameraEasy() {
		if(currentGame != null) return(currentGame.options.camera == 0);
		else                    return(preGameOptions.camera == 0);
	}

	//used for quick & lazy access to the GameOptions
	public static GameOptions GetCurrentOptions() {
		if(currentGame != null)
			return(currentGame.options);
		else
			return(preGameOptions);
	}

	/// <summary>
	/// Resets whichever options are active, then flushes. The flush saves only if a game is in
	/// play.
	/// </summary>
	public static void ResetCurrentOptions() {
		if(currentGame != null)
			currentGame.options = new GameOptions();
		else
			preGameOptions = new GameOptions();
		FlushCurrentGame();
	}

	public static void CopyGameOptionsToPreGameOptions() {
		if(currentGame != null) {
			// Built through the GameOptions copy constructor, so the pre-game options carry the
			// game's choices after it closes.
			preGameOptions=new GameOptions(currentGame.options);
		}
	}



	/// <summary>
	/// Does nothing online, where games come from LoadHomeGame instead.
	/// </summary>
	public static void LoadGame(string pathAndFilename) {
		if(GB.online) return;
		// Closing first writes the previous game back to its own path before the new path replaces
		// it.
		CloseGame();
		bool gameRead=false;
		try {
			// The path is recorded before parsing. If parsing throws, the catch clears it again.
			currentPathAndFilename=string.Copy(pathAndFilename);
			StreamReader reader = File.OpenText( pathAndFilename );
			string fileFormatString = reader.ReadLine();
			// Format 3 layout, one value per line: name, student, seven options, then for each of
			// 12 timesers four stats and 36 fact-pair values, then checkpoint, lock, world,
			// repeat, repeat timeser and 12 repeat flags.
			if(fileFormatString == "TAFileIOVersion0x0003") {
				string gameNameString=reader.ReadLine();

				currentGame=new GameFileContents(gameNameString);
				currentGame.studentName											= reader.ReadLine();
				currentGame.options.resX										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.resY										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.window										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.aspect										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.camera										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.volume										= (float)(System.Convert.ToDouble(reader.ReadLine()));
				currentGame.options.brightness									= (float)(System.Convert.ToDouble(reader.ReadLine()));
				for(int i=0;i<12;i++) {
					currentGame.timeserStats[i].numMinutesOnTimeser				= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].attempts						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].challenges						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].finished						= System.Convert.ToInt32(reader.ReadLine());
					// Format 3 stores no skip, so every timeser starts unskipped.
					currentGame.timeserStats[i].skip							= 0;
					for(int j=0;j<12;j++) {
						currentGame.factPairs[i,j].attempts						= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].successes					= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].completed					= System.Convert.ToInt32(reader.ReadLine());
					}
				}
				currentGame.whichCheckpointReached								= System.Convert.ToInt32(reader.ReadLine());
				// The stored lock is read only to keep the reader on the right line, then
				// overwritten with 0.
				currentGame.levelLock											= System.Convert.ToInt32(reader.ReadLine());

				currentGame.levelLock											= 0;

				currentGame.currentWorld										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeat												= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeatTimeser										= System.Convert.ToInt32(reader.ReadLine());
				int szRepeats=0;
				for(int i=0;i<12;i++) {
					currentGame.repeatTimesee[i]							    = System.Convert.ToInt32(reader.ReadLine());
					if(currentGame.repeatTimesee[i] > 0) {
						szRepeats++;
					}
				}
				// Repeat markers are recomputed only when repeat mode is on and at least one
				// timesee is flagged.
				if(currentGame.repeat > 0 && szRepeats > 0) ComputeRepeatMarkers();

				//current hardcoded order of ordered list of bosses in net version of the game.		
				currentGame.timeserOrder[0]   = 2;
				currentGame.timeserOrder[1]   = 3;
				currentGame.timeserOrder[2]   = 4;
				currentGame.timeserOrder[3]   = 5;
				currentGame.timeserOrder[4]   = 6;
				currentGame.timeserOrder[5]   = 7;
				currentGame.timeserOrder[6]   = 8;
				currentGame.timeserOrder[7]   = 9;
				currentGame.timeserOrder[8]   = 11;
				currentGame.timeserOrder[9]   = 12;

				currentGame.baseAnswerTime=3.75F;
			} else if(fileFormatString == "TAFileIOVersion0x0004") {
				string gameNameString=reader.ReadLine();

				currentGame=new GameFileContents(gameNameString);
				currentGame.studentName											= reader.ReadLine();
				currentGame.options.resX										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.resY										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.window										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.aspect										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.camera										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.volume										= (float)(System.Convert.ToDouble(reader.ReadLine()));
				currentGame.options.brightness									= (float)(System.Convert.ToDouble(reader.ReadLine()));
				for(int i=0;i<12;i++) {
					currentGame.timeserStats[i].numMinutesOnTimeser				= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].attempts						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].challenges						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].finished						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].skip							= System.Convert.ToInt32(reader.ReadLine());
					for(int j=0;j<12;j++) {
						currentGame.factPairs[i,j].attempts						= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].successes					= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].completed					= System.Convert.ToInt32(reader.ReadLine());
					}
				}
				currentGame.whichCheckpointReached								= System.Convert.ToInt32(reader.ReadLine());
				currentGame.levelLock											= System.Convert.ToInt32(reader.ReadLine());

				currentGame.levelLock											= 0;

				
				currentGame.currentWorld										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeat												= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeatTimeser										= System.Convert.ToInt32(reader.ReadLine());
				int szRepeats=0;
				for(int i=0;i<12;i++) {
					currentGame.repeatTimesee[i]							    = System.Convert.ToInt32(reader.ReadLine());
					if(currentGame.repeatTimesee[i] > 0) {
						szRepeats++;
					}
				}
				if(currentGame.repeat > 0 && szRepeats > 0) ComputeRepeatMarkers();

				for(int i=0;i<10;i++) {
					currentGame.timeserOrder[i]								    = System.Convert.ToInt32(reader.ReadLine());
				}

				currentGame.baseAnswerTime=3.75f;
			} else if(fileFormatString == "TAFileIOVersion0x0005") {
				string gameNameString=reader.ReadLine();

				currentGame=new GameFileContents(gameNameString);
				currentGame.studentName											= reader.ReadLine();
				currentGame.options.resX										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.resY										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.window										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.aspect										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.camera										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.options.volume										= (float)(System.Convert.ToDouble(reader.ReadLine()));
				currentGame.options.brightness									= (float)(System.Convert.ToDouble(reader.ReadLine()));
				for(int i=0;i<12;i++) {
					currentGame.timeserStats[i].numMinutesOnTimeser				= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].attempts						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].challenges						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].finished						= System.Convert.ToInt32(reader.ReadLine());
					currentGame.timeserStats[i].skip							= System.Convert.ToInt32(reader.ReadLine());
					for(int j=0;j<12;j++) {
						currentGame.factPairs[i,j].attempts						= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].successes					= System.Convert.ToInt32(reader.ReadLine());
						currentGame.factPairs[i,j].completed					= System.Convert.ToInt32(reader.ReadLine());
					}
				}
				currentGame.whichCheckpointReached								= System.Convert.ToInt32(reader.ReadLine());
				currentGame.levelLock											= System.Convert.ToInt32(reader.ReadLine());
				currentGame.currentWorld										= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeat												= System.Convert.ToInt32(reader.ReadLine());
				currentGame.repeatTimeser										= System.Convert.ToInt32(reader.ReadLine());
				int szRepeats=0;
				for(int i=0;i<12;i++) {
					currentGame.repeatTimesee[i]							    = System.Convert.ToInt32(reader.ReadLine());
					// Flags other than 0 and 1 are reset to 0, so a stored 2 counts as not
					// repeated.
					if(currentGame.repeatTimesee[i] != 1 && currentGame.repeatTimesee[i] != 0) {
						currentGame.repeatTimesee[i] = 0;
					}
					if(currentGame.repeatTimesee[i] > 0) {
						szRepeats++;
					}
				}
				if(currentGame.repeat > 0 && szRepeats > 0) ComputeRepeatMarkers();

				for(int i=0;i<10;i++) {
					currentGame.timeserOrder[i]								    = System.Convert.ToInt32(reader.ReadLine());
				}
				currentGame.baseAnswerTime =(float)(System.Convert.ToDouble(reader.ReadLine()));
			}
			// A free copy always starts in world 0, and a pilot copy does so once expired. A full
			// copy keeps the stored world.
			if(GB.gameVersion == GB.GameVersionEnum.FULL) {
			} else if(GB.gameVersion == GB.GameVersionEnum.PILOT) {
				if(GB.ExpiredVersion()) {
					currentGame.currentWorld = 0;
				}
			} else if(GB.gameVersion == GB.GameVersionEnum.FREE) {
				currentGame.currentWorld = 0;
			}

			reader.Close();
			gameRead=true;

			// Starts the clock for the minutes reported by UploadWhenSaved.
			startGameTime=Time.time;
			if(GB.pingHome) {
				s_fileIO_script.StartCoroutine("UploadWhenLoaded");
			}

		} catch {
			if(!gameRead) {
				currentGame=null;
				currentPathAndFilename=null;
			}
			GB.Err(1,"could not load game [" + pathAndFilename + "]");
		}
	}

	//used for flag bosses
	protected static void Populate_repeatTimeseeOrderByBasket(int repeatCount) {
		repeatTimeseeOrderByBasket=new int[4,3];
		repeatTimeseeThatWasPassedOff = new ArrayList();

		//start with all of the spaghetti linked list repeats, then randomly choose three at a time
		ArrayList availableRepeatTimesees = new ArrayList();
		for(int i=0;i<12;i++) {
			if(currentGame.repeatTimesee[i] == 1) {
				availableRepeatTimesees.Add(i+1);
			} else {
				repeatTimeseeThatWasPassedOff.Add(i+1);
			}
		}

		//down to upper-left means right to left, bottom to top
		int idxBasket = 3;
		int idxTimesee= 2;
		for(int dummy=0;dummy<repeatCount;dummy++) {
			int availableRepeatTimeseesSize=availableRepeatTimesees.Count;
			int randIdx=UnityEngine.Random.Range(0,availableRepeatTimeseesSize);

			repeatTimeseeOrderByBasket[idxBasket,idxTimesee]=(int)availableRepeatTimesees[randIdx];
			availableRepeatTimesees.RemoveAt(randIdx);
			idxTimesee--;
			if(idxTimesee < 0) {
				idxTimesee=2;
				idxBasket--;
			}
			//keep the indexes in range
			if(idxTimesee < 0) idxTimesee=0;
			if(idxTimesee > 2) idxTimesee=2;
			if(idxBasket  < 0) idxBasket =0;
			if(idxBasket  > 3) idxBasket =3;
		}

	}

	//used for the load-game screen + the slot selector screen
	protected static string ReadJustTheGameName(string pathAndFilename) {
		string gameNameString="";

		try {
			StreamReader reader = File.OpenText( pathAndFilename );
			string fileFormatString = reader.ReadLine();
			if(fileFormatString == "TAFileIOVersion0x0002") {
				gameNameString=reader.ReadLine();
			} else if(fileFormatString == "TAFileIOVersion0x0003") {
				gameNameString=reader.ReadLine();
			} else if(fileFormatString == "TAFileIOVersion0x0004") {
				gameNameString=reader.ReadLine();
			} else if(fileFormatString == "TAFileIOVersion0x0005") {
				gameNameString=reader.ReadLine();
			}

			reader.Close();

		} catch {
			GB.Err(1,"could not load game [" + pathAndFilename + "]");
		}
		return(gameNameString);
	}

	/// <summary>
	/// Does nothing when no game is loaded.
	/// </summary>
	public static void SaveGame() {
		if(currentGame != null) {
			SaveGame(currentPathAndFilename,currentGame);
		}
	}

	public static void SaveGame(bool upload) {
		if(currentGame != null) {
			SaveGame(currentPathAndFilename,currentGame,upload);
		}
	}

	public static void SaveGame(string pathAndFilename,GameFileContents game) {
		SaveGame(pathAndFilename,game,false);
	}

	/// <summary>
	/// Offline, writes the whole game as format 5, one value per line, 530 lines in all. Online, it
	/// uploads the encoded game instead.
	/// </summary>
	public static void SaveGame(string pathAndFilename,GameFileContents game,bool upload) {

		if(!GB.online) {

			//write it
			try {
				StreamWriter writer = File.CreateText( pathAndFilename );
				// Always the newest format. LoadGame's format-5 branch must read the same fields
				// in exactly this order, so the two must change together.
				writer.WriteLine("TAFileIOVersion0x0005");
				writer.WriteLine(game.gameName);
				writer.WriteLine(game.studentName);
				writer.WriteLine(game.options.resX.ToString());
				writer.WriteLine(game.options.resY.ToString());
				writer.WriteLine(game.options.window.ToString());
				writer.WriteLine(game.options.aspect.ToString());
				writer.WriteLine(game.options.camera.ToString());
				writer.WriteLine(game.options.volume.ToString());
				writer.WriteLine(game.options.brightness.ToString());
				for(int i=0;i<12;i++) {
					writer.WriteLine(game.timeserStats[i].numMinutesOnTimeser.ToString());
					writer.WriteLine(game.timeserStats[i].attempts.ToString());
					writer.WriteLine(game.timeserStats[i].challenges.ToString());
					writer.WriteLine(game.timeserStats[i].finished.ToString());
					writer.WriteLine(game.timeserStats[i].skip.ToString());
					for(int j=0;j<12;j++) {
						writer.WriteLine(game.factPairs[i,j].attempts.ToString());
						writer.WriteLine(game.factPairs[i,j].successes.ToString());
						writer.WriteLine(game.factPairs[i,j].completed.ToString());
					}
				}
				writer.WriteLine(game.whichCheckpointReached.ToString());
				writer.WriteLine(game.levelLock.ToString());
				writer.WriteLine(game.currentWorld.ToString());
				writer.WriteLine(game.repeat.ToString());
				writer.WriteLine(game.repeatTimeser.ToString());
				for(int i=0;i<12;i++) {
					writer.WriteLine(game.repeatTimesee[i].ToString());
				}
				for(int i=0;i<10;i++) {
					writer.WriteLine(game.timeserOrder[i].ToString());
				}
				writer.WriteLine(game.baseAnswerTime.ToString());

				writer.Close();
			} catch {
				GB.Err(1,"could not save game [" + pathAndFilename + "]");
			}
			// This runs outside the try, so the permission change is attempted even after a failed
			// write.
			ChmodFile(pathAndFilename);

		} else {

			//upload to net
			if(onlineGameID != "quickplay") {
				SetGame(onlineGameID,game.EncodeToString());
			}

		}

		// The ping-home report goes out only when the caller asked for it and GB.pingHome is set.
		if(upload) {
			if(GB.pingHome) {
				s_fileIO_script.StartCoroutine("UploadWhenSaved");
			}
		}

	}

	/// <summary>
	/// Reports a game start with the escaped registration key. The reply is awaited but not read.
	/// </summary>
	public IEnumerator UploadWhenLoaded() {
		string SwfCheckID="";
		string SwfUrl;

		SwfCheckID=FileIO_script.GetRegistrationKey();
		SwfUrl="http://www.dorverix.example/PilotIDCheck.php?PilotID="+WWW.EscapeURL(SwfCheckID);

		SwfUrl+="&mode=GameStart";

		WWW www = new WWW(SwfUrl);
		yield return www;
	}

	public IEnumerator UploadWhenSaved() {
		string SwfCheckID="";
		string SwfUrl;

		SwfCheckID=FileIO_script.GetRegistrationKey();
		SwfUrl="http://www.dorverix.example/PilotIDCheck.php?PilotID="+WWW.EscapeURL(SwfCheckID);

		SwfUrl+="&mode=GameEnd";

		// The cast applies before dividing, so 185.7 seconds becomes 185 and then 3 whole minutes.
		int minutesLogged = (int) (Time.time-startGameTime)/60;
		SwfUrl += "&LoggedTime=" + WWW.EscapeURL("" + minutesLogged);

		int lowestIncompleteTimeser=GetLowestIncompleteTimeser();
		// Values without a case, such as 1 or 10, add no Timezer parameter.
		switch(lowestIncompleteTimeser) {
		case  2:  SwfUrl+="&Timezer=G2s"; break;
		case  3:  SwfUrl+="&Timezer=G3s"; break;
		case  4:  SwfUrl+="&Timezer=G4s"; break;
		case  5:  SwfUrl+="&Timezer=G5s"; break;
		case  6:  SwfUrl+="&Timezer=G6s"; break;
		case  7:  SwfUrl+="&Timezer=G7s"; break;
		case  8:  SwfUrl+="&Timezer=G8s"; break;
		case  9:  SwfUrl+="&Timezer=G9s"; break;
		case 11:  SwfUrl+="&Timezer=G11s"; break;
		case 12:  SwfUrl+="&Timezer=G12s"; break;
		}
		// When every timeser is done, GetLowestIncompleteTimeser falls back to 2, so the URL
		// carries G2s followed by Finished.
		if(AreAllTimesersCompleted()) {
			SwfUrl += "&Timezer=Finished";
		}

		WWW www = new WWW(SwfUrl);
		yield return www;
	}

	//true when path resolves to an entry below baseDir
	private static bool IsInsideFolder(string baseDir,string path) {
		string fullBase=Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar)+Path.DirectorySeparatorChar;
		string fullPath=Path.GetFullPath(path);
		return(fullPath.StartsWith(fullBase,StringComparison.Ordinal) && fullPath.Length > fullBase.Length);
	}

	/// <summary>
	/// Names that escape the school folder are ignored. Permissions are reapplied even when the
	/// folder already exists.
	/// </summary>
	public static void AddNewClass(string name) {

		if(GB.online) return;

		string path=SavedGamesSchoolDir+name;
		if(!IsInsideFolder(SavedGamesSchoolDir,path)) return;
		if(!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		ChmodDir(path);

	}

	/// <summary>
	/// Nothing moves if the new name already exists. Directory.Move throws if the old folder is
	/// missing, and the exception reaches the caller.
	/// </summary>
	public static void RenameClass(string oldName,string newName) {

		if(GB.online) return;

		string oldPath=SavedGamesSchoolDir+oldName;
		string newPath=SavedGamesSchoolDir+newName;
		if(!IsInsideFolder(SavedGamesSchoolDir,oldPath) || !IsInsideFolder(SavedGamesSchoolDir,newPath)) return;
		if(!Directory.Exists(newPath)) {
			Directory.Move(oldPath,newPath);
		}
		ChmodDir(newPath);

	}

	/// <summary>
	/// Each listed game is deleted first, because the non-recursive Directory.Delete needs an empty
	/// folder.
	/// </summary>
	public static void DeleteClass(string className) {

		if(GB.online) return;

		string path=SavedGamesSchoolDir+className;
		if(!IsInsideFolder(SavedGamesSchoolDir,path)) return;
		if(Directory.Exists(path)) {
			//blow away the games inside,then the directory
			string[] gameNames=GetClassGameNames(className);
			for(int i=0;i<gameNames.Length;i++) {
				DeleteClassGame(className,gameNames[i]);
			}
			Directory.Delete(path);
		}

	}

	/// <summary>
	/// Online this returns a one-element array holding null. Offline it lists the school folder's
	/// subfolders by name, sorted.
	/// </summary>
	public static string[] GetClassNames() {
		string[] outpath=new string[1];

		if(GB.online) return(outpath);

		outpath=Directory.GetDirectories(SavedGamesSchoolDir);
		//trim the prefix off
		for(int i=0;i<outpath.Length;i++) {
			// Every listed path starts with SavedGamesSchoolDir, so cutting its length leaves just
			// the folder name.
			outpath[i]=outpath[i].Substring(SavedGamesSchoolDir.Length);
		}

		//sort
		Array.Sort(outpath);

		return(outpath);

	}

	/// <summary>
	/// Creates the game file first if it is missing, so the load always has a file to read.
	/// </summary>
	public static void LoadClassGame(string className,string gameName) {

		if(GB.online) return;

		// "/" joins class and game on both platforms.
		string pathAndFilename=SavedGamesSchoolDir+className+"/"+gameName;
		if(!IsInsideFolder(SavedGamesSchoolDir,SavedGamesSchoolDir+className) || !IsInsideFolder(SavedGamesSchoolDir+className,pathAndFilename)) return;
		CreateAndSaveNewClassGame(className,gameName); //only if it doesnt exist yet
		LoadGame(pathAndFilename);

	}

	/// <summary>
	/// Both the class folder and the game file must stay inside their parents. An existing file is
	/// left untouched, apart from its permissions.
	/// </summary>
	public static void CreateAndSaveNewClassGame(string className,string gameName) {

		if(GB.online) return;

		string pathAndFilename=SavedGamesSchoolDir+className+"/"+gameName;
		if(!IsInsideFolder(SavedGamesSchoolDir,SavedGamesSchoolDir+className) || !IsInsideFolder(SavedGamesSchoolDir+className,pathAndFilename)) return;
		//if it doesnt yet exist, save a new one, with previous selections (just for fun)
		if(!File.Exists(pathAndFilename)) {
			GameFileContents GFC=new GameFileContents(gameName);
			// A new game starts from the current or pre-game options, with the resolution replaced
			// by the nearest listed one.
			GFC.options=GetCurrentOptions();

			int resX;
			int resY;
			OptionsSlider_script.GetListedResolutionClosestToActual(out resX,out resY);

			GFC.options.resX=resX;
			GFC.options.resY=resY;

			SaveGame(pathAndFilename,GFC);
		}
		ChmodFile(pathAndFilename);

	}

	public static void DeleteClassGame(string className,string gameName) {

		if(GB.online) return;

		string pathAndFilename=SavedGamesSchoolDir+className+"/"+gameName;
		if(!IsInsideFolder(SavedGamesSchoolDir,SavedGamesSchoolDir+className) || !IsInsideFolder(SavedGamesSchoolDir+className,pathAndFilename)) return;
		if(File.Exists(pathAndFilename)) {
			File.Delete(pathAndFilename);
		}

	}

	/// <summary>
	/// Online this returns a one-element array holding null; a class name outside the school folder
	/// returns an empty array.
	/// </summary>
	public static string[] GetClassGameNames(string className) {
		string[] outpath=new string[1];
		if(GB.online) return(outpath);
		string classpath=SavedGamesSchoolDir+className;
		if(!IsInsideFolder(SavedGamesSchoolDir,classpath)) return(new string[0]);
		string[] games=Directory.GetFiles(classpath);

		ArrayList alist=new ArrayList();
		for(int i=0;i<games.Length;i++) {
			// Cutting classpath.Length+1 characters removes the folder and its separator. The
			// macOS folder metadata file is skipped.
			if(games[i].Substring(classpath.Length+1)==".DS_Store") continue;
			alist.Add(games[i].Substring(classpath.Length+1,games[i].Length-classpath.Length-1));
		}
		alist.Sort();

		outpath=new string[alist.Count];
		for(int i=0;i<alist.Count;i++) {
			outpath[i]=(string)alist[i];
		}
		return(outpath);
	}

	/// <summary>
	/// Fills the five slot labels. An empty slot shows "".
	/// </summary>
	public static void PopulateSavedHomeGamesList() {

		if(GB.online) return;

		for(int i=0;i<5;i++) {
			string savedGameName="";
			// Home slots are the files hm0.txt to hm4.txt.
			string pathAndFilename=SavedGamesHomeDir+"hm" + i + ".txt";
			if(File.Exists(pathAndFilename)) {
				savedGameName=ReadJustTheGameName(pathAndFilename);
			}
			ShellControl_script.SavedGamesFinalText[i].guiText.text=savedGameName;
		}

	}

	public static bool AllSlotsFull() {

		if(GB.online) return(false);

		bool foundEmptySlot=false;
		for(int i=0;i<5;i++) {
			string pathAndFilename=SavedGamesHomeDir+"hm" + i + ".txt";
			if(!File.Exists(pathAndFilename)) {
				foundEmptySlot=true;	
			}
		}
		// True only when all five slot files exist. Online it is always false.
		return(!foundEmptySlot);

	}

	/// <summary>
	/// Returns the first missing slot, or -1 when all five exist. Online it is always 0.
	/// </summary>
	public static int FindNextOpenSlot() {
		if(GB.online) return(0);

		for(int i=0;i<5;i++) {
			string pathAndFilename=SavedGamesHomeDir+"hm" + i + ".txt";
			if(!File.Exists(pathAndFilename)) {
				return(i);
			}
		}
		return(-1);
	}

	public static void DeleteHomeGame(int slotIdx) {
		if(GB.online) return;
		if(slotIdx < 0 || slotIdx > 4) return;
		string pathAndFilename=SavedGamesHomeDir+"hm" + slotIdx + ".txt";
		if(File.Exists(pathAndFilename)) {
			File.Delete(pathAndFilename);
		}
	}

	/// <summary>
	/// Writes a fresh game into the slot, replacing any file already there.
	/// </summary>
	public static void SaveNewHomeGame(int slotIdx,string name) {

		if(GB.online) return;

		if(slotIdx < 0 || slotIdx > 4) return;
		string pathAndFilename=SavedGamesHomeDir+"hm" + slotIdx + ".txt";

		GameFileContents GFC=new GameFileContents(name);
		GFC.options=GetCurrentOptions();

		int resX;
		int resY;
		OptionsSlider_script.GetListedResolutionClosestToActual(out resX,out resY);

		GFC.options.resX=resX;
		GFC.options.resY=resY;

		SaveGame(pathAndFilename,GFC);
		ChmodFile(pathAndFilename);

	}

	public static void LoadHomeGame(int slotIdx) {
		// Online the slot index is ignored. The game fetched at startup is decoded, and its window
		// option is forced to 1.
		if(GB.online) {
			currentGame=new GameFileContents("web game");
			currentGame.DecodeFromString(encodedOnlineGameString);
			currentGame.options.window = 1;
			return;
		}
		if(slotIdx < 0 || slotIdx > 4) return;
		string pathAndFilename=SavedGamesHomeDir+"hm" + slotIdx + ".txt";
		LoadGame(pathAndFilename);
	}

	/// <summary>
	/// Appends to the status file that SynchronousAwake emptied. It has no catch, so a write
	/// failure reaches the caller.
	/// </summary>
	public static void ErrOut(string message) {

		if(GB.online) return;

		StreamWriter writer = File.AppendText( ErrorFile );
		writer.WriteLine(message);
		writer.Close();
		ChmodFile(ErrorFile);

	}

	//escapes a value that goes between double quotes in a process argument string
	static string EscapeQuotedArg(string arg) {
		if(arg == null) return("");
		return(arg.Replace("\\","\\\\").Replace("\"","\\\""));
	}

	/// <summary>
	/// macOS only. It starts chmod recursively with 775 on the save root and does not wait for it.
	/// </summary>
	public static void Chmod() {

		if(GB.online) return;
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
			System.Diagnostics.Process.Start("chmod", " -R 775 \"" + EscapeQuotedArg(macSaveDir) + "\"");
		}

	}

	public static void ChmodDir(string dir) {

		if(GB.online) return;
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
			// Directories get 777 and files get 666, each through a separate process that isn't
			// waited on.
			System.Diagnostics.Process.Start("chmod", " 777 \"" + EscapeQuotedArg(dir) + "\"");
		}

	}

	public static void ChmodFile(string file) {

		if(GB.online) return;
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
			System.Diagnostics.Process.Start("chmod", " 666 \"" + EscapeQuotedArg(file) + "\"");
		}

	}

	/// <summary>
	/// Offline, students may create games unless the school options file says no. A missing file
	/// allows it.
	/// </summary>
	public static bool CanStudentsCreateGames() {

		if(GB.online) return(false);

		string pathAndFilename=SavedGamesSchoolDir+"SchoolOptions.txt";
		if(!File.Exists(pathAndFilename)) return(true);

		bool canCreate=true;
		try {
			StreamReader reader = File.OpenText( pathAndFilename );
			string fileFormatString = reader.ReadLine();
			if(fileFormatString == "TAAdminOptionsVersion0x0002") {
				string optionsString=reader.ReadLine();
				int len=optionsString.Length;
				// The second-to-last character of the options line decides; "…01" denies. A line
				// shorter than two characters throws, is reported, and the answer stays true.
				if(optionsString[len-2] == '0') {
					canCreate=false;
				}
			}
			reader.Close();
		} catch {
			GB.Err(1,"could not open [" + pathAndFilename + "]");
		}
		return(canCreate);
	}

	/// <summary>
	/// Bytes 6-15 of UtilData.bin hold the key. Online a fixed string is returned.
	/// </summary>
	public static string GetRegistrationKey() {

		if(GB.online) return("000000000");

		byte[] utilData;
		LoadUtilData(out utilData);
		string key="";
		bool foundNonZero=false;
		if(utilData.Length >= 16) {
			// Zero bytes before the first nonzero byte become '0', and later zero bytes are
			// dropped. So 0,0,'A','B',0,'C' gives "00ABC".
			for(int i=6;i<16;i++) {
				char c=(char)utilData[i];
				if(c == 0) {
					if(!foundNonZero) {
						key += '0';
					}
				} else {
					key += c;
					foundNonZero=true;
				}
			}
		}
		return(key);
	}

	public static void SetRegistrationKey(string key) {

		if(GB.online) return;
		// Only ten-character keys are stored; any other length is ignored.
		if(key.Length != 10) return;

		byte[] utilData;
		LoadUtilData(out utilData);
		if(utilData.Length >= 16) {
			for(int i=0;i<10;i++) {
				// Each char is cast to a byte, keeping only its low 8 bits.
				utilData[i+6]=(byte)key[i];
			}
		}
		// Saved even when fewer than 16 bytes were read, in which case the unchanged data is
		// written back.
		SaveUtilData(utilData);
	}

	public static int GetVersionOptionOnFile() {

		if(GB.online) return(0);

		byte[] utilData;
		LoadUtilData(out utilData);
		// Bit 0 of byte 0 is the version option.
		if((utilData[0] & 1) == 0) return(0);
		return(1);
	}

	public static void SetVersionOptionOnFile(int i) {

		if(GB.online) return;

		byte[] utilData;
		LoadUtilData(out utilData);
		if(i == 0) {
			// ANDing with 254 clears bit 0 and keeps the other flags.
			utilData[0] &= 254;
		} else {
			utilData[0] |= 1;
		}
		SaveUtilData(utilData);
	}

	public static int GetPingModeOnFile() {

		if(GB.online) return(0);

		byte[] utilData;
		LoadUtilData(out utilData);
		// Bit 1 of byte 0 is the ping mode.
		if((utilData[0] & 2) == 0) return(0);
		return(1);
	}

	public static bool IsExpirationDatePassed() {
		// Only a negative count counts as expired, so a count of 0 still plays.
		if(DemoDaysRemaining() < 0)
			return(true);
		else
			return(false);
	}

	public static int TotalDemoDays() {

		if(GB.online) return(0);

		byte[] utilData;
		LoadUtilData(out utilData);
		int totalDays=30;
		if(utilData.Length >= 16) {
			// Bytes 4 and 5 form a little-endian count: byte 4 = 144 and byte 5 = 1 give 400. The
			// default 30 applies only when fewer than 16 bytes were read.
			totalDays=utilData[5]*256+utilData[4];
		}
		return(totalDays);
	}

	public static int DemoDaysRemaining() {

		// Online the answer comes from the access level or the server's expiry, with no local file
		// involved.
		if(GB.online) {
			// Quickplay and free games report -1, so IsExpirationDatePassed treats them as
			// expired.
			if(onlineGameID == "quickplay") return(-1);
			if(onlineGameType == "free") return(-1);
			if(onlineGameType == "permanent") return(1);

			string expirationDate=GetExpirationDate(onlineGameID);
			if(expirationDate == "") return(1);
			if(expirationDate == "0") return(1);
			if(expirationDate == "never") return(2);

			double expirationSeconds=0;
			try {
				expirationSeconds=System.Convert.ToDouble(expirationDate);
			} catch(FormatException) {
			}
			// A reply that doesn't parse as a number leaves 0 and is treated as not expiring.
			if(expirationSeconds == 0) return(1);

			DateTime beginTime=new DateTime(1970,1,1,0,0,0);
			DateTime expirationTime=beginTime.AddSeconds(expirationSeconds);
			TimeSpan remaining=expirationTime.Subtract(DateTime.UtcNow);
			// TimeSpan.Days truncates toward zero, so an expiry 12 hours ago gives 0 and is not
			// yet treated as passed.
			return(remaining.Days);
		}
		// Offline, the remaining days are the total demo days minus the days since install.
		return(TotalDemoDays()-DaysSinceInstall());
	}

	public static int DaysSinceInstall() {

		if(GB.online) return(0);

		byte[] utilData;
		LoadUtilData(out utilData);
		// Byte 1 is the month, byte 2 the day and byte 3 the year minus 2000. All three zero means
		// no install date, giving 10000 days.
		if(utilData[1] == 0 && utilData[2] == 0 && utilData[3] == 0) return(10000);

		// The bytes must form a valid date, or the DateTime constructor throws to the caller.
		DateTime installDate=new DateTime(2000+utilData[3],utilData[1],utilData[2]);
		return((DateTime.Today-installDate).Days);
	}

	protected static void SaveUtilData(byte[] data) {

		if(GB.online) return;

		try {
			// OpenOrCreate doesn't truncate, so writing fewer bytes than the file holds leaves its
			// tail unchanged.
			FileStream stream = new FileStream(SaveDir + "UtilData.bin", FileMode.OpenOrCreate);
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(data);
			writer.Close();
			stream.Close();
		} catch {
			GB.Err(1,"could not write to UtilData.bin");
		}
	}

	protected static void LoadUtilData(out byte[] data) {

		// Starts as 16 zero bytes, which is what callers see online or when the file can't be
		// read. A shorter file yields a shorter array, so callers that index without a length
		// check need at least one byte.
		data=new byte[16];
		if(GB.online) return;

		try {
			FileStream stream = new FileStream(SaveDir + "UtilData.bin", FileMode.Open);
			BinaryReader reader = new BinaryReader(stream);
			data=reader.ReadBytes(16);
			reader.Close();
			stream.Close();
		} catch {
			GB.Err(1,"could not read from UtilData.bin");
		}
	}

}
