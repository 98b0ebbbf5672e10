using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

// FileIO_script driven as the shell and the levels drive it, on a data folder made here: home
// games in five slots, classes and their games, the level a game's progress names, and the online
// game kept by the game-server stand-in.
[Collection("Engine")]
public class FileIOTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own root under the temp
    /// folder.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "FileIOTests-" + Guid.NewGuid());

    // FileIO_script keeps its files in dataPath/../../TimezAttackData.
    string SavedGames { get { return Path.Combine(root, "TimezAttackData", "SavedGames"); } }

    void StartFileIO(bool online)
    {
        PlayerLoop.Reset();
        PlayerLoop.ThrowErrors = true;
        Application.dataPath = Path.Combine(root, "App", "Data");
        Directory.CreateDirectory(Application.dataPath);
        GB.online = online;
        GB.pingHome = false;  // no UtilData.bin: GB.Awake reads ping mode off
        // With updateFile on, progress changes are written to the save.
        GB.updateFile = true;
        GB.debugBuild = false;
        GB.gameVersion = GB.GameVersionEnum.FULL;
        // Five GUIText objects, one per home slot, named SavedGamesFinalText0 to 4;
        // PopulateSavedHomeGamesList fills their text, empty for a free slot.
        for (int i = 0; i < 5; i++) new GameObject("SavedGamesFinalText" + i).AddComponent<GUIText>();
        ShellControl_script.SynchronousAwake();
        FileIO_script.SynchronousAwake();
    }

    // The AGG stand-in reads the process environment, which Environment.SetEnvironmentVariable
    // does not change on Linux.
    [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
    [DllImport("libc")] static extern int unsetenv(string name);

    /// <summary>
    /// A null hosts value removes the variable. A string value sets it in both the .NET view and
    /// the process environment, so the two stay the same.
    /// </summary>
    static void SetHosts(string hosts)
    {
        Environment.SetEnvironmentVariable("TA_HOSTS", hosts);
        if (hosts == null) unsetenv("TA_HOSTS");
        else setenv("TA_HOSTS", hosts, 1);
    }

    /// <summary>
    /// Called by xUnit after each test, including one that failed partway, so the statics it resets
    /// do not carry into the next test.
    /// </summary>
    public void Dispose()
    {
        GB.online = false;
        GB.gameVersion = GB.GameVersionEnum.FULL;
        if (Directory.Exists(root)) Directory.Delete(root, true);
    }

    [Fact]
    public void ANewHomeGameIsSavedListedAndLoadedBackWithItsProgress()
    {
        StartFileIO(false);
        // In an empty folder the first open slot is 0.
        int slot = FileIO_script.FindNextOpenSlot();
        Assert.Equal(0, slot);
        FileIO_script.SaveNewHomeGame(slot, "Ann");
        FileIO_script.PopulateSavedHomeGamesList();
        Assert.Equal("Ann", ShellControl_script.SavedGamesFinalText[0].guiText.text);
        Assert.Equal("", ShellControl_script.SavedGamesFinalText[1].guiText.text);

        FileIO_script.LoadHomeGame(slot);
        // Fact pairs and timesers are passed one-based; the file keeps them in zero-based arrays,
        // so (3, 7) lands in factPairs[2, 6] and timeser 3 in timeserStats[2].
        FileIO_script.IncrementFactPair_Attempts(3, 7);
        FileIO_script.IncrementFactPair_Attempts(3, 7);
        FileIO_script.IncrementFactPair_Successes(3, 7);
        FileIO_script.SetFactPair_Completed(3, 7);
        FileIO_script.IncrementTimeserStats_Minutes(3, 12);
        FileIO_script.IncrementTimeserStats_Attempts(3);
        FileIO_script.IncrementTimeserStats_Challenges(3);
        FileIO_script.SetTimeserStats_Finished(3);
        FileIO_script.SetTimeserStats_Skip(5, true);
        FileIO_script.SetCurrentWorld(2);
        FileIO_script.SetWhichCheckpointReached(4);
        GB.updateFile = false;  // while the file is not to be updated, play is not recorded
        FileIO_script.IncrementFactPair_Attempts(3, 7);
        FileIO_script.CloseGame();
        Assert.False(FileIO_script.GameInPlay());

        FileIO_script.LoadHomeGame(slot);
        GameFileContents game = FileIO_script.currentGame;
        Assert.Equal("Ann", game.gameName);
        // Two attempts, not three: only the two calls made while updateFile was on are counted.
        Assert.Equal(2, game.factPairs[2, 6].attempts);
        Assert.Equal(1, game.factPairs[2, 6].successes);
        Assert.Equal(1, game.factPairs[2, 6].completed);
        Assert.Equal(12, game.timeserStats[2].numMinutesOnTimeser);
        Assert.Equal(1, game.timeserStats[2].attempts);
        Assert.Equal(1, game.timeserStats[2].challenges);
        Assert.True(FileIO_script.GetTimeserStats_Finished(3));
        Assert.True(FileIO_script.GetTimeserStats_Skip(5));
        Assert.Equal(2, FileIO_script.GetCurrentWorld());
        Assert.Equal(4, FileIO_script.GetWhichCheckpointReached());

        // A save with a line that is no number partway through is not loaded, so the next flush
        // leaves it as it was.
        FileIO_script.CloseGame();
        // The home save for slot 0 is SavedGames/Home/hm0.txt, one value per line.
        string file = Path.Combine(SavedGames, "Home", "hm" + slot + ".txt");
        string[] lines = File.ReadAllLines(file);
        // Any value that is not a number makes the load fail; which value sits on this line does
        // not matter to the test.
        lines[20] = "x";
        File.WriteAllLines(file, lines);
        FileIO_script.LoadHomeGame(slot);
        Assert.False(FileIO_script.GameInPlay());
        FileIO_script.CloseGame();
        // Closing with no game in play writes nothing, so the file keeps the bad line exactly as
        // written.
        Assert.Equal(lines, File.ReadAllLines(file));
    }

    [Fact]
    public void AClassAndAClassGameAreCreatedRenamedAndDeleted()
    {
        StartFileIO(false);
        FileIO_script.AddNewClass("Room 4");
        FileIO_script.AddNewClass("../Outside");  // a name leading out of the school folder is refused
        Assert.Equal(new[] { "Room 4" }, FileIO_script.GetClassNames());
        Assert.False(Directory.Exists(Path.Combine(SavedGames, "Outside")));

        // Loading a name the class does not have creates that game and puts it in play.
        FileIO_script.LoadClassGame("Room 4", "Bob");  // made on its first load
        Assert.Equal("Bob", FileIO_script.currentGame.gameName);
        FileIO_script.CloseGame();
        FileIO_script.CreateAndSaveNewClassGame("Room 4", "Cy");
        // Games made by loading and by CreateAndSaveNewClassGame are listed alike, in the order
        // shown.
        Assert.Equal(new[] { "Bob", "Cy" }, FileIO_script.GetClassGameNames("Room 4"));

        FileIO_script.RenameClass("Room 4", "Room 5");
        Assert.Equal(new[] { "Room 5" }, FileIO_script.GetClassNames());
        Assert.Equal(new[] { "Bob", "Cy" }, FileIO_script.GetClassGameNames("Room 5"));

        FileIO_script.DeleteClassGame("Room 5", "Cy");
        Assert.Equal(new[] { "Bob" }, FileIO_script.GetClassGameNames("Room 5"));
        // Deleting the class also removes the games still inside it.
        FileIO_script.DeleteClass("Room 5");  // with the games still in it
        Assert.Empty(FileIO_script.GetClassNames());
    }

    [Fact]
    public void AFullSetOfHomeSlotsTakesNoNewGame()
    {
        StartFileIO(false);
        foreach (string name in new[] { "Ann", "Bob", "Cy", "Di", "Ed" })
            FileIO_script.SaveNewHomeGame(FileIO_script.FindNextOpenSlot(), name);
        Assert.True(FileIO_script.AllSlotsFull());
        // Returns -1 when no slot is free.
        Assert.Equal(-1, FileIO_script.FindNextOpenSlot());

        FileIO_script.PopulateSavedHomeGamesList();
        // With every slot full, beginning a home game puts no game in play and writes no sixth
        // file.
        ShellControl_script.BeginHomeGame("Fay");
        Assert.False(FileIO_script.GameInPlay());
        Assert.Equal(5, Directory.GetFiles(Path.Combine(SavedGames, "Home")).Length);

        FileIO_script.DeleteHomeGame(1);
        Assert.False(FileIO_script.AllSlotsFull());
        // The freed slot, 1, is returned as the next open one.
        Assert.Equal(1, FileIO_script.FindNextOpenSlot());
    }

    [Fact]
    public void LevelControlNamesTheLevelOfTheGamesProgress()
    {
        StartFileIO(false);
        FileIO_script.SaveNewHomeGame(0, "Ann");
        FileIO_script.LoadHomeGame(0);
        // Before any checkpoint, the basket name is LevelControl_script.nameCell.
        Assert.Equal(LevelControl_script.nameCell, LevelControl_script.GetBasketName());  // no checkpoint yet

        FileIO_script.SetCurrentWorld(2);
        FileIO_script.SetWhichCheckpointReached(3);
        // World 2 with checkpoint 3 names "Lava3" and also sets currentBasket to 3.
        Assert.Equal("Lava3", LevelControl_script.GetBasketName());
        Assert.Equal(3, LevelControl_script.currentBasket);
        FileIO_script.SetCurrentWorld(3);
        FileIO_script.SetWhichCheckpointReached(2);
        Assert.Equal("Ruins_RmB", LevelControl_script.GetBasketName());

        // Naming the level saved the game; the free version loads it back in the Dungeon.
        GB.gameVersion = GB.GameVersionEnum.FREE;
        FileIO_script.LoadHomeGame(0);
        Assert.Equal("Dungeon2", LevelControl_script.GetBasketName());
    }

    [Fact]
    public void AnOnlineGameSavedInOneRunIsPlayedInTheNextAndSentBackAtTheQuit()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Directory.CreateDirectory(root);
        string log = Path.Combine(root, "GameServer.log");
        // The current values are kept here so the finally block can restore them.
        string hosts = Environment.GetEnvironmentVariable("TA_HOSTS");
        string studentID = Environment.GetEnvironmentVariable("TAStudentID");
        SetHosts("www.dorverix.example=127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("TAStudentID", "g42");
        HttpListener server = GameServer.Start(port, log);
        try
        {
            StartFileIO(true);  // the server keeps no game yet: a blank free game
            // Uploading stays off until the server holds a game for this student.
            Assert.False(FileIO_script.shouldBeAbleToUploadGames);
            GameObject brain = new GameObject("GameBrain");
            brain.active = false;  // GB's scene is not made; the quit still reaches GB
            brain.AddComponent<GB>();

            FileIO_script.LoadHomeGame(0);
            FileIO_script.IncrementFactPair_Attempts(4, 8);
            FileIO_script.SetFactPair_Completed(4, 8);
            FileIO_script.IncrementTimeserStats_Minutes(4, 9);
            FileIO_script.SetCurrentWorld(1);
            FileIO_script.SetWhichCheckpointReached(2);
            PlayerLoop.Quit();  // sent as the packed string (SetGData3)

            FileIO_script.SynchronousAwake();  // the next run plays it
            // After the first quit, the server holds the game, so uploading is on.
            Assert.True(FileIO_script.shouldBeAbleToUploadGames);
            FileIO_script.LoadHomeGame(0);
            GameFileContents game = FileIO_script.currentGame;
            // The (4, 8) fact pair from the first run, in its zero-based cell [3, 7].
            Assert.Equal(1, game.factPairs[3, 7].attempts);
            Assert.Equal(1, game.factPairs[3, 7].completed);
            Assert.Equal(9, game.timeserStats[3].numMinutesOnTimeser);
            Assert.Equal(1, game.currentWorld);
            Assert.Equal(2, game.whichCheckpointReached);
            FileIO_script.IncrementFactPair_Attempts(4, 8);
            PlayerLoop.Quit();

            FileIO_script.SynchronousAwake();  // its quit sent it back with that progress
            FileIO_script.LoadHomeGame(0);
            game = FileIO_script.currentGame;
            // Two attempts: one from each run. This shows the second quit sent the game back as
            // well.
            Assert.Equal(2, game.factPairs[3, 7].attempts);
            Assert.Equal(9, game.timeserStats[3].numMinutesOnTimeser);
            Assert.Equal(2, game.whichCheckpointReached);
            // The server's access answer grants no more than an empty one would.
            Assert.Equal(GB.GameVersionEnum.FREE, GB.gameVersion);
            Assert.True(GB.ExpiredVersion());

            // Each run marked the start and the end of play for the student ID g42 from
            // TAStudentID.
            string[] requests = File.ReadAllLines(log);
            Assert.Contains("/Online/OnlineGIO.php?GAction=MarkBegin&gID=g42", requests);
            Assert.Contains("/Online/OnlineGIO.php?GAction=MarkEnd&gID=g42", requests);
        }
        finally
        {
            // Runs even when an assert fails, so a failed test leaves no server on the port and no
            // changed TA_HOSTS or TAStudentID behind.
            server.Stop();
            SetHosts(hosts);
            Environment.SetEnvironmentVariable("TAStudentID", studentID);
        }
    }
}
