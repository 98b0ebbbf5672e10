using UnityEngine;

/// <summary>
/// The dragon of the final lava level, which rides the boss elevator pad up with the player. It is
/// the object in the scene that carries this script and a CharacterController. Awaken finds it when
/// the boss fight starts; the level then moves it with the pad and sets it idle at the top, where
/// it runs the final battle (final mode 4) and hands back (final mode 5) once it is over.
/// </summary>
public class DragonAI_Final_Lava_script : MonoBehaviour
{
	public enum DragonModeEnum { OM_IDLE };

	public static DragonModeEnum dragonMode;
	public static GameObject dragonWrapper;
	public static CharacterController controller;

	protected static bool battleStarted;
	protected static TAAnswer2 answer;		// the fact being asked; null between facts
	protected static int currTimesee;

	public static void Awaken()
	{
		DragonAI_Final_Lava_script dragon = (DragonAI_Final_Lava_script)FindObjectOfType(typeof(DragonAI_Final_Lava_script));
		dragonWrapper = dragon.gameObject;
		controller = (CharacterController)dragonWrapper.GetComponent(typeof(CharacterController));
		battleStarted = false;
		answer = null;
	}

	// The final battle, as the final boss runs it: the timesees in turn, each answer typed and
	// judged (a timed-out one is wrong), until all are asked.
	public void Update()
	{
		if (GB.noUpdate || GB_Final_Lava_script.finalMode != 4)
			return;
		if (!battleStarted)
		{
			ScoreControl_script.StartFinalBossBattle();
			battleStarted = true;
		}
		if (answer == null)
		{
			currTimesee = ScoreControl_script.GetFinalBossBattleTimesee();
			int product = ScoreControl_script.GetFinalBossBattleTimeser() * currTimesee;
			answer = new TAAnswer2(product);
			ScoreControl_script.StartFact(product);
		}

		int result = answer.AddTypedDigits();
		if (result == 0 && !ScoreControl_script.timeRanOut)
			return;

		if (result == 1)
			ScoreControl_script.GotFinalAnswerRight(currTimesee);
		else
			ScoreControl_script.GotFinalAnswerWrong(currTimesee);
		ScoreControl_script.EndFact();
		answer = null;
		if (ScoreControl_script.won)
		{
			ScoreControl_script.EndFinalBossBattle();
			GB_Final_Lava_script.finalMode = 5;
		}
	}
}
