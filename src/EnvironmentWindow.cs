/*
 * Builds the recycle screen's preview pane: a tinted background, a transparent upgrade notice and
 * a prompt, with movieIdx at -1 until a world is picked. AssignMovieIdx works through the static
 * fields, so an instance must be built first to set s_guiTexture and message. It clamps the index,
 * stops every world movie, and plays the chosen one looping on the pane while blanking the prompt.
 */
using UnityEngine;

/// <summary>
/// Preview pane of the four-world recycle screen. Its static fields let the world buttons call
/// AssignMovieIdx without holding an instance.
/// </summary>
public class EnvironmentWindow : TextureWindow
{
    protected static TextWindow message;
    protected static GUITexture s_guiTexture;
    protected static int movieIdx;
    public static TextureWindow availableInUpgrade;

    public EnvironmentWindow(int x, int y, int w, int h, string name) : base(x, y, w, h, name)
    {
        // The static method drives this instance's texture; a later instance replaces the one kept
        // here.
        s_guiTexture = guiTexture;

        guiTexture.texture = WA.S.recycleBackgroundAsset;
        guiTexture.color = new Color(0.11764706f, 0.27450982f, 0.27450982f, 0.5f);

        availableInUpgrade = new TextureWindow(40, 40, 250, 180, "Available in upgrade");
        availableInUpgrade.guiTexture.texture = WA.S.mapAvailableInUpgradeAsset;
        AddChild(availableInUpgrade);
        availableInUpgrade.AddZ(2);
        // An alpha of zero leaves the notice invisible.
        availableInUpgrade.guiTexture.color = new Color(0, 0, 0, 0);

        message = new TextWindow("Select an Environment");
        AddChild(message);
        message.SetPos(155, 75, TextWindow.TAWindowAnchorPoint.CENTER);
        string s = "Select an\n\nenvironment\n\nfor your\n\nnext number";
        message.SetText(s, TextWindow.TAWindowFontType.TA_FULLSIZE);

        movieIdx = -1;
    }

    public static void AssignMovieIdx(int idx)
    {
        movieIdx = idx;

        // The index is kept to 0..3, so 5 shows Ruins and -2 shows Dungeon.
        if (movieIdx < 0) movieIdx = 0;
        if (movieIdx > 3) movieIdx = 3;

        // All four stop first, so only the chosen movie keeps playing.
        WA.S.movieTexture_Dungeon.Stop();
        WA.S.movieTexture_Machine.Stop();
        WA.S.movieTexture_Lava.Stop();
        WA.S.movieTexture_Ruins.Stop();

        MovieTexture movieTexture = WA.S.movieTexture_Dungeon;
        if (movieIdx == 1) movieTexture = WA.S.movieTexture_Machine;
        if (movieIdx == 2) movieTexture = WA.S.movieTexture_Lava;
        if (movieIdx == 3) movieTexture = WA.S.movieTexture_Ruins;

        s_guiTexture.texture = movieTexture;
        s_guiTexture.color = new Color(.5f, .5f, .5f, .5f);

        movieTexture.loop = true;
        movieTexture.Play();

        message.SetText("", TextWindow.TAWindowFontType.TA_FULLSIZE);
    }
}
