/*
 * Shows a looping preview movie for the selected world, with a hidden "Available in upgrade"
 * overlay and a prompt text on top. The constructor builds the tinted background, the overlay and
 * the prompt, and copies its texture and children into static fields. The static AssignMovieIdx,
 * called when a world option is clicked, can then reach the window without a reference. Because
 * those fields are static, only the most recently constructed instance is driven.
 */
using UnityEngine;

public class EnvironmentWindow2 : TextureWindow
{
    protected static TextWindow message;
    protected static GUITexture s_guiTexture;
    protected static int movieIdx;
    public static TextureWindow availableInUpgrade;

    public EnvironmentWindow2(int x, int y, int w, int h, string name) : base(x, y, w, h, name)
    {
        // Kept static so that AssignMovieIdx can retarget this window's texture; a later instance
        // overwrites it.
        s_guiTexture = guiTexture;

        guiTexture.texture = WA.S.recycleBackgroundAsset;
        guiTexture.color = new Color(0.11764706f, 0.27450982f, 0.27450982f, 0.5f);


        availableInUpgrade = new TextureWindow(40, 40, 250, 180, "Available in upgrade");
        availableInUpgrade.guiTexture.texture = WA.S.mapAvailableInUpgradeAsset;
        AddChild(availableInUpgrade);
        availableInUpgrade.AddZ(2);
        // Alpha 0 keeps the overlay invisible until the load button reveals it; a world-option
        // click sets it back to transparent.
        availableInUpgrade.guiTexture.color = new Color(0, 0, 0, 0);


        message = new TextWindow("Select an Environment");
        AddChild(message);
        message.SetPos(155, 75, TextWindow.TAWindowAnchorPoint.CENTER);
        string s = "Select an\n\nenvironment\n\nfor your\n\nnext number";
        message.SetText(s, TextWindow.TAWindowFontType.TA_FULLSIZE);

        // -1 marks that no movie has been chosen yet.
        movieIdx = -1;
    }

    protected override bool HandleDraw(EventData eventData)
    {
        if (movieIdx >= 0 && movieIdx <= 2) // Dungeon, Machine, Lava
        {
        }
        return true;
    }

    public static void AssignMovieIdx(int idx)
    {
        movieIdx = idx;

        // Clamps to the three movies, so idx 3 plays Lava and idx -5 plays Dungeon.
        if (movieIdx < 0) movieIdx = 0;
        if (movieIdx > 2) movieIdx = 2;

        // All three are stopped first so that only the newly chosen movie keeps playing.
        WA.S.movieTexture_Dungeon.Stop();
        WA.S.movieTexture_Machine.Stop();
        WA.S.movieTexture_Lava.Stop();

        MovieTexture movieTexture;
        switch (movieIdx)
        {
            case 0:
                movieTexture = WA.S.movieTexture_Dungeon;
                break;

            case 1:
                movieTexture = WA.S.movieTexture_Machine;
                break;

            case 2:
                movieTexture = WA.S.movieTexture_Lava;
                break;

            default:
                movieTexture = WA.S.movieTexture_Dungeon;
                break;
        }

        s_guiTexture.texture = movieTexture;
        // Replaces the dim teal tint from the constructor with grey at half alpha while a movie
        // shows.
        s_guiTexture.color = new Color(.5f, .5f, .5f, .5f);

        movieTexture.loop = true;
        movieTexture.Play();

        // The prompt is cleared once a movie is visible behind it.
        message.SetText("", TextWindow.TAWindowFontType.TA_FULLSIZE);
    }
}
