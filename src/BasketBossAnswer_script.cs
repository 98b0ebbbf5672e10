/*
 * Checks one multiplication answer for a boss fight. The target is the product of the two factors,
 * and typed digits go into a TAAnswer2. Each DoFrame call copies that answer, a blinking cursor
 * and a color index into the shared DrawThoughtCloud_PS. The caller runs DoFrame once per frame,
 * reacts to its integer result, and calls DisplayCorrectAnswerGreen or DisplayWrongAnswerRed to
 * start a timed colored display. Those calls set endTime, and DoFrame later reports when that time
 * is reached; a plain correct answer also waits for the BallControl_script on the ball to finish
 * its hit flash.
 */
using UnityEngine;

public class BasketBossAnswer_script
{
	
}

public class BasketBossAnswer
{
	/// <summary>
	/// By number these match DoFrame's plain int results: NONE 0, CORRECT 1, WRONG 2, CORRECT_SHUT
	/// 3, INCORRECT_SHUT 4, CORRECT_SHOW 5. DoFrame itself never uses the enum.
	/// </summary>
	public enum RetCodes { NONE, CORRECT, WRONG, CORRECT_SHUT, INCORRECT_SHUT, CORRECT_SHOW };
	/// <summary>
	/// When true, the green display ends the battle as soon as its time is up, without waiting for
	/// the ball hit.
	/// </summary>
	public bool finalBoss;
	
	protected int timeser;
	protected int timesee;
	protected int correctAnswer;
	protected TAAnswer2 taAnswer;
	
	protected bool acceptInput;
	protected bool enableCursor;
	protected bool blinkState;
	/// <summary>
	/// 0 after a red display, 1 after a green one, 2 after construction or Reset; copied to
	/// drawThoughtCloud.colorIdx every frame.
	/// </summary>
	protected int currentColor;
	/// <summary>
	/// Absolute Time.time at which the current colored display ends; -1 means no display is being
	/// timed.
	/// </summary>
	protected float endTime;
	protected bool correctingWrongAnswer;
	
	protected DrawThoughtCloud_PS drawThoughtCloud;
	protected GameObject ball;
	/// <summary>
	/// Set during the cursor's off phase, so the ping sounds only once each time the cursor turns
	/// on.
	/// </summary>
	protected bool firstFrameCursorOn;

	public BasketBossAnswer( int _timeser, int _timesee, DrawThoughtCloud_PS _drawThoughtCloud, GameObject _ball )
	{
		_BasketBossAnswer( _timeser, _timesee, _drawThoughtCloud, _ball );
	}
	
	public void DisplayCorrectAnswerGreen( float duration )
	{
		_DisplayCorrectAnswerGreen( duration, false );
	}
	
	public void DisplayCorrectAnswerGreen( float duration, bool _correctingWrongAnswer )
	{
		_DisplayCorrectAnswerGreen( duration, _correctingWrongAnswer );
	}
	
	public void DisplayWrongAnswerRed( float duration )
	{
		_DisplayWrongAnswerRed( duration );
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

	protected void _BasketBossAnswer( int _timeser, int _timesee, DrawThoughtCloud_PS _drawThoughtCloud, GameObject _ball )
	{
		timeser = _timeser;
		timesee = _timesee;
		firstFrameCursorOn = true;
		
		finalBoss = false;
		
		// Example: 7 and 8 give 56, the value the typed digits are checked against and the value
		// later shown in green.
		correctAnswer = timeser * timesee;
		taAnswer = new TAAnswer2( correctAnswer );
		acceptInput = false;
		enableCursor = true;
		correctingWrongAnswer = false;
		
		drawThoughtCloud = _drawThoughtCloud;
		drawThoughtCloud.number = 0;
		currentColor = 2;
		endTime = -1.0f;

		ball = _ball;
	}
	
	protected void _Reset()
	{
		acceptInput = true;
		enableCursor = true;
		correctingWrongAnswer = false;
		taAnswer.Reset();
		currentColor = 2;
		endTime = -1.0f;
		firstFrameCursorOn = true;
	}
	
	protected int _DoFrame()
	{
		int ret = 0;
		blinkState = false;
		drawThoughtCloud.drawCursor = false;
		drawThoughtCloud.drawSpace = true;
		drawThoughtCloud.number = taAnswer.GetCurrentAnswer();
		drawThoughtCloud.colorIdx = currentColor;
		
		if( enableCursor )
		{
			// Half-second blink: Time.time 3.7 gives 7, which is odd, so the cursor shows; 4.2
			// gives 8 and hides it.
			int now = (int)( Time.time * 2.0 );
			if( ( now % 2 ) > 0 )
			{
				blinkState = true;
				
				//cursor
				drawThoughtCloud.drawCursor = true;
				drawThoughtCloud.drawSpace = false;

				if( firstFrameCursorOn )
				{ //add sound for cursor ON
					AudioSource.PlayClipAtPoint( SndC.C.cursorPing, Vector3.zero );

					firstFrameCursorOn = false;
				}
			}
			else
			{
				firstFrameCursorOn = true;
			}
		}
		
		// Once every digit is in, neither the cursor nor the space is drawn, whatever the blink
		// phase decided above.
		if( taAnswer.HaveAllDigitsBeenTyped() )
		{
			drawThoughtCloud.drawCursor = false;
			drawThoughtCloud.drawSpace = false;
		}
		
		int number = -1;
		if( acceptInput )
		{
			// Each match overwrites number, so if several keys go down in one frame the last check
			// in this list wins. Top-row and keypad digits map the same, and backspace and delete
			// both map to 10.
			if( TAInput.GetKeyDown( "1" ) )
				number = 1;
			
			if( TAInput.GetKeyDown( "2" ) )
				number = 2;
			
			if( TAInput.GetKeyDown( "3" ) )
				number = 3;
			
			if( TAInput.GetKeyDown( "4" ) )
				number = 4;
			
			if( TAInput.GetKeyDown( "5" ) )
				number = 5;
			
			if( TAInput.GetKeyDown( "6" ) )
				number = 6;
			
			if( TAInput.GetKeyDown( "7" ) )
				number = 7;
			
			if( TAInput.GetKeyDown( "8" ) )
				number = 8;
			
			if( TAInput.GetKeyDown( "9" ) )
				number = 9;
			
			if( TAInput.GetKeyDown( "0" ) )
				number = 0;
			
			if( TAInput.GetKeyDown( "[1]" ) )
				number = 1;
			
			if( TAInput.GetKeyDown( "[2]" ) )
				number = 2;
			
			if( TAInput.GetKeyDown( "[3]" ) )
				number = 3;
			
			if( TAInput.GetKeyDown( "[4]" ) )
				number = 4;
			
			if( TAInput.GetKeyDown( "[5]" ) )
				number = 5;
			
			if( TAInput.GetKeyDown( "[6]" ) )
				number = 6;
			
			if( TAInput.GetKeyDown( "[7]" ) )
				number = 7;
			
			if( TAInput.GetKeyDown( "[8]" ) )
				number = 8;
			
			if( TAInput.GetKeyDown( "[9]" ) )
				number = 9;
			
			if( TAInput.GetKeyDown( "[0]" ) )
				number = 0;
			
			if( TAInput.GetKeyDown( "backspace" ) )
				number = 10;

			if( TAInput.GetKeyDown( "delete" ) )
				number = 10;
		}
		
		if( number != -1 )
		{
			// Results 1 and 2 from AddDigit are passed straight back and freeze input and cursor
			// until Reset or EnableInput.
			int m = taAnswer.AddDigit( number );
			if( m == 1 )
			{
				ret = 1;
			}
			if( m == 2 )
			{
				ret = 2;
			}
			if( ret > 0 )
			{
				acceptInput = false;
				enableCursor = false;
			}
			
			if( number != 10 ) //delete key
			{
				AudioSource.PlayClipAtPoint( SndC.C.hit1, Vector3.zero );
			}
		}
		
		// Fires only after a display call has set endTime. The red and correcting-green cases
		// reset it to -1, so each reports once.
		if( endTime > -1.0f && Time.time >= endTime )
		{
			BallControl_script ballControl = (BallControl_script)ball.GetComponent( typeof( BallControl_script ) );
			if( currentColor == 0 )
			{ //showing RED
				ret = 5; //move boss
				endTime = -1;
				
			}
			if( currentColor == 1 && correctingWrongAnswer )
			{ //showing GREEN - correcting wrong answer
				ret = 4; //move boss
				correctingWrongAnswer = false;
				endTime = -1;
			}
			else if( currentColor == 1 )
			{ //showing GREEN - correct answer
				// Plain green leaves endTime set, so this is checked again every frame. It waits
				// until the ball's flash has drawn its last frame (hit true, lastFrame cleared),
				// unless finalBoss skips the wait.
				if( ( ballControl.hit && !ballControl.lastFrame ) || finalBoss )
				{
					ret = 3; //exit boss battle
					return ret;
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Rebuilds the correct product as typed digits so it can be shown. Example: 108 adds 1, then
	/// frontZero forces a tens digit of 0, then 8; 42 adds 4 and 2; 7 adds only 7.
	/// </summary>
	protected void _DisplayCorrectAnswerGreen( float duration, bool _correctingWrongAnswer )
	{
		correctingWrongAnswer = _correctingWrongAnswer;
		acceptInput = false;
		enableCursor = false;
		currentColor = 1;
		taAnswer.Reset();
		int number2 = correctAnswer;
		bool frontZero = false;
		if( number2 >= 100 )
		{
			taAnswer.AddDigit( 1 );
			number2 -= 100;
			frontZero = true;
		}
		
		if( number2 >= 10 || frontZero )
		{
			int number_tens = number2 / 10;
			taAnswer.AddDigit( number_tens );
			number2 = number2 % 10;
		}
		
		taAnswer.AddDigit( number2 );
		
		endTime = Time.time + duration;
	}
	
	/// <summary>
	/// Leaves the typed digits as they are, so the player's entry stays visible in color 0.
	/// </summary>
	protected void _DisplayWrongAnswerRed( float duration )
	{
		acceptInput = false;
		enableCursor = false;
		currentColor = 0;
		
		endTime = Time.time + duration;
	}
}
