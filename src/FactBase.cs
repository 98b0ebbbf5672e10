using UnityEngine;

/// <summary>
/// A fact card (timeser x timesee) answered with the number keys. The card's GameObjects are set
/// by the card class that builds it (HorizontalFact, FactCard); Reset shows the fact on them and
/// opens the answer, and DoFrame shows the answer digits in blue while typed, green when shown
/// right and red when shown wrong.
/// DoFrame returns 0 while the answer is being typed, 1 when it is right and 2 when it is wrong;
/// backspace (or delete) takes a digit back. When a timed display ends it returns 4 after the red
/// one, and after the green one 3 (the card is finished) or, when it was asked with
/// thenRetry, 5 (the card goes on: it is reset or replaced).
/// </summary>
public class FactBase
{
	public int timeser;
	public int timesee;
	public bool horizontal;

	public GameObject cardGameObject;
	public GameObject timeser1s, timeser10s;
	public GameObject timesee1s, timesee10s;
	public GameObject digit1s, digit10s, digit100s;
	public GameObject timesSymbol;

	public Texture2D answerGreen, answerBlue, answerRed;

	protected TAAnswer2 answer;
	protected bool acceptInput;
	protected int answerColor;			// 0 red, 1 green, 2 blue
	protected bool showCorrect;		// the right answer is shown instead of the typed one
	protected float endTime;			// end of the green or red display; -1 when none
	protected bool thenRetry;

	public FactBase(int _timeser, int _timesee)
	{
		timeser = _timeser;
		timesee = _timesee;
		answer = new TAAnswer2(timeser * timesee);
	}

	public virtual void Reset()
	{
		answer.Reset();
		acceptInput = true;
		showCorrect = false;
		answerColor = 2;
		endTime = -1.0f;

		// A horizontal card shows the timeser on the right when GB says so; the right-hand factor
		// sits on the "bottom" quads, as on the vertical card.
		int top = timesee, bottom = timeser;
		if (horizontal && !GB.horizontalTimeserOnRight)
		{
			top = timeser;
			bottom = timesee;
		}
		AnswerInput_script.ShowDigit(timesee10s, (top >= 10) ? top / 10 : -1);
		AnswerInput_script.ShowDigit(timesee1s, top % 10);
		AnswerInput_script.ShowDigit(timeser10s, (bottom >= 10) ? bottom / 10 : -1);
		AnswerInput_script.ShowDigit(timeser1s, bottom % 10);
		ShowAnswer();
	}

	public void EnableInput()
	{
		acceptInput = true;
	}

	public void DisableInput()
	{
		acceptInput = false;
	}

	public void DisplayCorrectAnswerGreen(float duration)
	{
		DisplayCorrectAnswerGreen(duration, false);
	}

	public void DisplayCorrectAnswerGreen(float duration, bool _thenRetry)
	{
		acceptInput = false;
		showCorrect = true;
		answerColor = 1;
		thenRetry = _thenRetry;
		endTime = Time.time + duration;
		ShowAnswer();
	}

	public void DisplayWrongAnswerRed(float duration)
	{
		acceptInput = false;
		answerColor = 0;
		endTime = Time.time + duration;
		ShowAnswer();
	}

	public virtual int DoFrame()
	{
		int result = 0;
		if (acceptInput)
		{
			result = answer.AddTypedDigits();
			if (result != 0) acceptInput = false;		// decided: the caller shows it
		}
		if (result == 0 && endTime > -1.0f && Time.time >= endTime)
		{
			endTime = -1.0f;
			if (answerColor == 0)
				result = 4;
			else
				result = thenRetry ? 5 : 3;
		}
		ShowAnswer();
		return result;
	}

	// The answer digits, first digit on digit1s: the typed ones, or the right answer.
	protected void ShowAnswer()
	{
		int[] typed = answer.GetCurrentDigits();
		string correct = (timeser * timesee).ToString();
		GameObject[] quads = { digit1s, digit10s, digit100s };
		for (int i = 0; i < quads.Length; i++)
		{
			int digit = -1;
			if (showCorrect)
				digit = (i < correct.Length) ? correct[i] - '0' : -1;
			else if (i < correct.Length && typed[3 - correct.Length + i] != 10)
				digit = typed[3 - correct.Length + i];
			AnswerInput_script.ShowDigit(quads[i], digit);
			if (digit >= 0)
				quads[i].renderer.material.mainTexture = (answerColor == 0) ? answerRed : ((answerColor == 1) ? answerGreen : answerBlue);
		}
	}
}
