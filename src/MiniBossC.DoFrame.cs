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
				FaceScratch();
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
					Blasted();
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
							Blasted();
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
