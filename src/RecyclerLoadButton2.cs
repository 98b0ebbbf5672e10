/*
 * Load button for RecycleFrame2. It swaps between on and off textures on hover and plays a sound
 * when the pointer enters. On click it checks the world chosen through WorldOption2 against the
 * game version. An allowed world is stored as the current world, the checkpoint texts are cleared
 * and the frame's fade-out starts. Otherwise the upgrade overlay in EnvironmentWindow2 is shown.
 */
using UnityEngine;

public class RecyclerLoadButton2 : TextureWindow
{
    private Texture2D textureOn;
    private Texture2D textureOff;

    public RecyclerLoadButton2(int x, int y, int w, int h, string name, Texture2D _textureOn, Texture2D _textureOff)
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
        // With worldIdx at -1 (nothing picked) or outside 0 to 2, the click does nothing.
        if (RecycleFrame2.worldIdx >= 0 && RecycleFrame2.worldIdx <= 2)
        {
            // The three checks below are independent and any one of them allows loading. Dungeon
            // is always allowed, FULL allows every world, and PILOT allows every world only while
            // GB.ExpiredVersion() is false. Any other version can load only Dungeon.
            bool goodToLoad = false;

            // This is for dungeon, which is always playable
            if (RecycleFrame2.worldIdx == 0)
                goodToLoad = true;

            // This is for FULL version, always playable
            if (GB.gameVersion == GB.GameVersionEnum.FULL)
                goodToLoad = true;

            // And if this is PILOT and it has not expired, playable
            if (GB.gameVersion == GB.GameVersionEnum.PILOT && GB.ExpiredVersion() == false)
                goodToLoad = true;

            if (goodToLoad == true)
            {
                // The world is recorded now, before the fade-out, which RecycleFrame2.HandleDraw
                // completes on later frames.
                FileIO_script.SetCurrentWorld(RecycleFrame2.worldIdx);

                if (CheckpointText.childCheckpoint != null)
                    CheckpointText.childCheckpoint.guiText.text = "";

                if (CheckpointText.childCongratulations != null)
                    CheckpointText.childCongratulations.guiText.text = "";

                AudioUtils_script.PlayDelayedAtCamera(WA.S.buttonPress2Asset, Time.time, 0.75f);

                // Setting the static flag is enough; RecycleFrame2 reacts to it in its next
                // HandleDraw.
                RecycleFrame2.fadeOut = true;
            }
            else
            {
                // Show Upgrade Message
                EnvironmentWindow2.availableInUpgrade.guiTexture.color = new Color(.5f, .5f, .5f, 0.5f);

                AudioUtils_script.PlayDelayedAtCamera(WA.S.buttonPress3Asset, Time.time, 0.75f);
            }
        }

        return true;
    }
}
