/*
 * Acts as the basket boss that closes a basket. Each frame it draws the timeser and basket
 * location and a "Finished" button 100 pixels above the screen bottom, and DoFrame returns 1 only
 * on a frame when that button reports a press.
 */
using UnityEngine;

class L5_DoBasketBoss {
    protected L1_GameSession gameSession;
    protected int timeser;
    protected int timeseeA;
    protected int timeseeB;
    protected int timeseeC;
    protected int basketIdx;

    protected LU_DevButton button;

    // Constructors

    public L5_DoBasketBoss(ref L1_GameSession _gameSession, int _basketIdx, int _timeser, int _timeseeA, int _timeseeB, int _timeseeC) {
        _L5_DoBasketBoss(ref _gameSession, _basketIdx, _timeser, _timeseeA, _timeseeB, _timeseeC);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)



    protected void _L5_DoBasketBoss(ref L1_GameSession _gameSession, int _basketIdx, int _timeser, int _timeseeA, int _timeseeB, int _timeseeC) {
        gameSession = _gameSession;
        timeser = _timeser;
        timeseeA = _timeseeA;
        timeseeB = _timeseeB;
        timeseeC = _timeseeC;
        basketIdx = _basketIdx;

        button = new LU_DevButton(Screen.height-100, "Finished");
    }



    protected int _DoFrame() {
        LU_DevUtils.DrawLocation("Timeser: "+timeser.ToString()+"; Basket: "+basketIdx.ToString()+"; Basket Boss");

        bool button0Pressed = button.DoFrame();

        if (button0Pressed) {
            // On this return L4_DoBasket drops the object and finishes the basket.
            return 1;
        }

        return 0; 
    }
}
