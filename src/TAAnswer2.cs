using UnityEngine;

/// <summary>
/// Tracks a typed answer of up to three digits, entered into a fixed three-slot buffer
/// right-aligned so the last slot always holds the ones digit. The value 10 marks an empty slot.
/// </summary>
public class TAAnswer2
{
    // our answer value
    protected int correctAnswer;
    // this index indicates what digit needs to be added next
    protected int idx;
    // our digits
    int[] digits;
    // the number of digits in our answer
    int numDigitsInAnswer;

    public TAAnswer2(int _correctAnswer)
    {
        // Answers above 999 still count as three digits, so they can never be matched.
        _TAAnswer(_correctAnswer);
    }

    public void Reset()
    {
       _Reset();
    }
    // will return
    // 0 => no result got
    // 1 => correct result
    // 2 => wrong result
    public int AddDigit(int digit)
    {
        return(_AddDigit(digit));
    }
    // The digit keys, on the number row or the keypad ("[0]" to "[9]"), typed this frame
    // (backspace or delete takes one back): the result of the last digit added, as AddDigit's.
    public int AddTypedDigits()
    {
        int result = 0;
        for (int digit = 0; digit <= 9 && result == 0; digit++)
            if (TAInput.GetKeyDown(digit.ToString()) || TAInput.GetKeyDown("[" + digit + "]")) result = AddDigit(digit);
        if (TAInput.GetKeyDown("backspace") || TAInput.GetKeyDown("delete")) AddDigit(10);
        return result;
    }
    public int[] GetCurrentDigits()
    {
        return(digits);
    }
    public int GetCurrentIndex()
    {
     return(idx);
    }
    public int GetCurrentAnswer()
    {
    return(_GetCurrentAnswer());
    }
    public bool HaveAllDigitsBeenTyped()
    {
    return(_HaveAllDigitsBeenTyped());
    }


    protected void _TAAnswer(int _correctAnswer)
    {
        correctAnswer=_correctAnswer;
        // Three slots cover every answer from 0 to 999. An answer of 42 uses slots 1 and 2, and
        // slot 0 stays empty.
        digits=new int[3];
        if(correctAnswer<=9)
            numDigitsInAnswer=1;
        else if(correctAnswer<=99)
            numDigitsInAnswer=2;
        else
            numDigitsInAnswer=3;
        // Reset must run after numDigitsInAnswer is set, because the starting index depends on it.
        Reset();
    }
    protected void _Reset()
    {
    idx=0;
        // we are entering in the right to left direction
        // so we need to pre-load our index counter so its pointing
        // at the right first digit
        if(numDigitsInAnswer==1)
            idx=2;
        if(numDigitsInAnswer==2)
            idx=1;
        if(numDigitsInAnswer==3)
            idx=0;

        // 10 is the empty marker used by every check below, so it can never be confused with a
        // typed digit.
        digits[0]=10;
        digits[1]=10;
        digits[2]=10;
    }
    protected int _AddDigit(int digit)
    {
        // if there is an error let the user know we didn't get his input
        if(digit<0 || digit>10)
        return(0);

    // ok perform the backspace operation
    if(digit==10)
    {
        // accomadate 2 digit backspacing
        if(numDigitsInAnswer==2)
        {
            // With two digits, backspace only works once both are typed (idx 2). After a single
            // digit (idx 1), backspace does nothing.
            if(idx==2)
            {
            idx--;
            digits[idx]=10;
            AudioSource.PlayClipAtPoint(SndC.C.backspace,Vector3.zero);
        }
        }
        if(numDigitsInAnswer==3)
        {
            // With three digits, idx 0 means nothing is typed yet, so it is not stepped back below
            // zero.
            if(idx>=1)
            {
            idx--;
            digits[idx]=10;
            AudioSource.PlayClipAtPoint(SndC.C.backspace,Vector3.zero);
            }
        }
        // Backspace never completes an answer, so it always reports no result. A one-digit answer
        // has no backspace branch at all.
        return(0);
    }

    // store the digit
    digits[idx++]=digit;

    // if we don't have all the digits yet we are done
    if(idx<3)
    return(0);

    // OK WE HAVE THREE DIGITS
    int curr;
    // The empty slots are skipped by the digit count, so a typed 4 then 2 for 42 gives 2 + 4*10 =
    // 42.
    curr=digits[2];
    if(numDigitsInAnswer>1)
        curr+=digits[1]*10;
    if(numDigitsInAnswer>2)
        curr +=digits[0]*100;

    if(curr==correctAnswer)
        return(1);
    else
        return(2);
    }
    protected int _GetCurrentAnswer()
    {
    if(numDigitsInAnswer==1)
    {
        if(digits[2]==10)
        return(0);
        else
        return(digits[2]);
    }
    else if(numDigitsInAnswer==2)
    {
        if(digits[1]==10)
        return(0);
        else
        {
            // For a partly typed two-digit answer, the first digit is shown on its own: typing 4
            // of 42 shows 4.
            if(digits[2]==10)
            return(digits[1]);
            else
            return(digits[1]*10+digits[2]);
        }
    }
    else if(numDigitsInAnswer==3)
    {
        if(digits[0]==10)
        return(0);
        else
        {
            if(digits[1]==10)
                return(digits[0]);
            else
            {
                if(digits[2]==10)
                {
                    // Two of three digits typed reads as a two-digit number, so 1 and 2 of 125
                    // shows 12.
                    return(digits[0]*10+digits[1]);
                }
            else
            {
                return(digits[0]*100+digits[1]*10+digits[2]);
            }
            }
        }
    }
    // Also returned when nothing is typed, so an empty entry reads the same as a typed 0.
    return(0);  
    }
    protected bool _HaveAllDigitsBeenTyped()
    {
    if(numDigitsInAnswer==1)
    {
        if(digits[2]==10)
        return(false);
        else
        return(true);
    }
    if(numDigitsInAnswer==2)
    {
        if(digits[1]==10)
        return(false);
        else
        {
        if(digits[2]==10)
            return(false);
        else
            return(true);
        }
    }
    if(numDigitsInAnswer==3)
    {
        if(digits[0]==10)
        return(false);
        else
        {
        if(digits[1]==10)
            return(false);
        else
        {
            if(digits[2]==10)
            return(false);
            else
            return(true);
        }
        }
    }
    return(false);  
    }

};
