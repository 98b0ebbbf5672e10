using UnityEngine;

/// <summary>
/// The half of MiniBossD that runs the battle (Ruins D, the temple stairs): each right answer
/// takes the stairs one step down, a wrong or timed-out one raises them all back up. Four steps
/// down win the battle: DoFrame returns 1 once the step has finished.
/// </summary>
public partial class MiniBossD
{
	protected void _InitAfterSettingPublicVariables()
	{
		mode = 0; // -1 no battle, 0 battle to begin with fact, 1 battle, 2 won
		cardRetVal = -1;
	}

	protected int _DoFrame()
	{
		templeStairs.DoFrame();
		if (mode == 0)
		{
			ScoreControl_script.StartMiniBossBattle(battleIdx);
			cardRetVal = -1;
			mode = 1;
		}
		else if (mode == 1)
		{
			if (cardRetVal == -1 && factCard == null && templeStairs.FinishedStep())
			{
				NewFact();
				cardRetVal = 0;
			}
			if (factCard != null)
			{
				cardRetVal = factCard.DoFrame();
				FaceScratch();
				if (cardRetVal == 1)
				{
					factCard.DisplayCorrectAnswerGreen(1, true);
					ScoreControl_script.GotAnswerRight();
					WalkScratch_script.stopThinkingYeah = true;
					waitingForScratchToAnswer = false;
					templeStairs.StepDown();
				}
				else if (cardRetVal == 2)
				{
					factCard.DisplayWrongAnswerRed(2);
					ScoreControl_script.GotAnswerWrong();
					Blasted();
					waitingForScratchToAnswer = false;
				}
				else if (cardRetVal == 4)
					factCard.DisplayCorrectAnswerGreen(2);
				else if (cardRetVal == 3 || cardRetVal == 5 || (ScoreControl_script.timeRanOut && waitingForScratchToAnswer))
				{
					if (cardRetVal != 5)
					{
						// a miss (shown right, or timed out): the stairs go back up
						if (cardRetVal != 3)
						{
							ScoreControl_script.GotAnswerWrong();
							Blasted();
						}
						templeStairs.StartOver();
					}
					ScoreControl_script.EndFact();
					waitingForScratchToAnswer = false;
					factCard.Destroy();
					factCard = null;
					cardRetVal = -1;
					if (templeStairs.FinishedMiniBoss())
						mode = 2;
				}
			}
		}
		else if (mode == 2 && templeStairs.FinishedStep())
		{
			ScoreControl_script.EndMiniBossBattle();
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
			mode = -1;
			return 1;
		}
		return 0;
	}

	protected void NewFact()
	{
		currTimesee = ScoreControl_script.GetMiniBossBattleTimesee();
		currTimeser = ScoreControl_script.GetMiniBossBattleTimeser();
		factCard = new HorizontalFact(currTimeser, currTimesee, horizontalBattleCardRoot);
		factCard.answerGreen = answerGreen;
		factCard.answerBlue = answerBlue;
		factCard.answerRed = answerRed;
		FaceScratch();
		ScoreControl_script.StartFact(currTimeser * currTimesee);
		WalkScratch_script.startThinking = true;
		waitingForScratchToAnswer = true;
	}

	// A wrong or late answer costs a life; the last one restarts the level.
	protected void Blasted()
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
	protected void FaceScratch()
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
