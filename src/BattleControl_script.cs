using UnityEngine;
using System.Collections;

/// <summary>
/// The battles' shared state. In the Dungeon: the battle card (battleCardRoot, whose parts are the
/// c_ objects) shown at the room's start location with the room's fact; mode is 0 with no battle,
/// 1 while the card's battle runs and 2 in the basket boss battle. While a battle runs, the
/// player is told to think once enough pickups are held (sentThinkNotification, cleared at each
/// battle's start). inFinalBattle is set by the final levels during the final battle.
/// A Dungeon battle's fact: the timeser's snails (copies of pickupBundleTemplate) come out where
/// the card stands; once they are all held, the answer is typed on the card and timed. A right one
/// wins a room (the key goes out for the next room) or counts towards the basket boss, whose
/// battle stands at the ogre, a fact at a time, until ScoreControl_script says it is won (the
/// checkpoint); a wrong or late one costs a life, and the same fact is asked again.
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
	protected static int room;
	protected static int timesee;
	protected static ArrayList bundles;		// the snail bundles of the fact under way
	protected static FactBase fact;			// the card's answer, taken once the snails are all held

	public static void Awaken()
	{
		mode = 0;
		inFinalBattle = false;
		sentThinkNotification = false;
		bundles = null;
		fact = null;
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
	public static void ShowInitialCard(int _room)
	{
		GameObject[] starts = { battleCardStartLocation1, battleCardStartLocation2, battleCardStartLocation3 };
		room = _room;
		ScoreControl_script.StartMiniBossBattle(room);
		ShowCard(starts[room].transform, ScoreControl_script.GetMiniBossBattleTimesee());
		mode = 1;
	}

	// The card at the given place with the fact, and the timeser's snails put out there, counting
	// in the timesee. The snails' bundles find the card's Answer3 as they wake, so they are made
	// while all of the card's parts show.
	protected static void ShowCard(Transform at, int _timesee)
	{
		timesee = _timesee;
		battleCardRoot.SetActiveRecursively(true);
		battleCardRoot.transform.position = at.position;
		battleCardRoot.transform.rotation = at.rotation;

		int timeser = LevelControl_script.GetTimeser();
		bundles = new ArrayList();
		for (int i = 0; i < timeser; i++)
		{
			GameObject bundle = (GameObject)Instantiate(pickupBundleTemplate, at.position, at.rotation);
			bundle.active = true;		// a template kept switched off in the scene
			((PickupBundle_Parent_script)bundle.GetComponent(typeof(PickupBundle_Parent_script))).timesee = timesee;
			bundles.Add(bundle);
		}

		AnswerInput_script.ShowDigit(c_timesee2, (timesee >= 10) ? timesee / 10 : -1);
		AnswerInput_script.ShowDigit(c_timesee1, timesee % 10);
		AnswerInput_script.ShowDigit(c_timeser2, (timeser >= 10) ? timeser / 10 : -1);
		AnswerInput_script.ShowDigit(c_timeser1, timeser % 10);
		AnswerInput_script.ShowDigit(c_answer1, -1);
		AnswerInput_script.ShowDigit(c_answer2, -1);
		AnswerInput_script.ShowDigit(c_answer3, -1);

		GameHUD_Pickups.numPickedUp = 0;
		GameHUD_Pickups.numThrown = 0;
		sentThinkNotification = false;
	}

	// The snails are all held: the answer is typed on the card's parts, as on a fact card, and timed.
	protected static void AskFact()
	{
		int timeser = LevelControl_script.GetTimeser();
		fact = new FactBase(timeser, timesee);
		fact.cardGameObject = battleCardRoot;
		fact.timesee1s = c_timesee1;
		fact.timesee10s = c_timesee2;
		fact.timeser1s = c_timeser1;
		fact.timeser10s = c_timeser2;
		fact.digit1s = c_answer1;
		fact.digit10s = c_answer2;
		fact.digit100s = c_answer3;
		fact.timesSymbol = c_timesSymbol;
		// The Dungeon names no blue, green or red answer digits: the card keeps its own.
		fact.answerBlue = (Texture2D)c_answer1.renderer.material.mainTexture;
		fact.answerGreen = fact.answerBlue;
		fact.answerRed = fact.answerBlue;
		fact.Reset();
		ScoreControl_script.StartFact(timeser * timesee);
		WalkScratch_script.startThinking = true;
	}

	// The right answer has been shown: a room's battle is won and the key goes out for the next
	// room; the basket boss asks its next fact until it is won, which raises the checkpoint.
	protected static void RightAnswerShown()
	{
		if (mode == 1)
		{
			ScoreControl_script.EndMiniBossBattle();
			DisableBattleCard();
			Key_Dungeon_script.ActivateKey(room + 1, room + 1);
		}
		else if (ScoreControl_script.won)
		{
			ScoreControl_script.EndBasketBossBattle();
			DisableBattleCard();
			GB_Dungeon_script.scratchCanUnlockIdx = 4;
		}
		else
			RemoveBundles();
	}

	protected static void RemoveBundles()
	{
		fact = null;
		if (bundles != null)
		{
			foreach (GameObject bundle in bundles)
				Destroy(bundle);
		}
		bundles = null;
	}

	public static void DisableBattleCard()
	{
		battleCardRoot.SetActiveRecursively(false);
		RemoveBundles();
		mode = 0;
	}

	public void Update()
	{
		if (mode == 2 && bundles == null)
			ShowCard(((OgreAI_Basket_Dungeon_script)FindObjectOfType(typeof(OgreAI_Basket_Dungeon_script))).transform, ScoreControl_script.GetBasketBattleTimesee());

		if (mode != 0 && !sentThinkNotification && GameHUD_Pickups.AllPickupUp())
		{
			sentThinkNotification = true;
			AskFact();
		}

		if (fact != null)
		{
			int factRes = fact.DoFrame();
			if (factRes == 0 && ScoreControl_script.timeRanOut)
				factRes = 2;		// too late counts as wrong
			if (factRes == 1)
			{
				fact.DisplayCorrectAnswerGreen(1);
				ScoreControl_script.GotAnswerRight();
				ScoreControl_script.EndFact();
				WalkScratch_script.stopThinkingYeah = true;
			}
			else if (factRes == 2)
			{
				fact.DisplayWrongAnswerRed(2);
				ScoreControl_script.GotAnswerWrong();
				ScoreControl_script.EndFact();
				MiniBoss.Blasted();
			}
			else if (factRes == 4)
				fact.DisplayCorrectAnswerGreen(2, true);
			else if (factRes == 5)
				AskFact();
			else if (factRes == 3)
				RightAnswerShown();
		}
	}
}
