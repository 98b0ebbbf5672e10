/*
 * Runs the program's top-level frame loop. The constructor resets the manager classes, sets the
 * window size and creates the shared character wrapper. DoFrame then steps a state machine: get
 * the play level, show the pregame splash, load the game and send a start message, run the play
 * session, save and send an end message, then show the postgame credits and quit. state picks the
 * stage and substate picks the step inside stages 2 and 3; a failed load, save or message jumps
 * straight to the credits in state 4. Each DoFrame ticks the error, download, audio and music
 * managers first, while DoUpdateFrame only updates input.
 */
using UnityEngine;

class L1_TimezAttack
{
       /// <summary>
       /// Stage from 0 to 4; after quitting it becomes 5, where DoFrame only ticks the managers.
       /// </summary>
       protected int state;
       /// <summary>
       /// Step within state 2 or 3, reset to 0 on entering state 2 and again on entering state 3.
       /// </summary>
       protected int substate;

       protected L1_PregameSplash	pregameSplash;
       /// <summary>
       /// Created in state 0, passed to the splash and the run session, and released after the end
       /// message succeeds.
       /// </summary>
       protected L1_GameSession	gameSession;
       protected L1_RunGameSession	runGameSession;
       protected L1_PostgameSplash	postgameSplash;

       // constructor creates an instance of this class                                                        */

       public L1_TimezAttack()
       {
              _L1_TimezAttack();
       }

       // public methods                                                                                       */
       public void DoFrame()
       {
              _DoFrame();
       }

       public void DoUpdateFrame()
       {
              _DoUpdateFrame();
       }

       // protected methods                                                                                    */
       protected void _L1_TimezAttack()
       {
              // Restart everything that finite state machine managers need */
              LM_ErrorManager.Restart();
              LM_DownloadManager.Restart();
              LM_InputManager.Restart();
              LM_HUDManager.Restart();
              LM_FontManager.Restart();
              LM_AudioManager.Restart();
              LM_MusicManager.Restart();
              LM_DebugManager.Restart();
              LM_ScreenManager.Init();
              int targetWidth  = 640;
              int targetHeight = 480;
              // Widescreen uses 800 by 500 and other screens 640 by 480. The resolution is set
              // only when the current size differs, and always windowed.
              if(LM_ScreenManager.IsWidescreen()) targetWidth = 800;
              if(LM_ScreenManager.IsWidescreen()) targetHeight = 500;
              if(Screen.width != targetWidth || Screen.height != targetHeight)
              {
                  Screen.SetResolution(targetWidth, targetHeight, false);
              }
              // The cursor is shown only in debug builds.
              Screen.showCursor = LM_Global.debugBuild;
              LM_Global.camera.GetCameraGameObject().ResetAspect();

              state						= 0;
              pregameSplash					= null;
              postgameSplash					= null;
              gameSession					= null;
              runGameSession					= null;
              // The character wrapper is created before any session, so later stages can reach it
              // through LM_Global.scratch.
              LM_Global.scratch				= new L1_Scratch();
       } // end _L1_TimezAttack()

       // protected methods                                                                                    */
       protected void _DoFrame()
       {
              // Managers tick before the state logic, so their results are seen in the same frame.
              LM_ErrorManager.DoFrame();
              LM_DownloadManager.DoFrame();
              LM_AudioManager.DoFrame();
              LM_MusicManager.DoFrame();

              // STEP 0: GETTING THE PLAY LEVEL                                                          */
              if(state == 0)
              {
                     if(gameSession == null)
                     {
                            gameSession = new L1_GameSession();
                     }

                     int retVal = gameSession.DoFrame_GetPlayLevel();
                     // Any positive result counts as done. The stages are plain ifs, so state 1
                     // runs in the same frame.
                     if(retVal > 0)
                     {
                            state++;
                     }
              } // if state ==0

              // STEP 1: THE PREGAME CREDITS                                                             */
              if(state == 1)
              {
                     if(pregameSplash == null)
                     {
                            pregameSplash = new L1_PregameSplash(gameSession);
                     }

                     // A positive return ends the splash, whether it finished by itself or was
                     // skipped by a key.
                     int retVal = pregameSplash.DoFrame();
                     if(retVal > 0)
                     {
                            state++;
                            substate = 0;
                     }
              } // if state ==1

              // STEP 2: THE LOAD PLAY MODE FILE                                                         */
              if(state == 2)
              {
                     // STEP 2a: LOAD THE PLAY MODE FILE ONLY NEED FOR LOCAL MODE                        */
                     if(substate == 0)
                     {
                            int retVal = gameSession.DoFrame_LoadGame();

                            // 1 moves on, 2 gives up and goes to the credits, and any other value
                            // retries next frame.
                            if(retVal == 1)
                            {
                                   substate++;
                            }
                            if(retVal == 2)
                            {
                                   state = 4;
                            }
                     }

                     // STEP 2b: SEND 'START' MESSAGE TO THE SERVER ONLY IN ONLINE MODE                  */
                     else if(substate == 1)
                     {
                            int retVal = 1;
                            // Offline, retVal stays 1, so this step passes at once.
                            if(LM_Global.online)
                            {
                                   retVal = gameSession.DoFrame_SendStartMessageToServer();
                            }

                            if(retVal == 1) // finished
                            {
                                   state++;
                                   substate = 0;

                                   // Called only after the start step succeeds, just before state
                                   // 3 begins.
                                   gameSession.PopulateDefaultGame();
                            }

                            if(retVal == 2) // fail
                            {
                                   state = 4;
                            }
                     }
              } // if state == 2

              // STEP 3: THE PLAY SESSION                                                                */
              if(state == 3)
              {
                     if(runGameSession == null)
                     {
                            // Built on the first frame of state 3 and kept until the end message
                            // succeeds.
                            runGameSession           = new L1_RunGameSession(ref gameSession);
                     }

                     // STEP 3a: DO SCRATCH PLAY SESSION                                                 */
                     if(substate == 0)
                     {
                            int retVal = runGameSession.DoFrame();
                            if(retVal == 1)
                            {
                                   substate++;
                            }
                     }

                     // STEP 3b: SAVE THE PLAY MODE FILE                                                 */
                     else if(substate == 1)
                     {
                            int retVal = gameSession.DoFrame_SaveGame();

                            if(retVal == 1)
                            {
                                   substate++;
                            }
                            // A failed save skips the end message and goes to the credits.
                            if(retVal == 2)
                            {
                                   state = 4;
                            }
                     }

                     // STEP 3c: SEND "END" MESSAGE TO THE SERVER                                        */
                     else if(substate == 2)
                     {
                            int retVal = 1;
                            if(LM_Global.online) retVal = gameSession.DoFrame_SendEndMessageToServer();

                            if(retVal == 1) // finished
                            {
                                   runGameSession      = null;
                                   // Both are released so the finished session is no longer held.
                                   gameSession         = null;

                                   state++;
                            }

                            if(retVal == 2) // fail
                            {
                                   state = 4;
                            }
                     } // if substate == 2
              } // if state == 3

              // STEP 4: POSTGAME CREDITS                                                                */
              if(state == 4)
              {
                     if(postgameSplash == null)
                     {
                            postgameSplash = new L1_PostgameSplash();
                     }

                     int retVal = postgameSplash.DoFrame();
                     if(retVal > 0)
                     {
                            Application.Quit();
                            // Moving on to state 5 means the credits and Quit are not run again on
                            // later frames.
                            state++;
                     }
              } // if state ==4

              // The debug manager ticks last, after all state work.
              if(LM_Global.debugBuild)
              {
                     LM_DebugManager.DoFrame();
              }

       } // _DoFrame()

       // protected methods                                                                                    */
       protected void _DoUpdateFrame()
       {
              // Input is updated only here, not in DoFrame.
              LM_InputManager.DoUpdateFrame();
       }
}
