using UnityEngine;

/// <summary>
/// Score keeping of the battles. It chooses the fact of each question (the timeser being worked
/// on, LevelControl_script.GetTimeser, times a timesee of the basket), times the answer, records
/// each answer in the saved game through FileIO_script, and keeps the lives.
/// A mini boss drills one timesee of the basket; the basket boss is won once each of the basket's
/// three timesees has been answered right; the final boss asks the twelve timesees once each
/// (gotRight, 1 right and 0 wrong), is over (won) once all are asked, and is a victory when all
/// twelve were right.
/// </summary>
public class ScoreControl_script : MonoBehaviour
{
	public static bool won;
	public static int[] gotRight = new int[12];
	public static AudioSource s_audio;		// plays the battles' right and wrong sounds

	protected const int maxLives = 3;

	protected enum Battle { NONE, MINIBOSS, BASKET, FINAL };
	protected static Battle battle;
	protected static int lives;
	protected static int miniBossIdx;
	protected static int battleTimeser;
	protected static int factTimesee;
	protected static bool[] done = new bool[12];		// basket: timesee answered right; final: timesee asked

	protected static bool inFact;
	protected static float factStartTime;
	protected static float factAllowedTime;

	public static void SynchronousAwake()
	{
		won = false;
		gotRight = new int[12];
		battle = Battle.NONE;
		if (s_audio == null)
		{
			GameObject obj = new GameObject("ScoreControlAudio");
			DontDestroyOnLoad(obj);
			s_audio = (AudioSource)obj.AddComponent(typeof(AudioSource));
		}
		inFact = false;
		Healed();
	}

	// True once the answer time of the fact under way has passed.
	public static bool timeRanOut
	{
		get { return inFact && Time.time - factStartTime >= factAllowedTime; }
	}

	/// <summary>
	/// Starts the answer timer: the game's base answer time for each digit of the product.
	/// </summary>
	public static void StartFact(int product)
	{
		int digits = (product < 10) ? 1 : ((product < 100) ? 2 : 3);
		factAllowedTime = FileIO_script.GetBaseAnswerTime() * digits;
		factStartTime = Time.time;
		inFact = true;
	}

	public static void EndFact()
	{
		inFact = false;
	}

	public static void GotAnswerRight()
	{
		FileIO_script.IncrementFactPair_Attempts(battleTimeser, factTimesee);
		FileIO_script.IncrementFactPair_Successes(battleTimeser, factTimesee);
		if (battle == Battle.BASKET)
		{
			done[factTimesee - 1] = true;
			won = true;
			for (int i = 0; i < 3; i++)
				if (!done[LevelControl_script.GetTimesee(i) - 1]) won = false;
		}
	}

	public static void GotAnswerWrong()
	{
		FileIO_script.IncrementFactPair_Attempts(battleTimeser, factTimesee);
	}

	// A blast costs a life; true when it was the last one.
	public static bool GotBlasted()
	{
		lives--;
		return lives <= 0;
	}

	public static void Healed()
	{
		lives = maxLives;
	}

	protected static void StartBattle(Battle _battle)
	{
		battle = _battle;
		battleTimeser = LevelControl_script.GetTimeser();
		done = new bool[12];
		won = false;
	}

	// Mini boss battleIdx (0..2) drills the basket's timesee of that index.
	public static void StartMiniBossBattle(int battleIdx)
	{
		StartBattle(Battle.MINIBOSS);
		miniBossIdx = battleIdx;
	}

	public static int GetMiniBossBattleTimesee()
	{
		factTimesee = LevelControl_script.GetTimesee(miniBossIdx);
		return factTimesee;
	}

	public static int GetMiniBossBattleTimeser()
	{
		return battleTimeser;
	}

	// The mini boss is beaten: its fact counts as known.
	public static void EndMiniBossBattle()
	{
		FileIO_script.SetFactPair_Completed(battleTimeser, LevelControl_script.GetTimesee(miniBossIdx));
		battle = Battle.NONE;
	}

	public static void EndMiniBossBattleDied()
	{
		if (battle == Battle.MINIBOSS) battle = Battle.NONE;
	}

	public static void StartBasketBossBattle()
	{
		StartBattle(Battle.BASKET);
	}

	// One of the basket's timesees not yet answered right, at random.
	public static int GetBasketBattleTimesee()
	{
		int[] left = new int[3];
		int numLeft = 0;
		for (int i = 0; i < 3; i++)
		{
			int timesee = LevelControl_script.GetTimesee(i);
			if (!done[timesee - 1]) left[numLeft++] = timesee;
		}
		factTimesee = (numLeft == 0) ? LevelControl_script.GetTimesee(0) : left[Random.Range(0, numLeft)];
		return factTimesee;
	}

	public static int GetBasketBattleTimeser()
	{
		return battleTimeser;
	}

	public static void EndBasketBossBattle()
	{
		if (battle == Battle.BASKET) battle = Battle.NONE;
	}

	public static void StartFinalBossBattle()
	{
		StartBattle(Battle.FINAL);
		gotRight = new int[12];
		FileIO_script.IncrementTimeserStats_Challenges(battleTimeser);
	}

	// One of the twelve timesees not yet asked, at random.
	public static int GetFinalBossBattleTimesee()
	{
		int[] left = new int[12];
		int numLeft = 0;
		for (int i = 0; i < 12; i++)
			if (!done[i]) left[numLeft++] = i + 1;
		factTimesee = (numLeft == 0) ? 1 : left[Random.Range(0, numLeft)];
		return factTimesee;
	}

	public static int GetFinalBossBattleTimeser()
	{
		return battleTimeser;
	}

	public static void GotFinalAnswerRight(int timesee)
	{
		factTimesee = timesee;
		GotAnswerRight();
		FinalAnswer(timesee, 1);
	}

	public static void GotFinalAnswerWrong(int timesee)
	{
		factTimesee = timesee;
		GotAnswerWrong();
		FinalAnswer(timesee, 0);
	}

	protected static void FinalAnswer(int timesee, int right)
	{
		gotRight[timesee - 1] = right;
		done[timesee - 1] = true;
		won = true;
		for (int i = 0; i < 12; i++)
			if (!done[i]) won = false;
	}

	public static void EndFinalBossBattle()
	{
		if (battle == Battle.FINAL) battle = Battle.NONE;
	}

	public static bool DidWeWinFinalBattle()
	{
		for (int i = 0; i < 12; i++)
			if (gotRight[i] != 1) return false;
		return true;
	}

	// After the final battle: one more attempt at the timeser, finished when it was won; a won
	// repeat ends the repeat, so the game goes on with the next timeser.
	public static void RecordTimeserResults()
	{
		FileIO_script.IncrementTimeserStats_Attempts(battleTimeser);
		if (DidWeWinFinalBattle())
		{
			FileIO_script.SetTimeserStats_Finished(battleTimeser);
			FileIO_script.SetRepeat(false);
		}
	}
}
