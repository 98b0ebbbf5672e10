using UnityEngine;

/// <summary>
/// A fact card (timeser x timesee) answered with the number keys. The card's GameObjects are set
/// by the card class that builds it (HorizontalFact). DoFrame returns 0 while the answer is being
/// typed, 1 when it is right and 2 when it is wrong; backspace (or delete) takes a digit back.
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

	protected TAAnswer2 answer;

	public FactBase(int _timeser, int _timesee)
	{
		timeser = _timeser;
		timesee = _timesee;
		answer = new TAAnswer2(timeser * timesee);
	}

	public virtual void Reset()
	{
		answer.Reset();
	}

	public virtual int DoFrame()
	{
		int result = 0;
		for (int digit = 0; digit <= 9; digit++)
			if (Input.GetKeyDown(digit.ToString())) result = answer.AddDigit(digit);
		if (Input.GetKeyDown("backspace") || Input.GetKeyDown("delete")) answer.AddDigit(10);
		return result;
	}
}
