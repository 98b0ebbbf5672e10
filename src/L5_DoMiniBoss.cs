/*
 * Acts as a mini boss stage. It keeps the two earlier timeser/timesee pairs chosen by L4_DoBasket
 * alongside its own timeser and timesee. Each frame it draws its location and a "Finished" button
 * 100 pixels above the screen bottom, and DoFrame returns 1 only on a frame when that button
 * reports a press.
 */
using UnityEngine;

class L5_DoMiniBoss {
    protected L1_GameSession gameSession;
    protected int timeserA;
    protected int timeseeA;
    protected int timeserB;
    protected int timeseeB;
    protected int timeserCurr;
    /// <summary>
    /// The Curr pair is the stage's own timeser and timesee; pairs A and B come from
    /// L4_DoBasket.DetermineMiniBossFacts.
    /// </summary>
    protected int timeseeCurr;
    protected int basketIdx;
    protected int miniBossIdx;

    protected LU_DevButton button;

    // Constructors

    public L5_DoMiniBoss(ref L1_GameSession _gameSession, int _basketIdx, int _miniBossIdx, int _timeserA, int _timeseeA, int _timeserB, int _timeseeB, int _timeserCurr, int _timeseeCurr) {
        _L5_DoMiniBoss(ref _gameSession, _basketIdx, _miniBossIdx, _timeserA, _timeseeA, _timeserB, _timeseeB, _timeserCurr, _timeseeCurr);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)


    protected void _L5_DoMiniBoss(ref L1_GameSession _gameSession, int _basketIdx, int _miniBossIdx, int _timeserA, int _timeseeA, int _timeserB, int _timeseeB, int _timeserCurr, int _timeseeCurr) {
        gameSession = _gameSession;
        timeserA = _timeserA;
        timeseeA = _timeseeA;
        timeserB = _timeserB;
        timeseeB = _timeseeB;
        timeserCurr = _timeserCurr;
        timeseeCurr = _timeseeCurr;
        basketIdx = _basketIdx;
        // miniBossIdx is the index before L4_DoBasket's post-increment, so it runs 0 to 2.
        miniBossIdx = _miniBossIdx;

        button = new LU_DevButton(Screen.height-100, "Finished");
    }



    protected int _DoFrame() {
        // The location shows timeserCurr, not either chosen pair.
        LU_DevUtils.DrawLocation("Timeser: "+timeserCurr.ToString()+"; Basket: "+basketIdx.ToString()+"; MiniBoss "+miniBossIdx.ToString());

        bool button0Pressed = button.DoFrame();

        if (button0Pressed) {
            return 1;
        }

        return 0; 
    }
}
