using UnityEngine;
using Xunit;

// Whack a goober on the engine stand-in: a ring with five holes, the player turned to the lit hole,
// a click to catch the goober, and its fact typed on the split card.
[Collection("engine")]
public class WhackTests
{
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

    void StartRing()
    {
        PlayerLoop.Reset();
        Input.Reset();
        PlayerLoop.ThrowErrors = true;
        // What the boot scene leaves behind: the camera, the boot object, the player and the camera driver.
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("BootGameObject");
        LM_AssetBundleList.Restart();
        G.player = new Scratch();
        G.cam = new TACamera(null);

        GameObject ring = new GameObject("Whack");
        ring.active = false;
        Whack whack = (Whack)ring.AddComponent(typeof(Whack));
        ring.AddComponent(typeof(TrooperRoom));
        whack.scratchStartLocation = At("Start", new Vector3(0, 0, -5));
        whack.gooberStartLocations = Five(i => At("Hole" + i, Quaternion.Euler(0, 72 * i, 0) * new Vector3(0, 0, 10)));
        whack.ratchetRotations = Five(i => { GameObject r = new GameObject("Ratchet" + i); r.transform.rotation = Quaternion.Euler(0, 72 * i, 0); return r; });
        whack.gooberLights = Five(i => { GameObject l = new GameObject("Light" + i); l.AddComponent<MeshRenderer>(); return l; });
        glows = whack.gooberLightGlows = Five(i => new GameObject("Glow" + i));
        whack.sceneRoot = new GameObject("Scene");
        whack.ratchetingTrigger = new GameObject("RingTrigger");
        whack.ratchetingTrigger.AddComponent<MeshRenderer>();
        whack.gooberRoom = new GameObject("GooberRoom");
        whack.trooperRoom = new GameObject("TrooperRoom");
        whack.trooperRoom.active = false;
        foreach (string name in new[] { "lightTowerParent", "lightTowerUpLocator", "lightTowerDownLocator", "battleGateParent", "battleGateUpLocator", "battleGateDownLocator", "battleWheel" })
            typeof(Whack).GetField(name).SetValue(whack, new GameObject(name));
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

    [Fact]
    public void CaughtGoobersFactsAnsweredWrongAndRightAreHeldByRFC()
    {
        StartRing();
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
}
