/*
 * Builds the three-world selection screen: Dungeon, Machine and Lava. It pairs with
 * EnvironmentWindow2, WorldOption2, RecyclerLoadButton2 and Recycle_MOUSE2. The constructor lays
 * out the children, sets shell music and GB.noUpdate, and begins a fade-in of the black cover.
 * WorldOption2 writes the static worldIdx and worldName, and RecyclerLoadButton2 sets the static
 * fadeOut. HandleDraw then darkens the cover and, once it is fully dark, stops the movies, lowers
 * this frame and sets CheckpointText.mode to 4.
 */
using UnityEngine;

public class RecycleFrame2 : TextureWindow
{
    protected EnvironmentWindow2 environmentWindow;
    protected WorldOption2 worldOptionDungeon;
    protected WorldOption2 worldOptionMachine;
    protected WorldOption2 worldOptionLava;
    protected RecyclerLoadButton2 loadButton;
    public static TextWindow worldName;

    protected float startTime;

    // Cover stuff:
    protected TextureWindow cover;
    /// <summary>
    /// Written by WorldOption2 on click and read by RecyclerLoadButton2; -1 makes the load button
    /// ignore clicks.
    /// </summary>
    public static int worldIdx;
    public static bool fadeIn;
    public static bool fadeOut;

    public RecycleFrame2(int x, int y, int w, int h, string name, float z) : base(x, y, w, h, name, z)
    {
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.SHELL;

        startTime = Time.time;

        guiTexture.texture = WA.S.recycleFrameAsset;
        environmentWindow = new EnvironmentWindow2(79, 150, 360, 256, "EnvironmentWindow");
        AddChild(environmentWindow);
        environmentWindow.AddZ(-2.1f);

        worldOptionDungeon = new WorldOption2(410, 43, 100, 75, "Dungeon Option", WA.S.recycleButtonDungeonOnAsset, WA.S.recycleButtonDungeonOffAsset, WA.S.recycleScreenshotDungeonAsset, 0);
        AddChild(worldOptionDungeon);
        worldOptionDungeon.AddZ(-2);

        worldOptionMachine = new WorldOption2(474, 138, 100, 75, "Machine Option", WA.S.recycleButtonMachineOnAsset, WA.S.recycleButtonMachineOffAsset, WA.S.recycleScreenshotMachineAsset, 1);
        AddChild(worldOptionMachine);
        worldOptionMachine.AddZ(-2);

        worldOptionLava = new WorldOption2(476, 243, 100, 75, "Lava Option", WA.S.recycleButtonLavaOnAsset, WA.S.recycleButtonLavaOffAsset, WA.S.recycleScreenshotLavaAsset, 2);
        AddChild(worldOptionLava);
        worldOptionLava.AddZ(-2);

        worldName = new TextWindow("World Name");
        AddChild(worldName);
        worldName.SetPos(285, 130, TextWindow.TAWindowAnchorPoint.CENTER);
        worldName.SetText("", TextWindow.TAWindowFontType.TA_HALFSIZE);

        loadButton = new RecyclerLoadButton2(456, 362, 133, 39, "Load Button", WA.S.recycleButtonLoadOnAsset, WA.S.recycleButtonLoadOffAsset);
        AddChild(loadButton);
        loadButton.AddZ(-2);

        Recycle_MOUSE2 mouse = new Recycle_MOUSE2(0, 0, 20, 20, "Recycle_MOUSE Mouse");
        AddChild(mouse);

        // Initialize cover
        cover = new TextureWindow(0, 0, w, h, "Fade Cover");
        AddChild(cover);
        cover.guiTexture.texture = WA.S.solidColorBlackAsset;
        cover.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        // Reset to -1 so that loading stays blocked until a world option is clicked on this
        // screen.
        worldIdx = -1;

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
            // For example, a 0.1 s frame takes the alpha from 0.5 to 0.35; the cover clears after
            // about 0.33 s.
            alpha -= Time.deltaTime * 1.5f;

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
            alpha += Time.deltaTime * 1.5f;

            // Reaching 0.5 restores the starting darkness and triggers the one-time teardown
            // below.
            if (alpha >= 0.5f)
            {
                alpha = 0.5f;
                fadeOut = false;

                // Only the three movies that EnvironmentWindow2 can play are stopped here.
                WA.S.movieTexture_Dungeon.Stop();
                WA.S.movieTexture_Machine.Stop();
                WA.S.movieTexture_Lava.Stop();

                TAWindowBase.LowerRecycleFrame();

                CheckpointText.mode = 4;
            }

            cover.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }

        return true;
    }
}
