/*
 * Plays up to three splash screens in a row on a white background before the game starts, and any
 * key ends the whole sequence at once. A PregameSplashTexture fades each screen in, holds it and
 * fades it out. The mode field picks the screen: 0 is the boot screen from the PRESPLASH bundle, 1
 * is a fixed 512 by 256 texture from the SPLASH bundle, and 2 is a title texture chosen by the
 * session's play level. splashIt is built lazily for each screen and cleared when its fade ends.
 * DoFrame returns 1 once mode passes 2 or a key is pressed, and 0 otherwise.
 */
using UnityEngine;

class L1_PregameSplash
{
       // constructor creates an instance of this class                                                        */

       protected int		mode;
       /// <summary>
       /// Copied from the session at construction; 0 selects the other of the two title textures in
       /// stage 2.
       /// </summary>
       protected int		playLevel;
       /// <summary>
       /// Fader for the current stage's screen. Null means the next frame builds a fresh one, which
       /// also restarts its timing.
       /// </summary>
       protected PregameSplashTexture	splashIt;

       public L1_PregameSplash(L1_GameSession gameSession)
       {
              _L1_PregameSplash(gameSession);
       }                                                                    // end L1_PregameSplash()

       public int DoFrame()
       {
              return _DoFrame();
       }

       protected void _L1_PregameSplash(L1_GameSession gameSession)
       {
              mode = 0;
              // The play level is read only here, so the session must already hold it when this
              // object is built.
              playLevel = gameSession.playLevel;
              splashIt = null;
       }

       protected int _DoFrame()
       {
              // The white fill is drawn first each frame, so the splash textures fade against
              // white.
              LM_HUDManager.DoSolidScreen(Color.white);
              // A key press skips everything still to come, including stages not yet shown.
              if(LM_InputManager.GetAnyKeyDown())
              {
                     return 1;
              }

              // FADING THE SPLASH SCREENS IN AND OUT                                                            */
              if(mode == 0)
              {
                     DropBox1_Presplash d1_pres;
                     DropBox1_Splash    d1_splash;

                     d1_pres   = (DropBox1_Presplash)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.PRESPLASH);
                     d1_splash = (DropBox1_Splash)	  LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.SPLASH);

                     // If PRESPLASH is not loaded yet, stage 0 shows only white and waits,
                     // returning 0.
                     if(d1_pres != null)
                     {
                            if(splashIt == null)
                            {
                                   LU_SmartTexture st;

                                   st = new LU_SmartTexture(d1_pres.bootScreen);
                                   splashIt = new PregameSplashTexture(st.outerWid, st.outerHgt, st.innerWid, st.innerHgt, st.texture);
                            }

                            float hangTime = 3.0f;

                            // hangTime is passed again every frame. Once SPLASH is loaded, the
                            // hold therefore ends as soon as 3 seconds have passed since it began.
                            if(d1_splash == null) hangTime = 100000.0f;

                            int c = splashIt.DoFrame(hangTime);
                            if(c == 1)
                            {
                                   splashIt = null;
                                   // Full screen and the shell music start only when the boot
                                   // screen has finished fading out.
                                   Screen.fullScreen = true;
                                   mode++;
                                   LM_MusicManager.SwitchTo(LM_MusicManager.MusicEnum.SHELL);
                            }
                     }

                     return 0;
              } // if mode == 0

              // FADING THE DORVERIX SPLASH SREENS IN AND OUT */
              if(mode == 1)
              {
                     DropBox1_Splash d1_splash;
                     d1_splash = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.SPLASH);

                     // Like stage 0, this stage waits on white while its bundle is absent.
                     if(d1_splash != null)
                     {
                            if(splashIt == null)
                            {
                                   // Outer and inner sizes are equal, so the whole texture is
                                   // drawn at 512 by 256.
                                   splashIt = new PregameSplashTexture(512, 256, 512, 256, d1_splash.splash_DorveRix);
                            } // if splashIt==null

                            float hangTime = 3.0f;

                            int c = splashIt.DoFrame(hangTime);
                            if(c == 1)
                            {
                                   splashIt = null;
                                   mode++;
                            }
                     }

                     return 0;
              } // if mode == 1

              // FADING THE GAME'S NAME SPLASH SCREEN IN AND OUT */

              if(mode == 2)
              {
                     DropBox1_Splash d1_splash;

                     d1_splash = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.SPLASH);

                     Texture2D texture = d1_splash.splash_TimezAttackFree;
                     // playLevel 0 picks the second texture; any other value, for example 2, keeps
                     // the first.
                     if(playLevel==0) texture = d1_splash.splash_TimezAttack;

                     if(splashIt == null)
                     {
                            LU_SmartTexture st;

                            st = new LU_SmartTexture(texture);
                            splashIt = new PregameSplashTexture(st.outerWid, st.outerHgt,
                                                         st.innerWid, st.innerHgt, st.texture);
                     }

                     float hangTime = 3.0f;
                     int c = splashIt.DoFrame(hangTime);
                     if(c == 1)
                     {
                            splashIt = null;
                            mode++;
                     }
                     return 0;
              }

              // Reached only when mode is 3.
              return 1;
       }                                                         // end DoFrame()
}                                                         // end class L1_PregameSplash
