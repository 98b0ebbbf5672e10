using UnityEngine;

/// <summary>
/// Load button of the four-world recycle screen. It loads the selected world, or shows the locked
/// notice if this edition, its expiry or the access level read at launch (GB.canPlay_*) does not
/// allow it.
/// </summary>
public class RecyclerLoadButton : TextureWindow
{
    private Texture2D textureOn;
    private Texture2D textureOff;

    public RecyclerLoadButton(int x, int y, int w, int h, string name, Texture2D _textureOn, Texture2D _textureOff)
        : base(x, y, w, h, name)
    {
        textureOn = _textureOn;
        textureOff = _textureOff;

        guiTexture.texture = textureOff;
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
        // Clicks do nothing until a world in 0..3 is chosen.
        if (RecycleFrame.worldIdx >= 0 && RecycleFrame.worldIdx <= 3)
        {
            // Dungeon is always playable; the others need FULL, or PILOT that has not expired.
            bool goodToLoad = false;

            if (RecycleFrame.worldIdx == 0)
                goodToLoad = true;

            if (GB.gameVersion == GB.GameVersionEnum.FULL)
                goodToLoad = true;

            if (GB.gameVersion == GB.GameVersionEnum.PILOT && GB.ExpiredVersion() == false)
                goodToLoad = true;

            // ...and the world must be unlocked by the access level.
            if ((RecycleFrame.worldIdx == 1 && !GB.canPlay_Machine) ||
                (RecycleFrame.worldIdx == 2 && !GB.canPlay_Lava) ||
                (RecycleFrame.worldIdx == 3 && !GB.canPlay_Ruins))
                goodToLoad = false;

            if (goodToLoad == true)
            {
                // The frame does the actual switch once its fade-out finishes.
                FileIO_script.SetCurrentWorld(RecycleFrame.worldIdx);

                if (CheckpointText.childCheckpoint != null)
                    CheckpointText.childCheckpoint.guiText.text = "";

                if (CheckpointText.childCongratulations != null)
                    CheckpointText.childCongratulations.guiText.text = "";

                AudioUtils_script.PlayDelayedAtCamera(WA.S.buttonPress2Asset, Time.time, 0.75f);

                RecycleFrame.fadeOut = true;
            }
            else
            {
                // Show Upgrade Message
                EnvironmentWindow.availableInUpgrade.guiTexture.color = new Color(.5f, .5f, .5f, 0.5f);

                AudioUtils_script.PlayDelayedAtCamera(WA.S.buttonPress3Asset, Time.time, 0.75f);
            }
        }

        return true;
    }
}
