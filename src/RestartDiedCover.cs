/*
 * Full-screen black cover at depth 500 that fades the screen to black and optionally shows "TRY
 * AGAIN!". It then tears down the shell and score state, lowers the three HUDs and loads the
 * basket level. After the load it waits one second, fades the cover away over half a second and
 * finally lowers itself and clears GB.noUpdate. The startedLoad flag splits HandleDraw into the
 * before-load and after-load phases, each timed from startTime.
 */
using UnityEngine;

public class RestartDiedCover : TextureWindow
{
    protected float startTime;
    protected float fadeToBlackTime;
    protected TextWindow childDiedText;

    /// <summary>
    /// False while fading to black; true once Application.LoadLevel has been issued, which switches
    /// HandleDraw to its second phase.
    /// </summary>
    protected bool startedLoad;

    public RestartDiedCover(int x, int y, int w, int h, string name, bool _died, float _fadeToBlackTime) : base(x, y, w, h, name, 500)
    {
        fadeToBlackTime = _fadeToBlackTime;

        startTime = Time.time;

        guiTexture.texture = WA.S.solidColorBlackAsset;
        guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);

        if (_died == true)
        {
            childDiedText = new TextWindow("Died Text");
            AddChild(childDiedText);
            childDiedText.SetPos(-1, Screen.height / 2, TextWindow.TAWindowAnchorPoint.CENTER);
            childDiedText.SetText("TRY AGAIN!", TextWindow.TAWindowFontType.TA_FULLSIZE);
        }
    }

    protected override bool HandleDraw(EventData eventData)
    {
        float runTime = Time.time - startTime;

        if (startedLoad == false)
        {
            // Re-asserted on every frame of the first phase, so updates stay paused until the end
            // of the second phase.
            GB.noUpdate = true;
            if (runTime < fadeToBlackTime)
            {
                startedLoad = false;

                // For example, fadeToBlackTime 2 at runTime 0.5 gives alpha 0.25. If
                // fadeToBlackTime is 0 or less, this branch is never taken and loading starts on
                // the first draw.
                float a = runTime / fadeToBlackTime;

                guiTexture.color = new Color(0.5f, 0.5f, 0.5f, a);
            }
            else
            {
                guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                ShellControl_script.TerminateShell(false);

                ScoreControl_script.EndFact();
                ScoreControl_script.EndMiniBossBattleDied();
                ScoreControl_script.EndBasketBossBattle();
                ScoreControl_script.EndFinalBossBattle();

                TAWindowBase.LowerGameHUD(0);
                TAWindowBase.LowerGameHUD(1);
                TAWindowBase.LowerGameHUD(2);

                ScoreControl_script.Healed();

                Shader.SetGlobalFloat("ScratchAlphaFac", 1.0f);

                // Set before the load call so that the next draw enters the second phase.
                // startTime is reset below so that runTime then counts from the load.
                startedLoad = true;
                Application.LoadLevel(LevelControl_script.GetBasketName());
                GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
                GB.playedWaaah = false;


                startTime = Time.time;
            }
        }
        else // we just did Application.LoadLevel
        {
            // For the first second after the load, the cover stays at full alpha 1.0.
            if (runTime < 1.0f) // we are wait for others to clear their deck
            {
            }
            else if (runTime >= 1.0f && runTime < 1.5f)
            {
                if (childDiedText != null)
                {
                    childDiedText.Disable(true);
                    childDiedText = null;
                }

                // Alpha drops from 1.0 to 0.5 at one second and then falls linearly; runTime 1.25
                // gives a = 0.5 and alpha 0.25.
                float a = (runTime - 1.0f) / (0.5f);
                guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f * (1.0f - a));
            }
            else
            {
                // Past 1.5 s the cover lowers itself and re-enables updates.
                TAWindowBase.LowerRestartDied();
                GB.noUpdate = false;
                if (GB.ND)
                    GB.SSDebug("9");
            }

        }

        return true;
    }
}
