/// <summary>
/// Runs one comprehension step in two states. In state 0, buttons move pickups from a free pool
/// into a pocket and then throw them; a hit counts toward the target and a miss returns the pickup
/// to the pool. When the hits equal timeser, state 1 runs an LU_DevFact for this timeser and
/// timesee each frame. DoFrame returns 1 once that fact reports complete and 0 before then.
/// </summary>
class L5_DoComprehension {
    protected int state;

    protected L1_GameSession gameSession;
    protected int timeser;
    protected int timesee;
    protected int basketIdx;
    protected int comprehensionIdx;

    protected int numPickupsInPocket;
    protected int numPickupsThatHitTarget;
    protected int numFreePickups;

    protected LU_DevFact fact;

    protected LU_DevButton buttonAquirePickup;
    protected LU_DevButton buttonThrowAndHit;
    protected LU_DevButton buttonThrowAndMiss;

    // Constructors

    public L5_DoComprehension(ref L1_GameSession _gameSession, int _timeser, int _timesee, int _basketIdx, int _comprehensionIdx) {
        _L5_DoComprehension(ref _gameSession, _timeser, _timesee, _basketIdx, _comprehensionIdx);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)


    protected void _L5_DoComprehension(ref L1_GameSession _gameSession, int _timeser, int _timesee, int _basketIdx, int _comprehensionIdx) {
        gameSession = _gameSession;
        timeser = _timeser;
        timesee = _timesee;
        basketIdx = _basketIdx;
        comprehensionIdx = _comprehensionIdx;

        state = 0;
        numPickupsInPocket = 0;
        numPickupsThatHitTarget = 0;
        // The pool starts with timeser pickups and timeser hits are needed, so every pickup must
        // hit; timeser 3, for example, needs three hits.
        numFreePickups = timeser;

        fact = new LU_DevFact(timeser, timesee);

        buttonAquirePickup = new LU_DevButton(30, 100, "Aquire Pickup");
        buttonThrowAndHit = new LU_DevButton(30, 150, "Throw And Hit Target");
        buttonThrowAndMiss = new LU_DevButton(30, 200, "Throw And Miss Target");
    }



    protected int _DoFrame() {
        LU_DevUtils.DrawLocation("Timeser: "+timeser.ToString()+"; Basket: "+basketIdx.ToString()+"; Comprehension "+comprehensionIdx.ToString());

        // DoInput
        if (state == 0) {
            if (numFreePickups > 0) {
                // Each frame the label is rebuilt with the remaining count, and the width is refit
                // to the text at size 24 plus 20 pixels.
                buttonAquirePickup.name = "Aquire Pickup ("+numFreePickups.ToString()+" left)";
                buttonAquirePickup.w = (int)LM_FontManager.GetTextLengthInPixels(buttonAquirePickup.name, 24) + 20;
                bool button01Pressed = buttonAquirePickup.DoFrame();
                if (button01Pressed) {
                    --numFreePickups;
                    ++numPickupsInPocket;
                }
            }

            if (numPickupsInPocket > 0) {
                bool button01Pressed = buttonThrowAndHit.DoFrame();
                if (button01Pressed) {
                    --numPickupsInPocket;
                    ++numPickupsThatHitTarget;
                }
                bool button02Pressed = buttonThrowAndMiss.DoFrame();
                if (button02Pressed) {
                    // A miss puts the pickup back in the free pool, so the count of pool, pocket
                    // and hits stays at timeser and the player cannot run out.
                    --numPickupsInPocket;
                    ++numFreePickups;
                }            
            }

            // This is checked after the buttons, so the state changes on the same frame as the
            // last hit and the fact starts on the next call.
            if (numPickupsThatHitTarget == timeser) {
                ++state;
            }
        }
        // DoFacts
        else if (state == 1) {
            int rtn = 0;
            // Returns 1 on the frame the fact reports complete; before that each call returns 0.
            bool complete = fact.DoFrame(out rtn);
            if (complete) {
                return 1;
            }
            else {
                return 0;
            }
        }

        return 0;
    }
}
