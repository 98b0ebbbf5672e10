/*
 * Results panel run as a state machine in mode. It fades in, then reveals, every half second, the
 * 1-based numbers of the answers marked 1 in ScoreControl_script.gotRight. It does the same for
 * those marked 0 in the second column, then shows a message chosen by the count of right answers.
 * After four seconds it fades out the panel and every text and lowers itself. It then raises
 * either the repeat splash or nothing depending on the final battle, and raises the winner frame
 * when FileIO_script reports all completed. Each mode block runs in order within one draw, so a
 * mode change can take effect in the same frame.
 */
using UnityEngine;

public class ResultsFrame : TextureWindow
{
    protected float startTime;

    protected TextWindow message;

    protected TextWindow[] numbersRight;
    protected TextWindow[] numbersWrong;
    /// <summary>
    /// Sixteen messages: index 0 to 11 is the right-answer count, and a perfect 12 picks randomly
    /// among indices 12 to 15.
    /// </summary>
    protected string[] resultsMessage = { "Uh-Oh", "Ooops!",
            "More practice.", "Try again", "Keep practicing!", "Hang in there!",
            "Keep on trying!", "Good job!", "Doing great!", "A couple more!",
            "Almost there!", "Oh, SO CLOSE!!", "WAY TO GO!!",
            "YOU'RE AMAZING!!", "CONGRATULATIONS!", "YOU DID IT!!" };

    protected int mode;
    /// <summary>
    /// childWindowIdx is the next free slot in the column being filled; gotRightListIdx is the scan
    /// position in gotRight.
    /// </summary>
    protected int childWindowIdx;
    protected int gotRightListIdx;

    protected int numRight; // Number we got right;

    public ResultsFrame(int x, int y, int w, int h, string name) : base(x, y, w, h, name)
    {
        startTime = Time.time;

        guiTexture.texture = WA.S.resultsPanelAsset;

        message = new TextWindow("Message");
        AddChild((Window)message);
        message.SetPos(-1, 418, TextWindow.TAWindowAnchorPoint.CENTER);
        message.SetText("", TextWindow.TAWindowFontType.TA_FULLSIZE);

        numbersRight = new TextWindow[12];
        numbersWrong = new TextWindow[12];
        for (int i = 0; i < 12; i++)
        {
            numbersRight[i] = new TextWindow("NumberRight" + i);
            numbersWrong[i] = new TextWindow("NumberWrong" + i);
            AddChild(numbersRight[i]);
            AddChild(numbersWrong[i]);
            // Two columns of six: i 0 to 5 at the base x, i 6 to 11 shifted 60 right, with each
            // row 45 lower. For example, i = 7 lands at x 263, y 250.
            numbersRight[i].SetPos(203 + (i <= 5 ? 0 : 60), 295 - (i % 6) * 45, TextWindow.TAWindowAnchorPoint.CENTER);
            numbersWrong[i].SetPos(378 + (i <= 5 ? 0 : 60), 295 - (i % 6) * 45, TextWindow.TAWindowAnchorPoint.CENTER);
            numbersRight[i].SetText("", TextWindow.TAWindowFontType.TAWHITE_FULLSIZE);
            numbersWrong[i].SetText("", TextWindow.TAWindowFontType.TAWHITE_FULLSIZE);
        }

        Color c = guiTexture.color;
        // The panel starts fully transparent for the mode 0 fade-in.
        c.a = 0;
        guiTexture.color = c;

        mode = 0;
        GB.noUpdate = true;

        AudioSource.PlayClipAtPoint(SndC.C.resultsPanelFade, Camera.main.transform.position);
    }

    protected override bool HandleDraw(EventData eventData)
    {
        if (mode == 0) // fade in
        {
            Color c = guiTexture.color;
            c.a += Time.deltaTime * 2;

            if (c.a > 1)
            {
                c.a = 1;
                mode = 1;
            }

            guiTexture.color = c;

            // Reset on every fade-in frame so that counting in mode 2 starts from zero.
            numRight = 0;
        }

        if (mode == 1)
        {
            // Passes on the first frame with any elapsed time, so mode 1 moves to mode 2 almost at
            // once.
            if (Time.time - startTime > 0.0f)
            {
                mode = 2;
                childWindowIdx = 0;
                gotRightListIdx = 0;

                startTime = Time.time;
            }
        }

        if (mode == 2)
        {
            if (Time.time - startTime > 0.5f) // Saw 0.3 too fast
            {
                int num = 0;
                
                // Skips entries that are not 1 and stops after the first 1; num is its 1-based
                // position. With gotRight starting 0,1,1 the first ticks show 2 and then 3.
                while (gotRightListIdx < 12)
                {
                    if (ScoreControl_script.gotRight[gotRightListIdx++] == 1)
                    {
                        numRight++;
                        num = gotRightListIdx;
                        break;
                    }
                }
                
                // num stays 0 once the scan reaches the end with no further 1, which ends this
                // column.
                if (num == 0)
                {
                    mode = 3;
                    childWindowIdx = 0;
                    gotRightListIdx = 0;
                    
                    startTime = Time.time - 1;
                }
                else
                {
                    numbersRight[childWindowIdx++].SetText(num.ToString(), TextWindow.TAWindowFontType.TAWHITE_FULLSIZE);
                    
                    AudioSource.PlayClipAtPoint(SndC.C.resultsPassedOff1, Camera.main.transform.position);
                }
                
                // Restarts the half-second timer after every tick, whether a number was shown or
                // the mode changed.
                startTime = Time.time;
            }
        }

        if (mode == 3)
        {
            if (Time.time - startTime > 0.5f)
            {
                int num = 0;
                
                while (gotRightListIdx < 12)
                {
                    // Only entries equal to 0 count as wrong; any other value is in neither
                    // column.
                    if (ScoreControl_script.gotRight[gotRightListIdx++] == 0)
                    {
                        num = gotRightListIdx;
                        break;
                    }
                }
                
                if (num == 0)
                {
                    mode = 4;
                    startTime = Time.time;
                }
                else
                {
                    // childWindowIdx was reset to 0 on entering mode 3, so this column fills from
                    // its first slot.
                    numbersWrong[childWindowIdx++].SetText(num.ToString(), TextWindow.TAWindowFontType.TAWHITE_FULLSIZE);
                    AudioSource.PlayClipAtPoint(SndC.C.resultsPractice1, Camera.main.transform.position);
                }
                
                startTime = Time.time;
            }
        }

        if (mode == 4)
        {
            if (Time.time - startTime > 0.5f)
            {
                int idx = numRight;
                // For example, numRight 12 plus Random.Range(0, 4) gives 12 to 15, because the
                // integer upper bound is exclusive.
                if (idx == 12)
                    idx += Random.Range(0, 4);

                if (idx < 0)
                    idx = 0;

                // The clamps keep the index inside the 16-entry array.
                if (idx > 15)
                    idx = 15;

                message.SetText(resultsMessage[idx], TextWindow.TAWindowFontType.TA_FULLSIZE);

                startTime = Time.time;

                mode = 5;

                // The sound depends on whether the final battle was won.
                if (ScoreControl_script.DidWeWinFinalBattle() == false)
                    AudioSource.PlayClipAtPoint(SndC.C.keepPracticing1, Camera.main.transform.position);
                else
                    AudioSource.PlayClipAtPoint(SndC.C.mediaApplause, Camera.main.transform.position);
            }
        }

        if (mode == 5)
        {
            if (Time.time - startTime > 4)
            {
                mode = 6;
                AudioSource.PlayClipAtPoint(SndC.C.resultsPanelFade, Camera.main.transform.position);
            }
        }

        if (mode == 6) // fade out
        {
            Color c = guiTexture.color;
            c.a -= Time.deltaTime * 2;

            if (c.a < 0)
            {
                c.a = 0;
                mode = 7;
            }

            guiTexture.color = c;

            // The text materials follow the panel's alpha so that everything fades together.
            message.guiText.material.color = new Color(0.5f, 0.5f, 0.5f, c.a);
            for (int i = 0; i < 12; i++)
            {
                numbersRight[i].guiText.material.color = new Color(0.5f, 0.5f, 0.5f, c.a);
                numbersWrong[i].guiText.material.color = new Color(0.5f, 0.5f, 0.5f, c.a);
            }
        }

        if (mode == 7)
        {
            // Mode 7 runs for a single draw, since it moves to mode 8 below.
            TAWindowBase.LowerResultsFrame();

            if (ScoreControl_script.DidWeWinFinalBattle() == false)
                TAWindowBase.RaiseRepeatSplash();
            else
                GB.noUpdate = false;
            if (GB.ND)
                GB.SSDebug("7");

            startTime = Time.time;
            mode = 8;

            if (FileIO_script.AreAllTimesersCompleted() == true)
                TAWindowBase.RaiseWinnerFrame();
        }

        if (mode == 8)
        {
            // After five seconds mode becomes 9, which no block handles, so HandleDraw then does
            // nothing.
            if (Time.time - startTime > 5)
                mode = 9;
        }

        return true;
    }
}
