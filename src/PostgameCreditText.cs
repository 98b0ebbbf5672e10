/*
 * Shows one page of closing credits on a white screen, chosen by the index given to the
 * constructor, with all timing measured from Time.time. DoFrame steps through modes: a half-second
 * blank wait, a quarter-second fade in, a second and a half at full strength, a quarter-second
 * fade out, and a final mode that returns 1. Every earlier call returns 0. DrawText centres the
 * page horizontally, offsets it vertically for a 480-pixel layout and passes the fade value to one
 * of seven page methods.
 */
using UnityEngine;

class PostgameCreditText
{
       // constructor creates an instance of this class                                                        */

       protected int mode;
       /// <summary>
       /// Time the current mode began, reset at each mode change.
       /// </summary>
       protected float startTime;
       /// <summary>
       /// Page number from 1 to 7. Any other value draws nothing, so the page plays its timing as
       /// blank white.
       /// </summary>
       protected int idx;

       public PostgameCreditText(int _idx)
       {
              idx       = _idx;
              mode      = 0;
              startTime = Time.time;
       }                                                                   // end PostgameCreditText()

       // main pgcredit routines                                                                               */
       public int DoFrame()
       {
              float percentage;

              // The white fill is drawn every frame, including the blank wait and the final call.
              LM_HUDManager.DoSolidScreen(Color.white);

              if(mode == 0)                                                // fade in
              {
                     // Nothing is drawn during mode 0; after 0.5 seconds the mode moves on.
                     percentage = ((Time.time - startTime)/0.50f);
                     if(percentage >= 1.0f)
                     {
                            startTime = Time.time;
                            mode++;
                     }
              }

              // This is a plain if, so the fade in starts on the same frame mode 0 ends, with
              // percentage near 0.
              if(mode == 1)                                                // flash in
              {
                     percentage = ((Time.time - startTime)/0.25f);
                     // Clamping keeps the draw value between 0 and 1 and lets percentage reach
                     // exactly 1 once 0.25 s have passed.
                     if(percentage < 0) percentage = 0;
                     if(percentage > 1) percentage = 1;

                     DrawText(percentage);

                     if(percentage == 1)
                     {
                            startTime = Time.time;
                            mode++;
                     }
              }

              else if(mode == 2)                                           // hang pgcredit
              {
                     // Example: 0.75 s into the hold gives 0.5, while the text is still drawn at
                     // full strength.
                     percentage = ((Time.time - startTime)/1.50f);

                     DrawText(1);

                     if(percentage >= 1.0f)
                     {
                            startTime = Time.time;
                            mode++;
                     }
              }

              else if(mode == 3)                                           // flash out
              {
                     percentage = ((Time.time - startTime)/0.25f);
                     if(percentage < 0) percentage = 0;
                     if(percentage > 1) percentage = 1;

                     // Runs the fade in reverse: at 0.1 s percentage is 0.4, so the text is drawn
                     // at 0.6.
                     DrawText(1.0f - percentage);

                     if(percentage == 1)
                     {
                            // startTime is not reset, because mode 4 only returns.
                            mode++;
                     }
              }


              else if(mode == 4)
              {
                     // Mode 4 is reached on the call after the fade out ends, so the last fade-out
                     // frame still returns 0.
                     return 1;
              }

              return 0;
       }                                                                    // end DoFrame()

       // pgcredit text methods                                                                               */

       protected void DrawText(float p)
       {
              // Horizontal centre of the screen, passed to every line of every page.
              int x = ((int)Screen.width /2);
              // Offsets the page so a 480-high layout sits centred: a height of 480 gives 100, and
              // a height of 500 gives 110.
              int y = (((int)Screen.height-480) /2) + 100;

              switch(idx)
              {
              case 1:
                     DrawCredits1(p, x, y);
                     break;
              case 2:
                     DrawCredits2(p, x, y);
                     break;
              case 3:
                     DrawCredits3(p, x, y);
                     break;
              case 4:
                     DrawCredits4(p, x, y);
                     break;
              case 5:
                     DrawCredits5(p, x, y);
                     break;
              case 6:
                     DrawCredits6(p, x, y);
                     break;
              case 7:
                     DrawCredits7(p, x, y);
                     break;
              default: break;
              }
       }                                                                  // end DrawText()

       /// <summary>
       /// Each page draws every line in black with the same fade value p, at y plus that line's own
       /// offset.
       /// </summary>
       protected void DrawCredits1(float p, int x, int y)
       {
              LM_FontManager.DrawText("Created by",		x, y+ 80, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Jordan Ellis",	x, y+160, 48, 0, Color.black, p);
       }

       protected void DrawCredits2(float p, int x, int y)
       {
              LM_FontManager.DrawText("Engineered by",	x, y+ 80, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Taylor Brooks",	x, y+160, 48, 0, Color.black, p);
       }

       protected void DrawCredits3(float p, int x, int y)
       {
              // Negative offsets draw above y; on a 480-high screen y is 100, so this line lands
              // at 70.
              LM_FontManager.DrawText("Art Director",	x, y- 30, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Robin Hale",	x, y+ 20, 48, 0, Color.black, p);

              LM_FontManager.DrawText("Lead Artist",	x, y+120, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Sam Hale",	x, y+170, 48, 0, Color.black, p);

              LM_FontManager.DrawText("3D Artist",		x, y+270, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Chris Lane",	x, y+320, 48, 0, Color.black, p);
       }

       protected void DrawCredits4(float p, int x, int y)
       {
              LM_FontManager.DrawText("Music",		x, y+ 40, 32, 0, Color.black, p);

              LM_FontManager.DrawText("Example Music Studio",	x, y+120, 48, 0, Color.black, p);
              LM_FontManager.DrawText("&",		x, y+190, 48, 0, Color.black, p);
              LM_FontManager.DrawText("Pat Q. Rivers",	x, y+260, 48, 0, Color.black, p);
       }

       protected void DrawCredits5(float p, int x, int y)
       {
              LM_FontManager.DrawText("Sound",		x, y- 50, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Lee Warren",	x, y+  0, 48, 0, Color.black, p);

              LM_FontManager.DrawText("Character Artist",	x, y+ 80, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Jamie Cole",	x, y+130, 48, 0, Color.black, p);

              LM_FontManager.DrawText("Artists",		x, y+210, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Morgan Cole",	x, y+260, 48, 0, Color.black, p);
              LM_FontManager.DrawText("Avery Stone",	x, y+310, 48, 0, Color.black, p);
       }

       protected void DrawCredits6(float p, int x, int y)
       {
              LM_FontManager.DrawText("Technical Director",	x, y-10, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Casey Ellis",	x, y+40, 48, 0, Color.black, p);

              LM_FontManager.DrawText("Educational Consultant",	x, y+120, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Drew Ellis",	x, y+170, 48, 0, Color.black, p);

              LM_FontManager.DrawText("Attorney",		x, y+250, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Quinn Parker",	x, y+300, 48, 0, Color.black, p);
       }

       protected void DrawCredits7(float p, int x, int y)
       {
              LM_FontManager.DrawText("Gameplay Support  &  Special Thanks",
					x, y-10, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Riley",	x, y+ 80, 48, 0, Color.black, p);
              LM_FontManager.DrawText("Skyler",	x, y+130, 48, 0, Color.black, p);
              LM_FontManager.DrawText("Rowan",	x, y+180, 48, 0, Color.black, p);
              LM_FontManager.DrawText("&",	x, y+230, 32, 0, Color.black, p);
              LM_FontManager.DrawText("Harper",	x, y+280, 48, 0, Color.black, p);
       }

}                                                                  // end class PostgameCreditText
