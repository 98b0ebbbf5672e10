/*
 * Fades one texture in and out, centred on a white screen. The texture takes three quarters of a
 * second to fade in, holds for a time the caller passes on every frame, then takes three quarters
 * of a second to fade out. DoFrame returns 1 on the call after that, and 0 before it. Timing is
 * measured from Time.time at construction and at each mode change. Only the inner part of the
 * texture, innerWid by innerHgt out of outerWid by outerHgt, is drawn, at its pixel size.
 */
using UnityEngine;

class PregameSplashTexture
{
       // constructor creates an instance of this class                                                        */

       protected int			mode;
       protected float			startTime;
       /// <summary>
       /// The inner size sets the drawn size. Inner divided by outer sets how much of the texture
       /// is mapped.
       /// </summary>
       protected int			outerWid;
       protected int			outerHgt;
       protected int			innerWid;
       protected int			innerHgt;
       protected Texture2D		texture;

       public PregameSplashTexture(int _outerWid,  int _outerHgt,
                                   int _innerWid,  int _innerHgt, Texture2D _texture)
       {
              outerWid  = _outerWid;
              outerHgt  = _outerHgt;
              innerWid  = _innerWid;
              innerHgt  = _innerHgt;
              texture   = _texture;
              mode      = 0;
              startTime = Time.time;
       }                                                         // end PregameSplashTexture()

       // methods                                                                                             */

       public int DoFrame(float hangTime)
       {
              LM_HUDManager.DoSolidScreen(Color.white);

              if(mode == 0)                                                // fade in
              {
                     float percentage;
                     percentage = ((Time.time - startTime)/0.75f);
                     if(percentage < 0) percentage = 0;
                     if(percentage > 1) percentage = 1;

                     DrawTexture(percentage);
                     // Clamping lets percentage reach exactly 1 once 0.75 s have passed, which
                     // ends the fade in.
                     if(percentage == 1)
                     {
                            startTime = Time.time;
                            mode++;
                     }
              }
              else if(mode == 1)                                           // hang
              {
                     DrawTexture(1.0f);
                     // hangTime is read again on each call, so a caller can change a hold that is
                     // already running.
                     if(Time.time - startTime > hangTime)
                     {
                            startTime = Time.time;
                            mode++;
                     }
              }
              else if(mode == 2)                                           // fade out
              {
                     float percentage;
                     percentage = ((Time.time - startTime)/0.75f);
                     if(percentage < 0) percentage = 0;
                     if(percentage > 1) percentage = 1;

                     DrawTexture(1.0f - percentage);
                     // The fade out ends after 0.75 s; the next call returns 1.
                     if(percentage == 1)
                     {
                            mode++;
                     }
              }
              else if(mode == 3)                                           // wrap up
              {
                     return 1;
              }

              return 0;
       }

       protected void DrawTexture(float alpha)
       {
              float sw = innerWid; float sh = innerHgt;
              // Centred and truncated to whole pixels: a width of 640 with innerWid 512 gives x =
              // 64.
              float x = (int)(((float)Screen.width  -(float)sw)/2);
              float y = (int)(((float)Screen.height -(float)sh)/2);

              // uv (screen canvas) top left corner                                                             */
              float u = 0;
              float v = 0;

              // uv (screen canvas) bottom right corner                                                         */
              float U = ((float)innerWid)/((float)outerWid);
              float V = ((float)innerHgt)/((float)outerHgt);

              LM_HUDManager.DoTexture(x, y, sw, sh, u, v, U, V, texture, alpha, Color.white);
       }
}
