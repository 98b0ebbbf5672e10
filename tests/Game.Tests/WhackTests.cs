using System;
using System.IO;
using UnityEngine;
using Xunit;

// Whack a goober on the engine stand-in: a ring with five holes, the player turned to the lit hole,
// a click to catch the goober, and its fact typed on the split card. Also explore mode, whose
// player is the same character.
[Collection("engine")]
public class WhackTests
{
    // The ring's centre, off the origin where the player's body is loaded.
    static readonly Vector3 Ring = new Vector3(30, 0, 30);
    GameObject[] glows = new GameObject[5];
    int facing = 0;

    static GameObject At(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    static GameObject[] Five(System.Func<int, GameObject> make)
    {
        GameObject[] list = new GameObject[5];
        for (int i = 0; i < 5; i++) list[i] = make(i);
        return list;
    }

    static void StartScene()
    {
        PlayerLoop.Reset();
        Input.Reset();
        PlayerLoop.ThrowErrors = true;
        new GameObject("Main Camera").AddComponent<Camera>();
    }

    // The player's body, the shipped placeholder GAME bundle, filed as the download manager files it.
    static void FileGameBundle()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "data", "AssetBundles"))) dir = Path.GetDirectoryName(dir);
        WWW bundle = new WWW("file://" + Path.Combine(dir, "data", "AssetBundles", "GAME.assetbundle"));
        LM_AssetBundleList.Restart();
        LM_AssetBundleList.SetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.GAME, "DropBox1_Game_Mono", bundle.assetBundle);
    }

    static void RunFrames(int n)
    {
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
    }

    // The boot object (which makes G's player and camera), then the ring's level with the player
    // starting at a point.
    void StartRing(Vector3 start)
    {
        StartScene();
        new GameObject("BootGameObject").AddComponent<App_Top_Root>();
        FileGameBundle();

        GameObject ring = new GameObject("Whack");
        ring.active = false;
        Whack whack = (Whack)ring.AddComponent(typeof(Whack));
        ring.AddComponent(typeof(TrooperRoom));
        whack.scratchStartLocation = At("Start", start);
        whack.gooberStartLocations = Five(i => At("Hole" + i, Ring + Quaternion.Euler(0, 72 * i, 0) * new Vector3(0, 0, 10)));
        whack.ratchetRotations = Five(i => { GameObject r = new GameObject("Ratchet" + i); r.transform.rotation = Quaternion.Euler(0, 72 * i, 0); return r; });
        whack.gooberLights = Five(i => { GameObject l = new GameObject("Light" + i); l.AddComponent<MeshRenderer>(); return l; });
        glows = whack.gooberLightGlows = Five(i => new GameObject("Glow" + i));
        whack.sceneRoot = new GameObject("Scene");
        // The ring's trigger, a box 6 units across round its centre.
        whack.ratchetingTrigger = At("RingTrigger", Ring);
        whack.ratchetingTrigger.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-3, -1, -3), new Vector3(3, 1, 3) };
        whack.ratchetingTrigger.AddComponent<MeshRenderer>();
        whack.gooberRoom = new GameObject("GooberRoom");
        whack.trooperRoom = new GameObject("TrooperRoom");
        whack.trooperRoom.active = false;
        foreach (string name in new[] { "lightTowerParent", "lightTowerUpLocator", "lightTowerDownLocator", "battleGateParent", "battleGateUpLocator", "battleGateDownLocator", "battleWheel" })
            typeof(Whack).GetField(name).SetValue(whack, new GameObject(name));
        whack.battleWheel.transform.position = Ring;
        whack.shortCameraTriggerGOs = new GameObject[0];
        ring.active = true;
    }

    int LitHole()
    {
        for (int i = 0; i < 5; i++) if (glows[i].active) return i;
        return -1;
    }

    // Waits for the next goober, turns the player to its hole and clicks; then waits for the whack.
    void CatchGoober()
    {
        for (int f = 0; f < 400 && LitHole() >= 0; f++) PlayerLoop.RunFrame();
        for (int f = 0; f < 200 && LitHole() < 0; f++) PlayerLoop.RunFrame();
        int hole = LitHole();
        Assert.True(hole >= 0);
        // One frame of sideways mouse turns the player 72 degrees per hole (turnRate 200, 0.02 s a frame).
        Input.QueueEvent("axis Mouse X " + (18 * (hole - facing)));
        facing = hole;
        PlayerLoop.RunFrame();
        Input.QueueEvent("axis Mouse X 0");
        Input.QueueEvent("click 0");
        PlayerLoop.RunFrame();
        for (int f = 0; f < 30; f++) PlayerLoop.RunFrame();
    }

    void Type(int answer)
    {
        foreach (char digit in answer.ToString())
        {
            Input.QueueEvent("key " + digit);
            PlayerLoop.RunFrame();
        }
    }

    // Up held from 10 units short of the ring: the player walks in, is moved to the wheel, and
    // catches a goober whose fact it answers right.
    [Fact]
    public void ThePlayerWalksIntoTheRingWithHeldKeysAndWinsARound()
    {
        StartRing(Ring - new Vector3(0, 0, 10));
        int left = RFC.GetNumLeftInRoom();
        Input.QueueEvent("hold up");
        PlayerLoop.RunFrame();
        for (int f = 0; f < 100 && G.player.mouseTranslationEnabled; f++) PlayerLoop.RunFrame();
        Input.QueueEvent("release up");
        RunFrames(20);
        Assert.Equal(Ring.x, G.player.GetPosition().x, 3);
        Assert.Equal(Ring.z, G.player.GetPosition().z, 3);

        int a, b;
        RFC.GetNextFact(out a, out b);
        CatchGoober();
        Type(a * b);
        RunFrames(150);

        Assert.Equal(left - 1, RFC.GetNumLeftInRoom());
    }

    [Fact]
    public void CaughtGoobersFactsAnsweredWrongAndRightAreHeldByRFC()
    {
        StartRing(Ring);
        int left = RFC.GetNumLeftInRoom();
        int a, b;
        int missed = RFC.GetNextFact(out a, out b);

        CatchGoober();
        Type((a * b) ^ 1);
        for (int f = 0; f < 150; f++) PlayerLoop.RunFrame();

        // The missed fact stays in the room, behind the others.
        Assert.Equal(left, RFC.GetNumLeftInRoom());
        int known = RFC.GetNextFact(out a, out b);
        Assert.NotEqual(missed, known);

        CatchGoober();
        Type(a * b);
        for (int f = 0; f < 150; f++) PlayerLoop.RunFrame();

        // The right one leaves the room; the missed one is still to come.
        Assert.Equal(left - 1, RFC.GetNumLeftInRoom());
    }

    // A ring left without its trigger says so on the console, as the kernel would print it.
    [Fact]
    public void ARingWithoutItsTriggerWarnsOnTheConsole()
    {
        StartRing(Ring);
        GameObject.Find("Whack").GetComponent<Whack>().ratchetingTrigger = null;
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { RunFrames(2); }
        finally { Console.SetOut(console); }
        Assert.Contains("WARNING [Whack] Hey, assign a ratchet trigger", printed.ToString());
    }

    // Explore mode's level script on the camera with its frame-rate text, as its scene holds it:
    // held up walks the player forward from its start.
    [Fact]
    public void InExploreModeThePlayerWalksWithHeldKeys()
    {
        StartScene();
        FileGameBundle();
        GameObject camera = GameObject.Find("Main Camera");
        camera.AddComponent<GUIText>();
        GB_Explore_script explore = camera.AddComponent<GB_Explore_script>();
        explore.sceneRoot = new GameObject("Scene");
        explore.scratchStartLocation = At("Start", new Vector3(5, 0, 5));
        PlayerLoop.RunFrame();

        Input.QueueEvent("hold up");
        RunFrames(25);

        Assert.True(GB_Explore_script.player.GetPosition().z > 9);
    }
}
