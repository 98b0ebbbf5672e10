using UnityEngine;

/// <summary>
/// Drives a play session: the DUNGEON_COMMON and CELL bundles are fetched in that order behind the
/// loading screen, then the cell is set up, then the math session runs in the cell, then the
/// spaceport. DoFrame returns 1 when the spaceport is left.
/// </summary>
class L1_RunGameSession
{
    // constructor creates an instance of this class   */

    protected int		state;
    protected int		downloadState;
    protected L1_GameSession	gameSession;
    protected LS_Cell		cell;
    protected L2_Math		math;
    protected L2_Spaceport	spaceport;
    protected DropBox2_Cell	dropBox_Cell;
    protected DropBox2_Dungeon_Common dropBox_Common;


    public L1_RunGameSession(ref L1_GameSession _gameSession)
    {
        _L1_RunGameSession(ref _gameSession);
    } // end L1_RunGameSession()

    public int DoFrame()
    {
        return _DoFrame();
    } // end DoFrame()

    protected void _L1_RunGameSession(ref L1_GameSession _gameSession)
    {
        state       = 0;
        downloadState = 0;
        cell        = null;
        math        = null;
        spaceport   = null;
        gameSession = _gameSession;
        dropBox_Cell = null;
        dropBox_Common = null;
        LM_InGameGUIManager.Restart();
        LM_InGameGUIManager.StartLoadingScreen();
    } // end _L1_RunGameSession()

    protected int _DoFrame()
    {
        // The character is activated once its object exists. Because activation is checked every
        // frame, this also re-activates it if something else deactivates it.
        if(LM_Global.scratch.IsReadyForActivation())
        {
            if(LM_Global.scratch.IsActive() == false)
            {
                LM_Global.scratch.Activate();
            } // end if (LM_Global.scratch.IsActive() == false)
        } // if(LM_Global.scratch.IsReadyForActivation())

        // STEP 1: KEEP ASSET BUNDLES DOWNLOADING */
        if(downloadState == 0)
        {
            if(dropBox_Common == null)
            {
                // Status 0 means no request is active and 2 means finished. Any other value just
                // waits. Only one bundle request is made at a time, which is why CELL waits for
                // DUNGEON_COMMON.
                int d = LM_DownloadManager.GetRequestStatus();
                if(d == 0) // inactive
                {
                    LM_DownloadManager.RequestAssetBundle(LM_AssetBundleList.AssetBundleEnum.DUNGEON_COMMON);
                }
                else if(d == 2) // finished
                {
                    dropBox_Common = (DropBox2_Dungeon_Common)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.DUNGEON_COMMON);

                    // If the finished bundle is not registered yet, the status stays 2 and the
                    // lookup is retried on the next frame, with no new request.
                    if(dropBox_Common != null)
                    {
                        downloadState++;
                    }
                }
            }
            else
            {
                downloadState++;
            }
        }

        if(downloadState == 1)
        {
            if(dropBox_Cell == null)
            {
                int d = LM_DownloadManager.GetRequestStatus();
                LM_DebugManager.Log("CELL status: "+d);

                if(d == 0) // inactive
                {
                    LM_DownloadManager.RequestAssetBundle(LM_AssetBundleList.AssetBundleEnum.CELL);
                }
                else if(d == 2) // finished
                {
                    dropBox_Cell = (DropBox2_Cell)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.CELL);

                    if(dropBox_Cell != null)
                    {
                        downloadState++;
                    }
                }
            }
            else
            {
                downloadState++;
            }
        }

        // STEP 2: LOADING THE LOCATIONS */
        if(state == 0 && downloadState >= 2)
        {
            if(cell == null)
            {
                cell = new LS_Cell(dropBox_Cell, dropBox_Common);
            }

            bool finished = cell.DoFrame_Setup();
            if(finished)
            {
                state++;
                LM_InGameGUIManager.StopLoadingScreen();
            } // end if(finished)
        } // end if(state == 0)

        // STEP 3: PLAYING SESSION */
        if(state == 1)
        {
            cell.DoFrame();
            if(math == null) math = new L2_Math(ref gameSession);
            if(math.DoFrame() == 1) state++;
        } // end if(state == 1)

        // STEP 4: THE SPACEPORT, ONCE NO TIMESER IS LEFT */
        if(state == 2)
        {
            if(spaceport == null) spaceport = new L2_Spaceport();
            if(spaceport.DoFrame() == 1) state++;
        } // end if(state == 2)

        // The character and camera update every frame, including while downloads are in progress.
        LM_Global.scratch.DoFrame();
        LM_Global.camera.DoFrame();
        LM_InGameGUIManager.DoFrame();

        return (state == 3) ? 1 : 0;
    } // end _DoFrame()

} // end class L1_RunGameSession
