using UnityEngine;

/// <summary>
/// World button of the four-world recycle screen. It swaps between on and off art on hover, and on
/// click selects its world index (0 Dungeon, 1 Machine, 2 Lava, 3 Ruins).
/// </summary>
public class WorldOption : TextureWindow
{
    private Texture2D textureOn;
    private Texture2D textureOff;
    private int      worldIdx;

    public WorldOption(int x, int y, int w, int h, string name, Texture2D _textureOn, Texture2D _textureOff, Texture2D _textureScreenshot, int _worldIdx) : base(x, y, w, h, name)
    {
        textureOn = _textureOn;
        textureOff = _textureOff;

        guiTexture.texture = textureOff;

        worldIdx = _worldIdx;
    }

    protected override bool HandleMouseEnter(EventData eventData)
    {
        guiTexture.texture = textureOn;
        AudioUtils_script.PlayDelayedAtCamera(WA.S.overButton1Asset, Time.time, 0.75f);
        return true;
    }

    protected override bool HandleMouseExit(EventData eventData)
    {
        guiTexture.texture = textureOff;
        return true;
    }

    protected override bool HandleMouseDown(EventData eventData)
    {
        // Set World Name
        string worldName = "Dungeon";

        if (worldIdx == 1)
            worldName = "Machine";
        if (worldIdx == 2)
            worldName = "Lava";
        if (worldIdx == 3)
            worldName = "Ruins";

        RecycleFrame.worldName.SetText(worldName, TextWindow.TAWindowFontType.TA_HALFSIZE);

        // Set World Movie
        EnvironmentWindow.AssignMovieIdx(worldIdx);

        // Allow Loading
        RecycleFrame.worldIdx = worldIdx;

        // Hide Upgrade Message
        EnvironmentWindow.availableInUpgrade.guiTexture.color = new Color(0,0,0,0);

        AudioUtils_script.PlayDelayedAtCamera(WA.S.buttonPress1Asset, Time.time, 0.75f);

        return true;
    }
}
