using UnityEngine;

/// <summary>
/// Cover for a fall that costs a life but not the level: as RestartDiedCover it fades to black,
/// then, instead of reloading, puts the player back at GB.retracePosition (set by the level script
/// before raising it), re-arms the fall triggers and fades back in.
/// </summary>
public class RetraceDiedCover : RestartDiedCover
{
    public RetraceDiedCover(int x, int y, int w, int h, string name, bool _died, float _fadeToBlackTime) : base(x, y, w, h, name, _died, _fadeToBlackTime)
    {
    }

    protected override bool HandleDraw(EventData eventData)
    {
        float runTime = Time.time - startTime;
        GB.noUpdate = true;

        if (startedLoad == false)
        {
            guiTexture.color = new Color(0.5f, 0.5f, 0.5f, Mathf.Min(runTime / fadeToBlackTime, 1.0f));
            if (runTime >= fadeToBlackTime)
            {
                GB.scratchWrapper.transform.position = GB.retracePosition;
                GB.scratchWrapper.transform.rotation = GB.retraceRotation;
                GB.playedWaaah = false;
                GB.ruinsShrinking = false;

                startedLoad = true;
                startTime = Time.time;
            }
        }
        else if (runTime < 0.5f)
        {
            if (childDiedText != null)
            {
                childDiedText.Disable(true);
                childDiedText = null;
            }
            guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f * (1.0f - runTime / 0.5f));
        }
        else
        {
            TAWindowBase.LowerRetraceDied();
            GB.noUpdate = false;
        }

        return true;
    }
}
