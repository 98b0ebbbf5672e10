/*
 * Acts as the final boss stage of a timeser. Each frame it draws the timeser location and a
 * "Finished" button 100 pixels above the screen bottom. DoFrame returns 1 on a frame when the
 * button reports a press and 0 on every other frame.
 */
using UnityEngine;

class L4_DoFinalBoss {
    protected L1_GameSession gameSession;
    protected int timeser;

    protected LU_DevButton button;

    // Constructors

    public L4_DoFinalBoss(ref L1_GameSession _gameSession, int _timeser) {
        _L4_DoFinalBoss(ref _gameSession, _timeser);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)



    protected void _L4_DoFinalBoss(ref L1_GameSession _gameSession, int _timeser) {
        gameSession = _gameSession;
        timeser = _timeser;

        button = new LU_DevButton(Screen.height-100, "Finished");
    }



    protected int _DoFrame() {
        LU_DevUtils.DrawLocation("Timeser: "+timeser.ToString()+"; Final Boss");

        bool button0Pressed = button.DoFrame();

        if (button0Pressed) {
            return 1;
        }

        return 0; 
    }
}
