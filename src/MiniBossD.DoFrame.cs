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
				MiniBoss.FaceScratch(shield, factCard);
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
					MiniBoss.Blasted();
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
							MiniBoss.Blasted();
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
		MiniBoss.FaceScratch(shield, factCard);
		ScoreControl_script.StartFact(currTimeser * currTimesee);
		WalkScratch_script.startThinking = true;
		waitingForScratchToAnswer = true;
	}
}
