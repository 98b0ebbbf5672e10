/*
 * Static holder that runs at most one checkpoint screen and one loading screen, each a self-timed
 * animation that DoFrame advances once per frame. Starting a screen replaces any screen of the
 * same kind that is already running. Each screen is dropped once its own DoFrame returns 1.
 */
using UnityEngine;

public class LM_InGameGUIManager {
    
    protected static LM_InGameGUIManager_CheckpointScreen checkpoint;
    protected static LM_InGameGUIManager_LoadingScreen loading;
	
    ///////////////////
	// PUBLIC METHODS
    ///////////////////

    public static void StartCheckpointReachedScreen()
    {
        _StartCheckpointReachedScreen();
    }

    public static void StartLoadingScreen()
    {
        _StartLoadingScreen();
    }

    public static void StopLoadingScreen()
    {
        _StopLoadingScreen();
    }
    
    public static void Restart()
    {
        _Restart();
    }
    
    public static void DoFrame()
    {
        _DoFrame();
    }

    ////////////////////////
	// PROTECTED METHODS
    ////////////////////////

    protected static void _Restart()
    {
        checkpoint = null;
        loading = null;
    }

    protected static void _DoFrame()
    {
        if ( checkpoint != null )
        {
            var retVal = checkpoint.DoFrame();
            // 1 means the screen's animation has ended.
            if ( retVal == 1 )
            {
                checkpoint = null;
            }
        }
    
        if ( loading != null )
        {
            var retVal = loading.DoFrame();
            if ( retVal == 1 )
            {
                loading = null;
            }
        }
    }

    protected static void _StartCheckpointReachedScreen()
    {
        checkpoint = new LM_InGameGUIManager_CheckpointScreen();
    }

    protected static void _StartLoadingScreen() 
    {
        loading = new LM_InGameGUIManager_LoadingScreen();
    }

    protected static void _StopLoadingScreen() 
    {
        if ( loading != null )
        {
            // Only asks the loading screen to finish; it keeps running through its minimum time
            // and fade-out until DoFrame drops it.
            loading.Stop();
        }
    }
}
