/*
 * Shows the label "Spaceport" and a "Finished" button built with Screen.height minus 100. DoFrame
 * returns 1 on the frame the button reports true, and 0 otherwise.
 */
using UnityEngine;

class L2_Spaceport
{
       protected LU_DevButton button;

       public L2_Spaceport()
       {
              _L2_Spaceport();
       }

       public int DoFrame()
       {
              return _DoFrame();
       }

       protected void _L2_Spaceport()
       {
              button = new LU_DevButton(Screen.height-100, "Finished");
       }

       protected int _DoFrame()
       {
              LU_DevUtils.DrawLocation("Spaceport");
              bool result = button.DoFrame();
              if(result) return 1;

              return 0;
       }											// end DoFrame()
}											// end class L2_Spaceport
