/*
 * Builds a played game with nonzero values in a few fact-pair and timeser slots, writes it as a
 * fixed-width string, and reads it back through GameFileContents.DecodeFromString and through
 * L1_GameSession loading a game file from disk. Each reader must land those values in the same
 * slots. A second test feeds DecodeFromString a plain sentence and a truncated packed string and
 * expects the defaults to stay.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The saved game's records in GameFileContents: the fixed-width fact pair and timeser slices that
// both GameFileContents and L1_GameSession read, and the packed string (CompressGame) that a save
// writes and a load reads back.
[Collection("Engine")]
public class GameFileTests : IDisposable
{
    /// <summary>
    /// A fresh folder per test instance keeps saved-game files apart between tests; Dispose deletes
    /// it with its contents.
    /// </summary>
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "GameFileTests-" + Guid.NewGuid());

    public void Dispose()
    {
        if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
    }

    /// <summary>
    /// The values sit away from index 0, so a reader that slices at the wrong offset fails the
    /// asserts.
    /// </summary>
    static GameFileContents PlayedGame()
    {
        GameFileContents game = new GameFileContents("Ann");
        game.factPairs[2, 6].attempts = 12;
        game.factPairs[2, 6].successes = 9;
        game.factPairs[2, 6].completed = 1;
        game.timeserStats[2].numMinutesOnTimeser = 125;
        game.timeserStats[2].attempts = 31;
        game.timeserStats[2].challenges = 4;
        game.timeserStats[2].finished = 1;
        game.timeserStats[4].skip = 1;
        game.whichCheckpointReached = 3;
        game.currentWorld = 2;
        return game;
    }

    // The 616-character form, laid out as GameFileContents.EncodeToString lays it out.
    static string FixedWidth(GameFileContents g)
    {
        string s = "1" + g.options.EncodeToString();
        foreach (GameFileFactPair pair in g.factPairs) s += pair.EncodeToString();
        foreach (GameFileTimeserStats stats in g.timeserStats) s += stats.EncodeToString();
        // Each of these takes one digit except repeatTimeser, which takes two; a value of 10 or
        // more here would widen the record past 616.
        s += g.whichCheckpointReached.ToString("0") + g.currentWorld.ToString("0") + g.repeat.ToString("0") + g.repeatTimeser.ToString("00");
        foreach (int r in g.repeatTimesee) s += r.ToString("0");
        foreach (int t in g.timeserOrder) s += t.ToString("00");
        // "00.00" always writes five characters, for example 3.5 as "03.50".
        return s + g.baseAnswerTime.ToString("00.00");
    }

    [Fact]
    public void TheFixedWidthRecordsReadBackInBothReaders()
    {
        string sdb = FixedWidth(PlayedGame());
        Assert.Equal(616, sdb.Length);

        GameFileContents loaded = new GameFileContents("other");
        loaded.DecodeFromString(sdb);
        Assert.Equal(12, loaded.factPairs[2, 6].attempts);
        Assert.Equal(9, loaded.factPairs[2, 6].successes);
        Assert.Equal(1, loaded.factPairs[2, 6].completed);
        Assert.Equal(125, loaded.timeserStats[2].numMinutesOnTimeser);
        Assert.Equal(31, loaded.timeserStats[2].attempts);
        Assert.Equal(4, loaded.timeserStats[2].challenges);
        Assert.Equal(1, loaded.timeserStats[4].skip);
        Assert.Equal(2, loaded.currentWorld);

        // L1_GameSession reads the same slices from its game file.
        Application.dataPath = dataFolder;
        Directory.CreateDirectory(Path.Combine(dataFolder, "SavedGames"));
        File.WriteAllText(Path.Combine(dataFolder, "SavedGames", "game.txt"), sdb);
        L1_GameSession session = new L1_GameSession();
        // The session reads from Application.dataPath/SavedGames/game.txt, which is why dataPath
        // is pointed at the temp folder first.
        Assert.Equal(1, session.DoFrame_LoadGame());
        Assert.Equal(12, session.sessionData.factPairs[2, 6].attempts);
        // The session holds completed and skip as booleans, so the stored 1 reads back as true.
        Assert.True(session.sessionData.factPairs[2, 6].completed);
        Assert.Equal(125, session.sessionData.timeserStats[2].numMinutesOnTimeser);
        Assert.True(session.sessionData.timeserStats[4].skip);
        Assert.Equal(3, session.sessionData.whichCheckpointReached);
    }

    [Fact]
    public void AStringThatIsNoPackedGameLeavesTheGameAsItWas()
    {
        GameFileContents loaded = new GameFileContents("other");
        loaded.DecodeFromString("not a saved game");
        // Cutting the packed string to 40 characters leaves an incomplete record, which must be
        // rejected without partly filling the game.
        loaded.DecodeFromString(PlayedGame().EncodeToString().Substring(0, 40));
        Assert.Equal(0, loaded.factPairs[2, 6].attempts);
        Assert.Equal(0, loaded.currentWorld);
    }
}
