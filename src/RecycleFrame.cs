/*
 * Builds a world-selection screen with four world options (indices 0 to 3), an environment window,
 * a world-name label, a load button, a cursor sprite and a full-size black cover used for fading.
 * The constructor switches to shell music, sets GB.noUpdate, resets the static worldIdx and starts
 * a fade-in. HandleDraw fades the cover's alpha from 0.5 down to 0. When outside code sets the
 * static fadeOut flag, HandleDraw fades the cover back to 0.5. It then stops the four world
 * movies, lowers this frame through TAWindowBase and sets CheckpointText.mode to 4.
 */
using UnityEngine;

public class RecycleFrame : TextureWindow
{
    protected EnvironmentWindow environmentWindow;
    protected WorldOption worldOptionDungeon;
    protected WorldOption worldOptionMachine;
    protected WorldOption worldOptionLava;
    protected WorldOption worldOptionRuins;
    protected RecyclerLoadButton loadButton;
    /// <summary>
    /// Static so that option buttons can write the selected world's name without holding a
    /// reference to this frame.
    /// </summary>
    public static TextWindow worldName;

    protected float startTime;

    // Cover stuff:
    protected TextureWindow cover;
    /// <summary>
    /// Static selection shared with other classes; -1 means no world has been picked.
    /// </summary>
    public static int worldIdx;
    /// <summary>
    /// Static so that other classes can start the fade-out by setting fadeOut.
    /// </summary>
    public static bool fadeIn;
    public static bool fadeOut;

    public RecycleFrame(int x, int y, int w, int h, string name, float z) : base(x, y, w, h, name, z)
    {
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.SHELL;

        startTime = Time.time;

        guiTexture.texture = WA.S.recycleFrameAsset2;
        environmentWindow = new EnvironmentWindow(79, 160, 360, 256, "EnvironmentWindow");
        AddChild(environmentWindow);
        environmentWindow.AddZ(-2.1f);

        worldOptionDungeon = new WorldOption(313, 29, 100, 75, "Dungeon Option", WA.S.recycleButtonDungeonOnAsset, WA.S.recycleButtonDungeonOffAsset, WA.S.recycleScreenshotDungeonAsset, 0);
        AddChild(worldOptionDungeon);
        worldOptionDungeon.AddZ(-2);

        worldOptionMachine = new WorldOption(420, 91, 100, 75, "Machine Option", WA.S.recycleButtonMachineOnAsset, WA.S.recycleButtonMachineOffAsset, WA.S.recycleScreenshotMachineAsset, 1);
        AddChild(worldOptionMachine);
        worldOptionMachine.AddZ(-2);

        worldOptionLava = new WorldOption(471, 195, 100, 75, "Lava Option", WA.S.recycleButtonLavaOnAsset, WA.S.recycleButtonLavaOffAsset, WA.S.recycleScreenshotLavaAsset, 2);
        AddChild(worldOptionLava);
        worldOptionLava.AddZ(-2);

        worldOptionRuins = new WorldOption(453, 302, 100, 75, "Ruins Option", WA.S.recycleButtonRuinsOnAsset, WA.S.recycleButtonRuinsOffAsset, WA.S.recycleScreenshotRuinsAsset, 3);
        AddChild(worldOptionRuins);
        worldOptionRuins.AddZ(-2);

        worldName = new TextWindow("World Name");
        AddChild(worldName);
        worldName.SetPos(285, 140, TextWindow.TAWindowAnchorPoint.CENTER);
        worldName.SetText("", TextWindow.TAWindowFontType.TA_HALFSIZE);

        loadButton = new RecyclerLoadButton(438, 420, 133, 39, "Load Button", WA.S.recycleButtonLoadOnAsset, WA.S.recycleButtonLoadOffAsset);
        AddChild(loadButton);
        loadButton.AddZ(-2);

        Recycle_MOUSE mouse = new Recycle_MOUSE(0, 0, 20, 20, "Recycle_MOUSE Mouse");
        AddChild(mouse);

        // Initialize cover
        cover = new TextureWindow(0, 0, w, h, "Fade Cover");
        // The cover is added after every other child and starts at alpha 0.5, which is the dark
        // end of both fades.
        AddChild(cover);
        cover.guiTexture.texture = WA.S.solidColorBlackAsset;
        cover.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        // Reset on every construction so that a previous selection does not carry over.
        worldIdx = -1;

        // Only set here; this class never clears it.
        GB.noUpdate = true;

        fadeIn = true;
        fadeOut = false;
    }

    protected override bool HandleDraw(EventData eventData)
    {
        // Handle fadeIn
        if (fadeIn)
        {
            float alpha = cover.guiTexture.color.a;
            // At 1.5 per second the cover goes from 0.5 to 0 in about a third of a second.
            alpha -= Time.deltaTime * 1.5f;

            // Clamps at 0 and ends the fade-in, so later frames leave the cover alone.
            if (alpha < 0)
            {
                alpha = 0.0f;
                fadeIn = false;
            }

            cover.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }

        // Handle fadeOut
        if (fadeOut)
        {
            float alpha = cover.guiTexture.color.a;
            // Same rate as the fade-in, rising toward the 0.5 that the cover started at.
            alpha += Time.deltaTime * 1.5f;

            if (alpha >= 0.5f)
            {
                alpha = 0.5f;
                // fadeOut is cleared before the teardown steps, so they run only once per
                // fade-out.
                fadeOut = false;

                // Stops all four movies, including Ruins.
                WA.S.movieTexture_Dungeon.Stop();
                WA.S.movieTexture_Machine.Stop();
                WA.S.movieTexture_Lava.Stop();
                WA.S.movieTexture_Ruins.Stop();
                
                TAWindowBase.LowerRecycleFrame();

                // The checkpoint mode is set after the frame is lowered, once the screen is fully
                // covered.
                CheckpointText.mode = 4;
            }

            cover.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }

        return true;
    }
}
