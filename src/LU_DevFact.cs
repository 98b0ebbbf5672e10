using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// One multiplication drill question: it takes digit input, checks the answer, shows the correct
/// answer on a wrong one, and ends in state 7.
/// </summary>
internal class LU_DevFact
{
	// variables
	
	public int timeser;
	public int timesee;
	
	public int a0; // answer digits - LEFT digit is the 0th digit
	public int a1; // answer digits - MIDDLE digit is the 1th digit
	public int a2; // answer digits - RIGHT digit is the 2th digit
	
	public int c0;
	public int c1;
	public int c2;
	
	//	0: idle and waiting	(input allowed by the player)				blue
	//	1: got it wrong	(input not allowed by the player)					red
	//	2: got it wrong, waiting before showing the correct answer			red
	//	3: show the correct answer											green
	//	4: showing the correct answer, then back to 0						green
	//	5: got it right! (input not allowed by the player)					green
	//	6: got it right, waiting before being done							green
	//	7: done
	public int state;
	
	public float startTime;
	public float durationRight;
	public float durationWrong;
	public float durationRightAfterWrong;
	
	
	
	/// <summary>
	/// The expected digits c0..c2 are stored from left to right, and unused digits stay -1.
	/// </summary>
	public LU_DevFact(int _timeser, int _timesee)
	{
		state = 0;
		
		timeser = _timeser;
		timesee = _timesee;
		
		durationRight = 1.0f;
		durationWrong = 2.0f;
		durationRightAfterWrong = 2.0f;
		
		// no digits entered yet
		a2 = -1;
		a1 = -1;
		a0 = -1;

		c2 = -1;
		c1 = -1;
		c0 = -1;
		
		startTime = 0;
		
		
		int product = timeser * timesee;

		if (product < 10)
		{
			c0 = product;
		}
		else if (product < 100)
		{
			c0 = product / 10;
			c1 = product % 10;
		}
		else
		{
			// Three-digit branch that sets the first digit to 1, so it holds only for products
			// from 100 to 199, for example 12x12=144 gives 1,4,4.
			c0 = 1;
			c1 = (product - 100) / 10;
			c2 = (product - 100) % 10;
		}
	}
	

	/// <summary>
	/// The timed states 1, 3 and 5 each last exactly one frame before moving to their waiting
	/// states 2, 4 and 6. Returns true once the question is done.
	/// </summary>
	public bool DoFrame(out int factState)
	{
		if (state == 1)
		{
			state = 2;
		}
		if (state == 3)
		{
			state = 4;
		}
		if (state == 5)
		{
			state = 6;
		}
		
		// The wrong answer stays visible for durationWrong and then the correct answer is shown;
		// the timer restarts for that display.
		if (state == 2)
		{
			if ((Time.time - startTime) > durationWrong)
			{
				startTime = Time.time;
				state = 3;
			}
		}
		
		if (state == 4)
		{
			// After the correct answer has been shown, the digits are cleared and the same
			// question is asked again.
			if ((Time.time - startTime) > durationRightAfterWrong)
			{
				a2 = -1;
				a1 = -1;
				a0 = -1;
				state = 0;
			}
		}
		
		if (state == 6)
		{
			if ((Time.time - startTime) > durationRight)
			{
				a2 = -1;
				a1 = -1;
				a0 = -1;
				state = 7;
			}
		}

		
		// Input is read only while idle, and a wrong answer is judged as soon as enough digits
		// have been typed.
		if (state == 0)
		{
			string str = LM_InputManager.GetInputString();
			for (int i = 0; i < str.Length; ++i)
			{
				if (str[i] == '0')
				{
					AddDigit(0);
				}
				if (str[i] == '1')
				{
					AddDigit(1);
				}
				if (str[i] == '2')
				{
					AddDigit(2);
				}
				if (str[i] == '3')
				{
					AddDigit(3);
				}
				if (str[i] == '4')
				{
					AddDigit(4);
				}
				if (str[i] == '5')
				{
					AddDigit(5);
				}
				if (str[i] == '6')
				{
					AddDigit(6);
				}
				if (str[i] == '7')
				{
					AddDigit(7);
				}
				if (str[i] == '8')
				{
					AddDigit(8);
				}
				if (str[i] == '9')
				{
					AddDigit(9);
				}
				// The value 8 is the backspace character.
				if (str[i] == 8)
				{
					RemoveDigit();
				}
			}
		}
		
		
		if (state < 7)
		{
			// draw the display

			string str = timeser.ToString() + " x " + timesee.ToString() + " = ";
			if (state == 3 || state == 4)
			{
				// draw the CORRECT ANSWER

				if (c0 > -1)
				{
					str += c0.ToString();
				}
				if (c1 > -1)
				{
					str += c1.ToString();
				}
				if (c2 > -1)
				{
					str += c2.ToString();
				}
			}
			else
			{
				// draw the user's "answer"
				if (a0 > -1)
				{
					str += a0.ToString();
				}
				if (a1 > -1)
				{
					str += a1.ToString();
				}
				if (a2 > -1)
				{
					str += a2.ToString();
				}
			}
			
			Color color = Color.blue;
			if (state == 1 || state == 2)
			{
				color = Color.red;
			}
			if (state == 3 || state == 4 || state == 5 || state == 6)
			{
				color = Color.green;
			}
			
			LM_FontManager.DrawText(str, Screen.width / 2, Screen.height / 2, 32, LM_FontManager.SFFamousCartoons, color);
		}
		
		factState = state;
		return (state == 7);
	}


	/// <summary>
	/// Digits fill in left to right; once all three are set, more digits are ignored. The answer is
	/// checked only when the digit count matches the product's length.
	/// </summary>
	public void AddDigit(int d)
	{
		if (a0 == -1)
		{
			a0 = d;
		}
		else if (a1 == -1)
		{
			a1 = d;
		}
		else if (a2 == -1)
		{
			a2 = d;
		}
		
		int product = timeser * timesee;
		int numdigits;
		numdigits = 3;
		if (product < 100)
		{
			numdigits = 2;
		}
		if (product < 10)
		{
			numdigits = 1;
		}
		
		bool process = false;
		if (numdigits == 1 && a0 > -1)
		{
			process = true;
		}
		if (numdigits == 2 && a0 > -1 && a1 > -1)
		{
			process = true;
		}
		if (numdigits == 3 && a0 > -1 && a1 > -1 && a2 > -1)
		{
			process = true;
		}
		
		if (process)
		{
			// process the user's answer
			
			int user_answer = 0;
			
			if (numdigits == 1)
			{
				user_answer = a0;
			}
			if (numdigits == 2)
			{
				user_answer = a0 * 10 + a1;
			}
			if (numdigits == 3)
			{
				user_answer = a0 * 100 + a1 * 10 + a2;
			}
			
			if (user_answer == product)
			{
				state = 5;      // got it right
			}
			else
			{
				state = 1;      // got it wrong
			}
			
			startTime = Time.time;
		}
	}

	
	
	/// <summary>
	/// Clears the last entered digit. If a2 is set, a1 is cleared as well, so a backspace from
	/// three digits removes two.
	/// </summary>
	public void RemoveDigit()
	{
		a2 = -1;
		
		if (a1 > -1)
		{
			a1 = -1;
		}
		else if (a0 > -1)
		{
			a0 = -1;
		}
	}
}
