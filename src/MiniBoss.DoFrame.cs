using UnityEngine;

/// <summary>
/// The half of MiniBoss that runs the battle (Ruins A and B): the shield before the way on opens
/// a third of the way from shieldStart to shieldEnd for each right answer, and falls back shut on a
/// wrong or timed-out one. Once it is fully open the barrier goes and DoFrame returns 1.
/// </summary>
public partial class MiniBoss
{
    protected int _DoFrame()
    {
        if (mode == -1)
        {
            positions = new Vector3[4];
            for (int i = 0; i < 4; i++)
                positions[i] = Vector3.Lerp(shieldStart.transform.position, shieldEnd.transform.position, i / 3f);
            shield.transform.position = positions[0];
            targetIdx = 0;
            decisionMode = 2;
            waitingForScratchToAnswer = false;
            ScoreControl_script.StartMiniBossBattle(battleIdx);
            mode = 0;
        }
        else if (mode == 0)
        {
            // 0 after a right answer: open a step; 1 after a wrong one: shut; 2: ask a new fact.
            if (decisionMode == 0 || (decisionMode == 1 && targetIdx > 0))
            {
                targetIdx = (decisionMode == 0) ? targetIdx + 1 : 0;
                oldPosition = shield.transform.position;
                startTime = Time.time;
                decisionMode = 2;
                mode = 1;
            }
            else if (decisionMode == 1)
                decisionMode = 2;
            else if (factCard == null)
                mode = 2;
        }
        else if (mode == 1)
        {
            float pct = (Time.time - startTime) / 1f;
            if (pct > 1) pct = 1;
            shield.transform.position = Vector3.Lerp(oldPosition, positions[targetIdx], pct);
            if (pct == 1)
            {
                mode = 0;
                if (targetIdx == 3)
                {
                    ScoreControl_script.EndMiniBossBattle();
                    barrier.SetActiveRecursively(false);
                    GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
                    return 1;
                }
            }
        }
        else if (mode == 2)
        {
            currTimesee = ScoreControl_script.GetMiniBossBattleTimesee();
            currTimeser = ScoreControl_script.GetMiniBossBattleTimeser();
            factCard = new HorizontalFact(currTimeser, currTimesee, horizontalBattleCardRoot);
            factCard.answerGreen = answerGreen;
            factCard.answerBlue = answerBlue;
            factCard.answerRed = answerRed;
            FaceScratch(shield, factCard);
            factCard.DoFrame();
            ScoreControl_script.StartFact(currTimeser * currTimesee);
            WalkScratch_script.startThinking = true;
            waitingForScratchToAnswer = true;
            mode = 3;
        }

        if (factCard != null)
        {
            int factRes = factCard.DoFrame();
            FaceScratch(shield, factCard);
            if (factRes == 1)
            {
                factCard.DisplayCorrectAnswerGreen(1, true);
                ScoreControl_script.GotAnswerRight();
                WalkScratch_script.stopThinkingYeah = true;
                mode = 0;
                decisionMode = 0;
                waitingForScratchToAnswer = false;
            }
            if (factRes == 2)
            {
                factCard.DisplayWrongAnswerRed(2);
                ScoreControl_script.GotAnswerWrong();
                Blasted();
                waitingForScratchToAnswer = false;
            }
            else if (factRes == 3 || factRes == 5)
            {
                // 3: the right answer was shown after a miss, so the shield shuts; 5: next fact.
                ScoreControl_script.EndFact();
                factCard.Destroy();
                factCard = null;
                if (factRes == 3)
                {
                    mode = 0;
                    decisionMode = 1;
                }
            }
            else if (factRes == 4)
                factCard.DisplayCorrectAnswerGreen(2);

            if (factCard != null && ScoreControl_script.timeRanOut && waitingForScratchToAnswer)
            {
                ScoreControl_script.GotAnswerWrong();
                Blasted();
                waitingForScratchToAnswer = false;
                ScoreControl_script.EndFact();
                factCard.Destroy();
                factCard = null;
                mode = 0;
                decisionMode = 1;
            }
        }
        return 0;
    }

    // A wrong or late answer costs a life; the last one restarts the level. (MiniBossC, MiniBossD
    // and the Dungeon's battles lose their lives the same way.)
    internal static void Blasted()
    {
        if (ScoreControl_script.GotBlasted())
        {
            WalkScratch_script.lyingDownTime = 2f;
            ScoreControl_script.EndFact();
            ScoreControl_script.EndMiniBossBattleDied();
            TAWindowBase.RaiseRestartDied(true, 2f);
        }
        WalkScratch_script.sadThinking = true;
    }

    // The card stands 3 units over the shield, turned to the player.
    internal static void FaceScratch(GameObject shield, HorizontalFact factCard)
    {
        GameObject faceObj = new GameObject();
        faceObj.transform.position = shield.transform.position + Vector3.up * 3;
        Vector3 lookAtPos = GB.scratchWrapper.transform.position;
        lookAtPos.y = faceObj.transform.position.y;
        faceObj.transform.LookAt(lookAtPos);
        faceObj.transform.rotation *= Quaternion.Euler(90, 0, 0);
        factCard.SetTransform(faceObj.transform);
        GameObject.Destroy(faceObj);
    }
}
