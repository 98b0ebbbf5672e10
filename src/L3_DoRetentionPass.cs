/*
 * Shows the label "Retention" and a "Finished" button. DoFrame returns 1 on the frame the button
 * reports true, and 0 otherwise.
 */
using UnityEngine;

class L3_DoRetentionPass
{
       protected L1_GameSession gameSession;
       protected LU_DevButton button;

       // constructor creates an instance of this class                                                        */

       public L3_DoRetentionPass(ref L1_GameSession _gameSession)
       {
              _L3_DoRetentionPass(ref _gameSession);
       }				     // end L3_DoRetentionPass()

       public int DoFrame()
       {
              return _DoFrame();
       }											// end DoFrame()

       // methods                                           */

       protected void _L3_DoRetentionPass(ref L1_GameSession _gameSession)
       {
              gameSession = _gameSession;
              // Screen.height is read once here, so the value given to the button does not follow
              // a later resize.
              button = new LU_DevButton(Screen.height-100, "Finished");
       }

       protected int _DoFrame()
       {
              LU_DevUtils.DrawLocation("Retention");
              bool result = button.DoFrame();
              if(result) return 1;

              return 0;
       }											// end DoFrame()
}											// end class L3_DoRetentionPass
