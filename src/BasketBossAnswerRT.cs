/*
 * Checks a typed answer to one multiplication fact and feeds the thought cloud that shows it. The
 * product of the two factors goes to a TAAnswer2 that collects digits. Each DoFrame call copies
 * the current answer and colour into the DrawThoughtCloudRT, blinks the cursor, reads number keys
 * and returns a status code. The caller answers codes 1 and 2 by calling DisplayCorrectAnswerGreen
 * or DisplayWrongAnswerRed, which set endTime; later DoFrame calls turn that timer into code 5, 4
 * or 3.
 */
using UnityEngine;

public class BasketBossAnswerRT
{
	// ---------
	// State
	// ---------

	public bool finalBoss;
	protected int timeser;
	protected int timesee;
	protected int correctAnswer;
	protected TAAnswer2 taAnswer;
	/// <summary>
	/// acceptInput gates key reading and enableCursor gates the blink; both are cleared together
	/// once an answer settles or a colour display starts.
	/// </summary>
	protected bool acceptInput;
	protected bool enableCursor;
	protected bool blinkState;
	/// <summary>
	/// Colour index sent to the cloud; it also picks what the expiring timer yields: 0 gives code
	/// 5, and 1 gives code 4 or 3.
	/// </summary>
	protected int currentColor;
	protected float endTime;
	protected bool correctingWrongAnswer;
	protected DrawThoughtCloudRT drawThoughtCloud;
	protected GameObject ball;
	/// <summary>
	/// Re-armed in each off half of the blink, so the cursor ping plays once per on half rather
	/// than every frame.
	/// </summary>
	protected bool firstFrameCursorOn;

	// ---------
	// Constructor
	// ---------

	public BasketBossAnswerRT(int _timeser, int _timesee, DrawThoughtCloudRT _drawThoughtCloud, GameObject _ball)
	{
		_BasketBossAnswerRT(_timeser, _timesee, _drawThoughtCloud, _ball);
	}

	// ---------
	// Public Methods
	// ---------

	public void DisplayCorrectAnswerGreen(float duration)
	{
		_DisplayCorrectAnswerGreen(duration, false);
	}

	public void DisplayCorrectAnswerGreen(float duration, bool _correctingWrongAnswer)
	{
		_DisplayCorrectAnswerGreen(duration, _correctingWrongAnswer);
	}

	public void DisplayWrongAnswerRed(float duration)
	{
		_DisplayWrongAnswerRed(duration);
	}

	public void EnableInput()
	{
		acceptInput = true;
		enableCursor = true;
	}

	public void DisableInput()
	{
		acceptInput = false;
		enableCursor = false;
	}

	public int DoFrame()
	{
		return _DoFrame();
	}

	public void Reset()
	{
		_Reset();
	}

	// ---------
	// Protected
	// ---------

	protected void _BasketBossAnswerRT(int _timeser, int _timesee, DrawThoughtCloudRT _drawThoughtCloud, GameObject _ball)
	{
		timeser = _timeser;
		timesee = _timesee;
		firstFrameCursorOn = true;
		finalBoss = false;
		
		// For factors 7 and 8 this is 56; DoFrame turns the AddDigit verdicts of the TAAnswer2
		// built from it into codes 1 and 2.
		correctAnswer = timeser * timesee;
		taAnswer = new TAAnswer2(correctAnswer);

		acceptInput = false;
		enableCursor = true;
		
		correctingWrongAnswer = false;

		drawThoughtCloud = _drawThoughtCloud;
		drawThoughtCloud.number = 0;
		currentColor = 2;  // white
		endTime = -1.0f;  // green yellow end timer stopped right now
		ball = _ball;
	}

	protected void _Reset()
	{
		acceptInput = true;
		enableCursor = true;
		correctingWrongAnswer = false;
		taAnswer.Reset();
		currentColor = 2;  // white
		endTime = -1.0f;  // green yellow end timer stopped right now
		firstFrameCursorOn = true;
	}

	// Returns 0 when continuing, 1 after user correct answer, 
	// 2 after wrong answer, 3 after hit, 4 after the corrected answer was shown,
	// 5 after the wrong answer display timed out.
	protected int _DoFrame()
	{
		int result = 0;

		blinkState = false;
		drawThoughtCloud.drawCursor = false;
		drawThoughtCloud.drawSpace = true;

		drawThoughtCloud.number = taAnswer.GetCurrentAnswer();
		drawThoughtCloud.colorIdx = currentColor;

		if (enableCursor)
		{
			// blink time
			int timer = (int)(Time.time * 2.0f);
			if ((timer % 2) > 0)
			{
			    blinkState = true;
				drawThoughtCloud.drawCursor = true;
				drawThoughtCloud.drawSpace = false;
				
				if (firstFrameCursorOn)
				{
					// beep go the beep beep
					AudioSource.PlayClipAtPoint(SndC.C.cursorPing, Vector3.zero);
					firstFrameCursorOn = false;
				}				
			}
			else
			{
				firstFrameCursorOn = true;
			}
		}
		
		if (taAnswer.HaveAllDigitsBeenTyped())
		{
			drawThoughtCloud.drawCursor = false;
			drawThoughtCloud.drawSpace = false;
		}

		int digit = -1;

		if (acceptInput)
		{		
			// Each check overwrites digit, so when several keys go down in one frame the last one
			// listed wins, and backspace or delete beat any digit.
			if (TAInput.GetKeyDown("1"))		digit = 1;
			if (TAInput.GetKeyDown("2"))		digit = 2;
			if (TAInput.GetKeyDown("3"))		digit = 3;
			if (TAInput.GetKeyDown("4"))		digit = 4;
			if (TAInput.GetKeyDown("5"))		digit = 5;
			if (TAInput.GetKeyDown("6"))		digit = 6;
			if (TAInput.GetKeyDown("7"))		digit = 7;
			if (TAInput.GetKeyDown("8"))		digit = 8;
			if (TAInput.GetKeyDown("9"))		digit = 9;
			if (TAInput.GetKeyDown("0"))		digit = 0;

			if (TAInput.GetKeyDown("[1]"))		digit = 1;
			if (TAInput.GetKeyDown("[2]"))		digit = 2;
			if (TAInput.GetKeyDown("[3]"))		digit = 3;
			if (TAInput.GetKeyDown("[4]"))		digit = 4;
			if (TAInput.GetKeyDown("[5]"))		digit = 5;
			if (TAInput.GetKeyDown("[6]"))		digit = 6;
			if (TAInput.GetKeyDown("[7]"))		digit = 7;
			if (TAInput.GetKeyDown("[8]"))		digit = 8;
			if (TAInput.GetKeyDown("[9]"))		digit = 9;
			if (TAInput.GetKeyDown("[0]"))		digit = 0;

			if (TAInput.GetKeyDown("backspace"))		digit = 10;
			if (TAInput.GetKeyDown("delete"))		digit = 10;
		}
		
		if (digit != -1)
		{
		    int valid = taAnswer.AddDigit(digit);

   			if (valid == 1)
			{
				result = 1;
			}

			if (valid == 2)
			{
				// invalid number type, out of range, to many digit, etc.
				result = 2;
			}
			
			if (result > 0)
			{
			    // stop taking input
			    acceptInput = false;
				enableCursor = false;
			}
			
			if (digit != 10)
			{
				AudioSource.PlayClipAtPoint(SndC.C.hit1, Vector3.zero);
			}
		}
		
		// The red timer and the correcting green timer are set back to -1 when they fire, so codes
		// 5 and 4 come once each.
		if (endTime > -1.0f && Time.time >= endTime)
		{
			// bs is read only by the plain green branch, which leaves endTime set; from expiry on,
			// that check runs every frame until the ball reports a fresh hit (hit true, lastFrame
			// false) or finalBoss is set.
			BallControl_script bs = (BallControl_script) ball.GetComponent(typeof(BallControl_script));
			// time expired
			if (currentColor == 0)
			{
				result = 5;  // time over, display correct answer at beginning, dog flair
				endTime = -1.0f;
			}
			
			if (currentColor == 1 && correctingWrongAnswer)
			{
				result = 4;
				correctingWrongAnswer = false;
				endTime = -1.0f;
			}
			else
			if (currentColor == 1)
			{
				// after green yellow display
			    // is the ball in place and playing back?
			    if ((bs.hit == true && bs.lastFrame == false) || finalBoss)
				{
					// dogboy hit
					result = 3;
				    return result;
				}
			}
		}
		
		return result;
	}

	protected void _DisplayCorrectAnswerGreen(float duration, bool _correctingWrongAnswer)
	{
		correctingWrongAnswer = _correctingWrongAnswer;
	    acceptInput = false;
	    enableCursor = false;
	    currentColor = 1;  // green
	    taAnswer.Reset();
		// Re-enters the right answer digit by digit: 144 gives 1, 4, 4; 105 gives 1, 0, 5; 7 gives
		// just 7.
		int number = correctAnswer;
		bool drewNumberAlready = false;
		
		if (number >= 100)
		{
			taAnswer.AddDigit(1);
			number -= 100;
			drewNumberAlready = true;
		}
		
		// drewNumberAlready forces a tens digit after a hundreds digit, so the 0 in 105 is kept.
		if (number >= 10 || drewNumberAlready)
		{
			int tens = number / 10;
			taAnswer.AddDigit(tens);
			number = number % 10;
		}

		taAnswer.AddDigit(number);
		

		endTime = Time.time + duration;  // green yellow time
	}

	protected void _DisplayWrongAnswerRed(float duration)
	{
	    acceptInput = false;
	    enableCursor = false;
	    currentColor = 0;  // red
	
		endTime = Time.time + duration;  // red yellow timer
	}
}
