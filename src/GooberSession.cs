/*
 * Runs one question round for a whacked goober. The constructor whacks the goober and draws a fact
 * from RFC into a hidden card. DoFrame is then called once per frame: it keeps the card and answer
 * panel posed, reveals the card once the goober reports 2, and turns the card's status codes into
 * feedback, recorded results and a return value. Destroy releases the card and must come last,
 * since DoFrame uses the card.
 */
using UnityEngine;

class GooberSession
{
    protected Goober goober;
    protected FactSplitCard fact;
    protected int factID;
    protected GameObject gooberStartLocation;

    public GooberSession(Goober _goober, GameObject _gooberStartLocation)
    {
        _GooberSession(_goober, _gooberStartLocation);
    }
    /// <summary>
    /// Returns 0 while the round runs, 1 when the card reports 3 or 6, and 2 when it reports 5; the
    /// caller ends the session on 1 or 2.
    /// </summary>
    public int DoFrame()
    {
        return _DoFrame();
    }
    public void Destroy()
    {
        _Destroy();
    }



    /// <summary>
    /// The fact id from GetNextFact is kept so the same fact can be scored with SetFactResult when
    /// the round ends.
    /// </summary>
    protected void _GooberSession(Goober _goober, GameObject _gooberStartLocation)
    {
        goober = _goober;
        gooberStartLocation = _gooberStartLocation;

        goober.DoWhack();

        int a, b;
        factID = RFC.GetNextFact(out a, out b);
        fact = new FactSplitCard(a, b);
        fact.SetIsActive(false);
    }

    protected int _DoFrame()
    {
        int returnVal = 0;

        fact.GetFactTransform().localPosition = gooberStartLocation.transform.position + new Vector3(0.0f, 7.0f, 0.0f);
        // Player rotation turned 180 degrees about y, so the card faces back toward the player.
        fact.GetFactTransform().localRotation = (G.player.GetRotation() * Quaternion.Euler(0.0f, 180.0f, 0.0f));
        fact.GetFactTransform().localScale = new Vector3(1.0f, 1.0f, 1.0f);
        
        fact.GetAnswerTransform().localPosition = G.player.GetPosition() + new Vector3(0.0f, 3.6f, 0.0f);
        fact.GetAnswerTransform().localRotation = (G.player.GetRotation() * Quaternion.Euler(0.0f, 180.0f, 0.0f));
        fact.GetAnswerTransform().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        
        returnVal = 0;
        int gooberRes = goober.DoFrame();

        // Goober code 2 shows and resets the card and puts the player into the thinking pose.
        if (gooberRes == 2) //done
        {
            fact.SetIsActive(true);
            fact.Reset();

            G.player.StartThinking();
        }
        int factRes = fact.DoFrame();

        if (factRes == 1) //answer fill
        {
            fact.DisplayCorrectAnswerGreen(0.0f);
        }
        if (factRes == 2) //timeout fill
        {
            fact.DisplayWrongAnswerRed(1.0f);

        }
        if (factRes == 3) //done
        {
            returnVal = 1;
        }

        if (factRes == 4) //answer fill
        {
            fact.DisplayCorrectAnswerGreen(1.0f, true);

        }
        if (factRes == 5) //timeout fill
        {
            returnVal = 2;

            // Code 5 records the fact as missed and code 6 as answered; code 3 ends the round
            // without recording a result.
            RFC.SetFactResult(factID, false);
        }
        if (factRes == 6) //done
        {
            returnVal = 1;

            RFC.SetFactResult(factID, true);
        }


        if (factRes == 1) //answer fill
        {
            G.player.StopThinkingYeah();
        }
        if (factRes == 2) //timeout fill
        {
            G.player.StartSad();

        }
        if (factRes == 5)
        {
            G.player.StopThinking();
        }


        return returnVal;
    }

    protected void _Destroy()
    {
        fact.Destroy();
        fact = null;
    }
}
