using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The start path's jobs on L1_GameSession: the load of a game file, the save round trip, and a
// start message that the game server refuses; and the start as L0_Kernel runs it.
[Collection("Engine")]
public class StartPathTests : IDisposable
{
    const string GameFile = "<?xml version='1.0' encoding='UTF-8' ?>\n<GameSession game='TimezAttack' version='6'>\n"
        + "<Options residx='0' windowed='true' easycamera='false' volume='0.5' brightness='0' />\n"
        + "<BaseAnswerTime BaseAnswerTime='4' />\n<Checkpoint Checkpoint='2' />\n"
        + "<Timeser_3 min='12' att='30' chall='2' fin='true' skip='false'>\n<Timesee_7 att='3' succ='2' fin='true' pre='false' />\n</Timeser_3>\n"
        + "</GameSession>\n";

    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "StartPathTests-" + Guid.NewGuid());

    void NewDataFolder(string gameFile)
    {
        Application.dataPath = dataFolder;
        Directory.CreateDirectory(Path.Combine(dataFolder, "SavedGames"));
        if (gameFile != null) File.WriteAllText(Path.Combine(dataFolder, "SavedGames", "game.txt"), gameFile);
    }

    // The start as host/Program.cs runs it: L0_Kernel on the main camera, and the pregame skipped
    // by a key; then frames until done (the bundles load on threads, so it is given 20 seconds).
    static void RunTheStart(Func<bool> done)
    {
        PlayerLoop.Reset();
        Input.Reset();
        PlayerLoop.ThrowErrors = true;
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent(typeof(L0_Kernel));
        PlayerLoop.RunFrame();
        Input.QueueEvent("key space");
        for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end;) PlayerLoop.RunFrame();
    }

    public void Dispose()
    {
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void LoadReadsTheGameFileOverTheDefaults()
    {
        NewDataFolder(GameFile);
        L1_GameSession session = new L1_GameSession();

        Assert.Equal(1, session.DoFrame_LoadGame());

        Assert.True(session.sessionData.options.windowed);
        Assert.Equal(4f, session.sessionData.baseAnswerTime);
        Assert.Equal(2, session.sessionData.whichCheckpointReached);
        Assert.True(session.sessionData.timeserStats[2].finished);
        Assert.Equal(2, session.sessionData.factPairs[2, 6].successes);
        // Not in the file: the defaults of a new game stay, and a later PopulateDefaultGame keeps the load.
        session.PopulateDefaultGame();
        Assert.True(session.sessionData.timeserStats[0].finished);
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 11, 12 }, session.sessionData.timeserOrder);
        Assert.Equal(4f, session.sessionData.baseAnswerTime);
    }

    [Fact]
    public void SaveWritesWhatTheNextLoadReads()
    {
        NewDataFolder(GameFile);
        L1_GameSession session = new L1_GameSession();
        session.DoFrame_LoadGame();
        session.sessionData.timeserStats[4].finished = true;
        session.sessionData.factPairs[4, 6].attempts = 5;
        session.sessionData.currentWorld = L1_SessionDataType.GameWorldsEnum.DUNGEON;

        Assert.Equal(1, session.DoFrame_SaveGame());

        L1_GameSession next = new L1_GameSession();
        Assert.Equal(1, next.DoFrame_LoadGame());
        Assert.True(next.sessionData.timeserStats[4].finished);
        Assert.Equal(5, next.sessionData.factPairs[4, 6].attempts);
        Assert.Equal(L1_SessionDataType.GameWorldsEnum.DUNGEON, next.sessionData.currentWorld);
        Assert.Equal(2, next.sessionData.factPairs[2, 6].successes);
    }

    [Fact]
    public void ARefusedStartMessageFails()
    {
        NewDataFolder(null);
        // A port that nothing listens on: the connection is refused.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string saved = Environment.GetEnvironmentVariable("TA_GAME_SERVER");
        Environment.SetEnvironmentVariable("TA_GAME_SERVER", "http://127.0.0.1:" + port);
        L1_GameSession session = new L1_GameSession();
        Environment.SetEnvironmentVariable("TA_GAME_SERVER", saved);

        int retVal = 0;
        for (DateTime end = DateTime.Now.AddSeconds(20); retVal == 0 && DateTime.Now < end; Thread.Sleep(10))
        {
            retVal = session.DoFrame_SendStartMessageToServer();
        }
        Assert.Equal(2, retVal);
    }

    [Fact]
    public void AGameFileThatCannotBeReadGoesToTheCreditsAndIsNotSaved()
    {
        string truncated = GameFile.Substring(0, 200);
        NewDataFolder(truncated);

        RunTheStart(() => Application.isQuitting);

        Assert.True(Application.isQuitting);
        Assert.Equal(truncated, File.ReadAllText(Path.Combine(dataFolder, "SavedGames", "game.txt")));
    }

    // The shipped bundles, the CELL bundle's start point moved off the origin; the player is looked
    // at once the CELL bundle is in and the player active (it falls, there being no floor, so only
    // x and z are checked), then stands on a floor put under it. A cached CELL that fails its check
    // (a longer copy, its start point moved, under the shipped copy's hash) is fetched again and
    // written over whole.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithThePregameSkippedThePlayerStartsAtTheCellsStartPoint(bool staleCopyCached)
    {
        NewDataFolder(null);
        string shipped = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(shipped, "data", "AssetBundles"))) shipped = Path.GetDirectoryName(shipped);
        Directory.CreateDirectory(Path.Combine(dataFolder, "AssetBundles"));
        foreach (string f in Directory.GetFiles(Path.Combine(shipped, "data", "AssetBundles"))) File.Copy(f, Path.Combine(dataFolder, "AssetBundles", Path.GetFileName(f)));
        string cell = Path.Combine(dataFolder, "AssetBundles", "CELL.assetbundle");
        byte[] body = System.Text.Encoding.ASCII.GetBytes("AssetBundle\nCELL\nCELL/DropBox : DropBox2_Cell_Mono\nCELL/DropBox/scratchStart : position=12;0;-8\n");
        byte[] check = System.Text.Encoding.ASCII.GetBytes("#" + Convert.ToBase64String(System.Security.Cryptography.MD5.HashData(body)));
        Func<byte[], byte[]> checkedBundle = text => text.Concat(check).Concat(new byte[] { 0, 0, 0, (byte)text.Length }).ToArray(); // the length is under 256
        File.WriteAllBytes(cell, checkedBundle(body));
        if (staleCopyCached)
        {
            byte[] stale = System.Text.Encoding.ASCII.GetBytes("AssetBundle\nCELL\nCELL/DropBox : DropBox2_Cell_Mono\nCELL/DropBox/scratchStart : position=99;0;-80\n");
            Directory.CreateDirectory(Path.Combine(dataFolder, "AssetCache"));
            File.WriteAllBytes(Path.Combine(dataFolder, "AssetCache", "CELL.assetbundle"), checkedBundle(stale));
        }

        RunTheStart(() => LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.CELL) != null && LM_Global.scratch.IsActive());

        Assert.Equal(12f, LM_Global.scratch.GetPosition().x);
        Assert.Equal(-8f, LM_Global.scratch.GetPosition().z);
        GameObject floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>();
        floor.transform.position = new Vector3(12, -1, -8);  // its top at -0.5
        for (int i = 0; i < 200; i++) PlayerLoop.RunFrame();
        Assert.Equal(-0.5f, LM_Global.scratch.GetPosition().y, 3);
    }
}
