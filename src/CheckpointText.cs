using UnityEngine;

/// <summary>
/// Checkpoint screen that TAWindowBase.RaiseCheckpoint puts up: it fades to black under
/// "CHECKPOINT REACHED" and "Congratulations!", then loads the level of the checkpoint the level
/// script recorded and fades back in. After a world's final level (checkpoint 5, which the final
/// levels do not count on) it first raises the recycle screen to choose the next world.
/// mode: 0 fade to black, 3 wait for the recycle screen (which sets 4), 4 load, 5 fade in.
/// </summary>
public class CheckpointText : TextureWindow
{
    public static int mode;
    public static TextWindow childCheckpoint;
    public static TextWindow childCongratulations;

    protected float startTime;
    protected bool worldDone;

    public CheckpointText(int x, int y, int w, int h, string name) : base(x, y, w, h, name, 400)
    {
        startTime = Time.time;
        // Read before the level script counts the checkpoint in the same frame.
        worldDone = FileIO_script.GetWhichCheckpointReached() == 5;

        guiTexture.texture = WA.S.solidColorBlackAsset;
        guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);

        childCheckpoint = new TextWindow("Checkpoint Text");
        AddChild(childCheckpoint);
        childCheckpoint.SetPos(-1, Screen.height / 2 + 50, TextWindow.TAWindowAnchorPoint.CENTER);
        childCheckpoint.SetText("CHECKPOINT REACHED", TextWindow.TAWindowFontType.TA_FULLSIZE);

        childCongratulations = new TextWindow("Congratulations Text");
        AddChild(childCongratulations);
        childCongratulations.SetPos(-1, Screen.height / 2 - 50, TextWindow.TAWindowAnchorPoint.CENTER);
        childCongratulations.SetText("Congratulations!", TextWindow.TAWindowFontType.TA_FULLSIZE);

        mode = 0;
    }

    protected override bool HandleDraw(EventData eventData)
    {
        float runTime = Time.time - startTime;
        GB.noUpdate = true;

        if (mode == 0)
        {
            // Black (alpha 0.5) after half a second; the text is held for 3 seconds.
            guiTexture.color = new Color(0.5f, 0.5f, 0.5f, Mathf.Min(runTime, 0.5f));
            if (runTime >= 3.0f)
            {
                mode = 4;
                if (worldDone)
                {
                    // 5 wraps to 1: the next world starts at its first level.
                    FileIO_script.IncrementCheckpointReached();
                    mode = 3;
                    TAWindowBase.RaiseRecycleFrame();
                }
            }
        }

        if (mode == 4)
        {
            Application.LoadLevel(LevelControl_script.GetBasketName());
            startTime = Time.time;
            mode = 5;
        }
        else if (mode == 5 && runTime >= 1.0f)
        {
            // As RestartDiedCover: a second for the new level to settle, then half a second of fade.
            float a = (runTime - 1.0f) / 0.5f;
            guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f * (1.0f - a));
            childCheckpoint.guiText.text = "";
            childCongratulations.guiText.text = "";
            if (a >= 1.0f)
            {
                TAWindowBase.LowerCheckpoint();
                childCheckpoint = null;
                childCongratulations = null;
                GB.noUpdate = false;
            }
        }

        return true;
    }
}
