/*
 * Tests the registration gate, the trial-day count and the in-game purchase when no registration
 * succeeds. Each test instance gets its own temporary folder, and the registration and
 * access-level files are pointed into it. StartServer runs a local registration server and routes
 * the game's host names to it through the TA_HOSTS environment variable. Frames are driven by hand
 * through PlayerLoop and queued Input events. Dispose clears the variable, stops the server and
 * deletes the folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The registration gate (PreSplash_script, RegistrationData's tar.bin, RegistrationAccessLevel's
// acl.txt), the trial days (FileIO_script's UtilData.bin) and the in-game purchase, all run with no
// registration: the registration server stand-in refuses and the shop answers unpaid.
[Collection("Engine")]
public class RegistrationTests : IDisposable
{
    /// <summary>
    /// Serves both as the machine of a saved registration and as the key of the access level.
    /// </summary>
    const string OtherMachine = "0A1B2C3D4E5F";
    readonly string root = Path.Combine(Path.GetTempPath(), "RegistrationTests-" + Guid.NewGuid());
    readonly string dataFolder;
    RegistrationServer server;

    public RegistrationTests()
    {
        dataFolder = Path.Combine(root, "TimezAttackData");
        Directory.CreateDirectory(dataFolder);
        Application.dataPath = Path.Combine(root, "Game", "Data");
        RegistrationData.SetFilename(Path.Combine(dataFolder, "tar.bin"));
        RegistrationAccessLevel.SetFilename(Path.Combine(dataFolder, "acl.txt"));
        PlayerLoop.Reset();
        Input.Reset();
        PlayerLoop.ThrowErrors = true;
        Application.openedURLs.Clear();
        // GB state is static and carries over between tests; one test here expects FREE
        // afterwards, so each test starts from FULL.
        GB.gameVersion = GB.GameVersionEnum.FULL;
    }

    public void Dispose()
    {
        // The variable is process-wide, so it is cleared to keep later tests from routing to this
        // closed port.
        Environment.SetEnvironmentVariable("TA_HOSTS", null);
        server?.Dispose();
        Directory.Delete(root, true);
    }

    void StartServer()
    {
        // Binding port 0 lets the OS pick a free loopback port; the probe is then stopped so
        // RegistrationServer can bind that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new RegistrationServer(port);
        string address = "127.0.0.1:" + port;
        // Entries take the form name=address and are joined by semicolons; both host names lead to
        // the same local server.
        Environment.SetEnvironmentVariable("TA_HOSTS", "www.registration-server.example=" + address + ";www.dorverix.com=" + address);
    }

    static void Click(int x, int y)
    {
        // The mouse position is queued before the click so that the one frame sees the click at
        // that point.
        Input.QueueEvent("mouse " + x + " " + y);
        Input.QueueEvent("click 0");
        PlayerLoop.RunFrame();
    }

    // Frames at the clock's pace until the screen shows the text (a server reply takes real time).
    static void RunUntilShown(string text)
    {
        // Runs at most 240 frames with 10 ms sleeps between them, giving a server reply at least
        // about 2.4 s of real time.
        for (int i = 0; i < 240 && !GUI.lastFrame.Contains(text); i++) { PlayerLoop.RunFrame(); Thread.Sleep(10); }
        Assert.Contains(text, GUI.lastFrame);
    }

    [Fact]
    public void ARegistrationForAnotherComputerIsRefused()
    {
        RegistrationData.SetRegistration(1, new DateTime(2027, 3, 5), OtherMachine, "12345", "ann@example.org");
        new GameObject("Main Camera").AddComponent<GUITexture>().gameObject.AddComponent<PreSplash_script>();
        // The presplash needs a second frame before the refusal text appears.
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        Assert.Contains("originally registered on another computer", GUI.lastFrame);
    }

    [Fact]
    public void ATamperedAccessLevelIsRefused()
    {
        RegistrationAccessLevel.SetAccessLevel("a01100", OtherMachine);
        Assert.Equal("a01100", RegistrationAccessLevel.GetAccessLevel(OtherMachine));   // read back before the edit
        string acl = Path.Combine(dataFolder, "acl.txt");
        // Changing a single digit of the stored level must make the check fail, so the read
        // returns empty.
        File.WriteAllText(acl, File.ReadAllText(acl).Replace("a01100", "a01111"));
        Assert.Equal("", RegistrationAccessLevel.GetAccessLevel(OtherMachine));
    }

    [Fact]
    public void TheTrialIsOverWithoutUtilDataAndOnceItsDaysAreUsedUp()
    {
        FileIO_script.SynchronousAwake();
        // With no UtilData.bin yet, the trial counts as expired.
        Assert.True(GB.ExpiredVersion());

        DateTime installed = DateTime.Today.AddDays(-10);
        byte[] utilData = new byte[16];
        // Bytes 1 to 3 hold the install month, the day and the year minus 2000; here the install
        // date is ten days ago.
        utilData[1] = (byte)installed.Month;
        utilData[2] = (byte)installed.Day;
        utilData[3] = (byte)(installed.Year - 2000);
        utilData[4] = 9;
        File.WriteAllBytes(Path.Combine(dataFolder, "UtilData.bin"), utilData);
        Assert.Equal(-1, FileIO_script.DemoDaysRemaining());
        Assert.True(GB.ExpiredVersion());
    }

    [Fact]
    public void ARefusedRegistrationLeavesTheFreeVersion()
    {
        StartServer();
        new GameObject("Main Camera").AddComponent<GUITexture>().gameObject.AddComponent<PreSplash_script>();
        PlayerLoop.RunFrame();
        // Fills both fields and submits, and the server refuses; no tar.bin may be written.
        Click(300, 185);
        Input.QueueEvent("type 12345");
        Click(300, 215);
        Input.QueueEvent("type ann@example.org");
        Click(230, 260);
        RunUntilShown("Order ID and Email combination not recognized");
        Assert.False(RegistrationData.Exists());

        Click(360, 260);
        // Waits up to 200 frames for the Shell level to load.
        for (int i = 0; i < 200 && Application.loadedLevelName != "Shell"; i++) PlayerLoop.RunFrame();
        Assert.Equal("Shell", Application.loadedLevelName);
        Assert.Equal(GB.GameVersionEnum.FREE, GB.gameVersion);
        Assert.False(GB.canPlay_Machine || GB.canPlay_Lava || GB.canPlay_Ruins || GB.canPlay_RockTower);
    }

    [Fact]
    public void ThePurchaseAnswersUnpaid()
    {
        StartServer();
        Screen.SetResolution(640, 480, false);
        new GameObject("Main Camera").AddComponent<Camera>();
        NewMap1_script.mapTexture = new Texture2D(300, 200);
        NewMap1_script.New();
        PlayerLoop.RunFrame();

        Click(324, 163);    // Purchase Upgrade
        Click(279, 328);    // OK: the shop opens in the browser
        Assert.Equal(new[] { "http://www.shop.example" }, Application.openedURLs);
        Click(279, 283);    // Register Upgrade, after shopping
        RunUntilShown("no longer match");
        // An unpaid answer leaves no acl.txt behind.
        Assert.False(RegistrationAccessLevel.Exists());
    }
}
