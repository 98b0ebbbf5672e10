using System;
using System.IO;
using UnityEngine;
using Xunit;

// The math session as L1_RunGameSession joins it: L2_Math runs each timeser left (L3_DoTimeser:
// four L4_DoBasket, each three L5_DoComprehension and L5_DoMiniBoss rounds and an L5_DoBasketBoss,
// then L4_DoFinalBoss), each followed by L3_DoRetentionPass; then the L2_Spaceport ends the session.
[Collection("Engine")]
public class MathSessionTests : IDisposable
{
    static readonly int[,] Timesees = { { 4, 10, 2 }, { 6, 5, 11 }, { 8, 7, 1 }, { 9, 12, 3 } };

    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "MathSessionTests-" + Guid.NewGuid());
    readonly L1_GameSession session;
    Func<int> step;

    public MathSessionTests()
    {
        PlayerLoop.Reset();
        Input.Reset();
        PlayerLoop.ThrowErrors = true;
        Screen.SetResolution(640, 480, false);
        Application.dataPath = dataFolder;
        Directory.CreateDirectory(dataFolder);
        LM_AssetBundleList.Restart();
        LM_InputManager.Restart();
        LM_HUDManager.Restart();
        LM_FontManager.Restart();
        LM_InGameGUIManager.Restart();
        session = new L1_GameSession();
        session.DoFrame_LoadGame();
    }

    public void Dispose()
    {
        Directory.Delete(dataFolder, true);
    }

    void LeaveOnly(params int[] timesers)
    {
        for (int i = 0; i < 12; i++) session.sessionData.timeserStats[i].finished = Array.IndexOf(timesers, i + 1) < 0;
        L1_GameSession s = session;
        L2_Math math = new L2_Math(ref s);
        step = math.DoFrame;
    }

    int Frame(params string[] events)
    {
        foreach (string e in events) Input.QueueEvent(e);
        PlayerLoop.RunFrame();
        LM_InputManager.DoUpdateFrame();
        return step();
    }

    int Click(int x, int y)
    {
        Frame("mouse " + x + " " + y, "click 0");
        return Frame();
    }

    int Finished() { return Click(320, 395); }

    void Wait(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;) Assert.Equal(0, Frame());
    }

    // Pickups are acquired (40,115) and thrown at the target (40,165) until all timeser of them hit,
    // then the product is typed; it shows for a second. With mistakes: a missed throw (40,215) puts
    // its pickup back, and a wrong answer shows the product and then asks again, while the
    // Finished button of the mini boss that follows is not there yet.
    void Comprehension(int timeser, int timesee, bool mistakes)
    {
        for (int i = 0; i < timeser; i++) Click(40, 115);
        if (mistakes) { Click(40, 215); Click(40, 115); }
        for (int i = 0; i < timeser; i++) Click(40, 165);
        if (mistakes) { Frame("type " + (timeser * timesee + 1)); Wait(1.5f); Finished(); Wait(3); }
        Frame("type " + timeser * timesee);
        Wait(1.1f);
    }

    void Timeser(int timeser, bool mistakes)
    {
        Assert.Equal(0, Frame()); // L2_Math picks the timeser
        for (int basket = 0; basket < 4; basket++)
        {
            for (int round = 0; round < 3; round++)
            {
                Comprehension(timeser, Timesees[basket, round], mistakes && basket == 3 && round == 2);
                Assert.Equal(0, Finished()); // mini boss
            }
            Assert.Equal(0, Finished()); // basket boss
        }
        Assert.False(session.sessionData.timeserStats[timeser - 1].finished);
        Assert.Equal(0, Finished()); // final boss
        Assert.True(session.sessionData.timeserStats[timeser - 1].finished);
    }

    [Fact]
    public void ATimeserIsFourBasketsThenTheFinalBossThenTheRetentionPass()
    {
        LeaveOnly(12);
        Timeser(12, true);

        Wait(2); // the retention pass waits for its button
        Assert.Equal(0, Finished());
        Assert.Equal(1, Frame()); // no timeser is left
    }

    [Fact]
    public void TimesersRunInTheOrderPassingOverFinishedAndSkippedOnes()
    {
        session.sessionData.timeserOrder = new[] { 12, 5, 3, 2, 4, 6, 7, 8, 9, 11 };
        session.sessionData.timeserStats[4].skip = true;
        LeaveOnly(5, 3, 2);

        Timeser(3, false);
        Assert.False(session.sessionData.timeserStats[1].finished);
        Assert.Equal(0, Finished()); // retention pass
        Timeser(2, false);
        Assert.Equal(0, Finished());
        Assert.Equal(1, Frame());
        Assert.False(session.sessionData.timeserStats[4].finished);
    }

    class BasketProbe : L4_DoBasket
    {
        public BasketProbe(L1_GameSession s, int basketIdx, int _miniBossIdx) : base(ref s, 2, basketIdx) { miniBossIdx = _miniBossIdx; }

        public int[] Facts()
        {
            int a = 0, b = 0, c = 0, d = 0;
            DetermineMiniBossFacts(ref a, ref b, ref c, ref d);
            return new[] { a, b, c, d };
        }
    }

    // The mini bosses of timeser 2, which comes after 12 in the order: timeser, timesee of fact A,
    // then of fact B.
    [Theory]
    [InlineData(0, 0, false, 12, 9, 12, 12)]  // first basket: the last timeser not skipped
    [InlineData(0, 1, false, 12, 12, 2, 4)]
    [InlineData(0, 0, true, 2, 4, 2, 4)]      // every earlier timeser skipped
    [InlineData(0, 2, false, 2, 4, 2, 10)]    // the third boss: this basket's first two facts
    [InlineData(1, 0, false, 2, 4, 2, 10)]    // later baskets: the basket before
    [InlineData(1, 1, false, 2, 10, 2, 6)]
    public void MiniBossesReviewEarlierFacts(int basket, int miniBoss, bool skip12, int timeserA, int timeseeA, int timeserB, int timeseeB)
    {
        session.sessionData.timeserOrder = new[] { 12, 2, 3, 4, 5, 6, 7, 8, 9, 11 };
        session.sessionData.timeserStats[11].skip = skip12;

        Assert.Equal(new[] { timeserA, timeseeA, timeserB, timeseeB }, new BasketProbe(session, basket, miniBoss).Facts());
    }

    [Fact]
    public void TheLoadingScreenEndsOnceStoppedAndShownTwoSeconds()
    {
        LM_InGameGUIManager_LoadingScreen loading = new LM_InGameGUIManager_LoadingScreen();
        step = loading.DoFrame;
        Wait(5);
        loading.Stop();
        int frames = 0;
        while (Frame() == 0) Assert.True(++frames < 100);
    }

    // The whole program on the shipped placeholder bundles, with every timeser finished: the
    // session waits at the spaceport; its Finished button ends it, the game is saved, and the
    // credits end with Application.Quit.
    [Fact]
    public void TheSpaceportEndsTheSessionThenTheGameIsSavedAndTheProgramQuits()
    {
        string bundles = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(bundles, "data", "AssetBundles"))) bundles = Path.GetDirectoryName(bundles);
        bundles = Path.Combine(bundles, "data", "AssetBundles");
        foreach (string folder in new[] { "AssetBundles", "AssetCache", "SavedGames" }) Directory.CreateDirectory(Path.Combine(dataFolder, folder));
        foreach (string f in Directory.GetFiles(bundles))
        {
            // Bundles already in the cache are not fetched, so they load in a set number of frames.
            File.Copy(f, Path.Combine(dataFolder, "AssetBundles", Path.GetFileName(f)));
            File.Copy(f, Path.Combine(dataFolder, "AssetCache", Path.GetFileName(f)));
        }
        string gameFile = Path.Combine(dataFolder, "SavedGames", "game.txt");
        string game = "<GameSession game='TimezAttack' version='6'>\n";
        for (int t = 2; t <= 12; t++) game += "<Timeser_" + t + " fin='true' />\n";
        File.WriteAllText(gameFile, game + "</GameSession>\n");

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent(typeof(L0_Kernel));
        step = () => Application.isQuitting ? 1 : 0;
        Frame();
        Frame("key space"); // skips the pregame splash
        Wait(20);
        Assert.Equal(game + "</GameSession>\n", File.ReadAllText(gameFile));

        Finished();
        Frame();
        Frame();
        Assert.Contains("<Timeser_12 min='0' att='0' chall='0' fin='true'", File.ReadAllText(gameFile));
        Wait(20);
        Assert.Equal(1, Frame("key space")); // skips the credits
    }
}
