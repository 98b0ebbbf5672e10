using UnityEngine;

/// <summary>
/// Runs the remaining timesers one at a time, each followed by a retention pass, and returns 1 when
/// none are left.
/// </summary>
class L2_Math
{
       protected int			state;
       protected L1_GameSession	gameSession;
       protected L3_DoTimeser		doTimeser;
       protected L3_DoRetentionPass	doRetentionPass;

       // constructor creates an instance of this class                                                        */

       public L2_Math(ref L1_GameSession _gameSession)
       {
              _L2_Math(ref _gameSession);
       }											// end L2_Math()

       public int DoFrame()
       {
              return _DoFrame();
       }											// end DoFrame()

       // methods                                                                                              */
       protected void _L2_Math(ref L1_GameSession _gameSession)
       {
              gameSession		= _gameSession;
              doTimeser		= null;
              doRetentionPass	= null;
              state			= 0;
       }

       protected int _DoFrame()
       {
              if(state==0)
              {
                     // -1 means no timeser is left. In repeat mode repeatTimeser is used every
                     // time, so the loop only ends if that value is -1.
                     int currentTimeser = -1;
                     // check it out if repeat mode is on
                     if(gameSession.sessionData.repeat == true)
                     {
                            currentTimeser = gameSession.sessionData.repeatTimeser;
                     }
                     // if repeat mode is not on, then see if there are any more timezers
                     // that need to be attacked
                     else
                     {
                            for(int i = 0 ; i < gameSession.sessionData.timeserOrder.Length; i++)
                            {
                                   // The order holds 1-based numbers that index timeserStats at
                                   // number-1; a 0 in the order would throw.
                                   int dboxNumber = gameSession.sessionData.timeserOrder[i];

                                   bool finished = gameSession.sessionData.timeserStats[dboxNumber-1].finished;
                                   bool skip = gameSession.sessionData.timeserStats[dboxNumber-1].skip;

                                   // Finished or skipped timesers are passed over, so the first
                                   // one still pending in the order is chosen.
                                   if(finished == true || skip == true) continue;

                                   currentTimeser = dboxNumber;
                                   break;
                            } // end for (timeser order)
                     } // end if not repeat mode
                     
                     // if no more timezers to attack, then tell this state's instance
                     // that it is finished with it's job                              
                     if(currentTimeser == -1)
                     {
                            return 1;
                     }

                     doTimeser = new L3_DoTimeser(ref gameSession, currentTimeser);
                     state++;
              }

              else if(state == 1)
              {
                     int result = doTimeser.DoFrame();

                     if(result == 1)
                     {
                            LM_InGameGUIManager.StartCheckpointReachedScreen();
                            doTimeser = null;
                            doRetentionPass = new L3_DoRetentionPass(ref gameSession);
                            state++;
                     }
              } // end if(state == 1)

              else if(state == 2)
              {
                     int result = doRetentionPass.DoFrame();
                     if(result == 1)
                     {
                            doRetentionPass = null;
                            // Going back to state 0 re-picks from the order, so the stats must
                            // change for a timeser before it stops being picked again.
                            state = 0;
                     }
              } // end if(state == 2)

              return 0;
       }											// end DoFrame()

}											// end class L2_Math
