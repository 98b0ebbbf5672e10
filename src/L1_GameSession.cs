using UnityEngine;
using System.IO;

/// <summary>
/// The player's game: its play level and its session data, which it loads from and saves to the
/// game file Application.dataPath/SavedGames/game.txt (XML, or the older fixed-width format when
/// the text does not start with '<'), and the begin and end messages that it sends to the game
/// server when there is one.
///
/// The game server's address is the environment variable TA_GAME_SERVER (for example
/// http://127.0.0.1:8040, where the stand-in stubs/GameServer listens); without it the game runs
/// offline. The game is named to the server by the environment variable TAStudentID.
///
/// Each DoFrame_ method returns 0 while working, 1 when done and 2 when it failed.
/// </summary>
internal class L1_GameSession
{
       /// <summary>
       /// The game version, as GB.GameVersionEnum numbers them: FULL 0, PILOT 1, FREE 2.
       /// </summary>
       public int playLevel;
       public L1_SessionDataType sessionData;

       protected string gameFilename;
       protected string serverURL;
       protected string gameID;
       protected LU_InternetGET request;
       protected bool populated;

       public L1_GameSession()
       {
              gameFilename = Application.dataPath + "/SavedGames/game.txt";
              serverURL = System.Environment.GetEnvironmentVariable("TA_GAME_SERVER");
              gameID = System.Environment.GetEnvironmentVariable("TAStudentID");
              if (gameID == null) gameID = "";
              request = null;
              populated = false;
              playLevel = 2;

              // Every table is indexed from 0 for timeser 1.
              sessionData.factPairs = new L1_FactPairStatsType[12, 12];
              sessionData.timeserStats = new L1_TimeserStatsType[12];
              sessionData.repeatTimesee = new int[12];
              sessionData.timeserOrder = new int[10];
       } // end L1_GameSession()

       /// <summary>
       /// Online, the game server tells the access level of the game ("full" is the full game);
       /// offline, and when the server does not answer, the game is the free version.
       /// </summary>
       public int DoFrame_GetPlayLevel()
       {
              LM_Global.online = (serverURL != null && serverURL != "");
              if (!LM_Global.online) return 1;

              int retVal = DoFrame_Request("GetGameAccessLevel");
              if (retVal == 0) return 0;
              if (retVal == 1 && request.www.text == "full") playLevel = 0;
              request = null;
              return 1;
       } // end DoFrame_GetPlayLevel()

       /// <summary>
       /// The codec writes only the fields that it finds, so the defaults go in first. Without a
       /// game file the game is a new one, holding the defaults; a game file that the codec cannot
       /// read (malformed XML, an invalid SDB) fails the load, so that the save does not replace it.
       /// </summary>
       public int DoFrame_LoadGame()
       {
              PopulateDefaultGame();
              if (!File.Exists(gameFilename)) return 1;

              string text;
              try
              {
                     text = File.ReadAllText(gameFilename).Trim();
              }
              catch (System.Exception e)
              {
                     LM_ErrorManager.Error("L1_GameSession", "cannot read " + gameFilename + ": " + e.Message);
                     return 2;
              }

              if (text.StartsWith("<")) return L1_GameSession_Codec.ImportXML(text, ref sessionData) ? 1 : 2;
              return L1_GameSession_Codec.ImportSDB(text, ref sessionData) ? 1 : 2;
       } // end DoFrame_LoadGame()

       public int DoFrame_SaveGame()
       {
              try
              {
                     Directory.CreateDirectory(Path.GetDirectoryName(gameFilename));
                     File.WriteAllText(gameFilename, L1_GameSession_Codec.ExportXML(sessionData));
              }
              catch (System.Exception e)
              {
                     LM_ErrorManager.Error("L1_GameSession", "cannot write " + gameFilename + ": " + e.Message);
                     return 2;
              }
              return 1;
       } // end DoFrame_SaveGame()

       public int DoFrame_SendStartMessageToServer()
       {
              return DoFrame_Message("MarkBegin");
       } // end DoFrame_SendStartMessageToServer()

       public int DoFrame_SendEndMessageToServer()
       {
              return DoFrame_Message("MarkEnd");
       } // end DoFrame_SendEndMessageToServer()

       /// <summary>
       /// The game of a new player: timesers 1 and 10 count as finished and the others come in the
       /// order 2 to 9, 11, 12; fullscreen, easy camera, full volume, 3.75 seconds to answer. It is
       /// filled in once per session: the load does it before reading the game file, and later
       /// calls keep the loaded game.
       /// </summary>
       public void PopulateDefaultGame()
       {
              if (populated) return;
              populated = true;

              sessionData.options.resIdx = 0;
              sessionData.options.windowed = false;
              sessionData.options.easyCamera = true;
              sessionData.options.volume = 1.0f;
              sessionData.options.brightness = 0.0f;
              sessionData.timeserStats[0].finished = true;
              sessionData.timeserStats[9].finished = true;
              sessionData.timeserOrder = new int[] { 2, 3, 4, 5, 6, 7, 8, 9, 11, 12 };
              sessionData.whichCheckpointReached = 0;
              sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.CELL;
              sessionData.repeat = false;
              sessionData.repeatTimeser = 2;
              sessionData.baseAnswerTime = 3.75f;
       } // end PopulateDefaultGame()

       protected int DoFrame_Message(string action)
       {
              int retVal = DoFrame_Request(action);
              if (retVal > 0) request = null;
              return retVal;
       } // end DoFrame_Message()

       /// <summary>
       /// Sends GAction=action for this game to the game server, once, and reports its progress.
       /// </summary>
       protected int DoFrame_Request(string action)
       {
              if (request == null)
              {
                     request = new LU_InternetGET(serverURL + "/Online/OnlineGIO.php?GAction=" + action + "&gID=" + WWW.EscapeURL(gameID));
              }
              return request.DoFrame();
       } // end DoFrame_Request()
} // end class L1_GameSession
