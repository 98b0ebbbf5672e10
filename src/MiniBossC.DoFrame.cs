using UnityEngine;

/// <summary>
/// The half of MiniBossC that runs the battle (Ruins C): each right answer slides one of the three
/// bolts of the shield open, a wrong or timed-out one slides them shut again. With all three open
/// the lock turns down, the shield rises and the floor lowers; then DoFrame returns 1.
/// </summary>
public partial class MiniBossC
{
	protected int _DoFrame()
	{
		Transform01[] bolts = { translateBolt0, translateBolt1, translateBolt2 };
		GameObject[] boltObjects = { bolt0, bolt1, bolt2 };
		translateShield.DoFrame();
		rotateLock.DoFrame();
		rotateFloor.DoFrame();
		for (int i = 0; i < 3; i++)
			bolts[i].DoFrame();

		if (mode == 0)
		{
			ScoreControl_script.StartMiniBossBattle(battleIdx);
			targetIdx = 0;
			cardRetVal = -1;
			waitTime = Time.time;
			mode = 1;
		}
		else if (mode == 1)
		{
			if (cardRetVal == -1 && factCard == null && Time.time >= waitTime)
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
					bolts[targetIdx].StartForward();
					boltObjects[targetIdx].audio.Play();
					targetIdx++;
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
						// a miss (shown right, or timed out): the opened bolts slide shut
						if (cardRetVal != 3)
						{
							ScoreControl_script.GotAnswerWrong();
							MiniBoss.Blasted();
						}
						for (int i = 0; i < targetIdx; i++)
						{
							bolts[i].StartBackward();
							boltObjects[i].audio.Play();
						}
						targetIdx = 0;
					}
					ScoreControl_script.EndFact();
					waitingForScratchToAnswer = false;
					factCard.Destroy();
					factCard = null;
					cardRetVal = -1;
					waitTime = Time.time + openBoltDuration;
					if (targetIdx == 3)
					{
						rotateLock.StartForward();
						mode = 2;
					}
				}
			}
		}
		else if (mode == 2 && rotateLock.IsAtEnd())
		{
			translateShield.StartForward();
			shield.audio.Play();
			mode = 3;
		}
		else if (mode == 3 && translateShield.IsAtEnd())
		{
			rotateFloor.StartForward();
			floor.audio.Play();
			mode = 4;
		}
		else if (mode == 4 && rotateFloor.IsAtEnd())
		{
			floor.audio.Stop();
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
