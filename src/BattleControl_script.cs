using UnityEngine;

/// <summary>
/// The battles' shared state. In the Dungeon: the battle card (battleCardRoot, whose parts are the
/// c_ objects) shown at the room's start location with the room's fact; mode is 0 with no battle,
/// 1 while the card's battle runs and 2 in the basket boss battle. While a battle runs, the
/// player is told to think once enough pickups are held (sentThinkNotification, cleared at each
/// battle's start). inFinalBattle is set by the final levels during the final battle.
/// </summary>
public class BattleControl_script : MonoBehaviour
{
	public static GameObject battleCardStartLocation1, battleCardStartLocation2, battleCardStartLocation3;
	public static GameObject battleCardRoot;
	public static GameObject c_answer1, c_answer2, c_answer3;
	public static GameObject c_line, c_timesSymbol;
	public static GameObject c_timesee1, c_timesee2;
	public static GameObject c_timeser1, c_timeser2;
	public static GameObject pickupBundleTemplate;

	public static int mode;
	public static bool inFinalBattle;
	public static bool sentThinkNotification;

	protected static BattleControl_script instance;

	public static void Awaken()
	{
		mode = 0;
		inFinalBattle = false;
		sentThinkNotification = false;
		battleCardRoot.SetActiveRecursively(false);
		if (instance == null)
			instance = (BattleControl_script)new GameObject("BattleControl").AddComponent(typeof(BattleControl_script));
	}

	public static bool IsActiveBattleCard()
	{
		return mode == 1;
	}

	// The card of room 0, 1 or 2 at that room's start location: the timeser under the room's timesee,
	// the answer still blank.
	public static void ShowInitialCard(int room)
	{
		GameObject[] starts = { battleCardStartLocation1, battleCardStartLocation2, battleCardStartLocation3 };
		battleCardRoot.SetActiveRecursively(true);
		battleCardRoot.transform.position = starts[room].transform.position;
		battleCardRoot.transform.rotation = starts[room].transform.rotation;

		int timeser = LevelControl_script.GetTimeser();
		int timesee = LevelControl_script.GetTimesee(room);
		AnswerInput_script.ShowDigit(c_timesee2, (timesee >= 10) ? timesee / 10 : -1);
		AnswerInput_script.ShowDigit(c_timesee1, timesee % 10);
		AnswerInput_script.ShowDigit(c_timeser2, (timeser >= 10) ? timeser / 10 : -1);
		AnswerInput_script.ShowDigit(c_timeser1, timeser % 10);
		AnswerInput_script.ShowDigit(c_answer1, -1);
		AnswerInput_script.ShowDigit(c_answer2, -1);
		AnswerInput_script.ShowDigit(c_answer3, -1);

		sentThinkNotification = false;
		ScoreControl_script.StartMiniBossBattle(room);
		mode = 1;
	}

	public static void DisableBattleCard()
	{
		battleCardRoot.SetActiveRecursively(false);
		mode = 0;
	}

	public void Update()
	{
		if (mode != 0 && !sentThinkNotification && GameHUD_Pickups.AllPickupUp())
		{
			WalkScratch_script.startThinking = true;
			sentThinkNotification = true;
		}
	}
}
