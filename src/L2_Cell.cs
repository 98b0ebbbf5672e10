/*
 * Shows the label "Cell" and a "Finished" button built with Screen.height minus 100. DoFrame
 * returns 1 on the frame the button reports true, and 0 otherwise.
 */
using UnityEngine;

class L2_Cell
{
       protected LU_DevButton button;

       public L2_Cell()
       {
              _L2_Cell();
       }		     									// end L2_Cell()

       public int DoFrame()
       {
              return _DoFrame();
       }											// end DoFrame()

       protected void _L2_Cell()
       {
              button = new LU_DevButton(Screen.height-100, "Finished");
       }

       protected int _DoFrame()
       {
              LU_DevUtils.DrawLocation("Cell");
              bool result = button.DoFrame();
              if(result) return 1;

              return 0;
       }											// end DoFrame()
}											// end class L2_Cell
