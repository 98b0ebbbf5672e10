/*
 * Plays a timed "CHECKPOINT REACHED" banner: the title fades in, a "Congratulations!" line fades
 * in below it, both hold, then both fade out. Each DoFrame call draws the current phase and moves
 * to the next once that phase's duration has passed, returning 1 when finished and 0 before.
 */
using UnityEngine;

public class LM_InGameGUIManager_CheckpointScreen {

    protected int mode;
    protected float startTime;
    protected float duration;
    protected bool doBlackBackground;
    /// <summary>
    /// Pixels the title sits above, and the second line below, the centre of the screen.
    /// </summary>
    protected int heightOffset = 50;
    
    //////////////
	// CONTRUCTOR
    //////////////
    
    public LM_InGameGUIManager_CheckpointScreen() 
    {
        _LM_InGameGUIManager_CheckpointScreen();
    }
    
    ///////////////////
	// PUBLIC METHODS
    ///////////////////

    public int DoFrame()
    {
        return _DoFrame();
    }

    ////////////////////////
	// PROTECTED METHODS
    ////////////////////////

    // Call this from the constructor.

    protected void _LM_InGameGUIManager_CheckpointScreen() 
    {
        mode = 0;
        startTime = Time.time;
        // Length of the current phase in seconds; each phase sets the next phase's length as it
        // ends.
        duration = 0.25f;
        doBlackBackground = false;
    }

    protected int _DoFrame()
    {
        // Fraction of the current phase that has passed, clamped to 0..1; for example, 0.1 s into
        // the 0.25 s first phase gives 0.4.
        var alpha = ( ( Time.time - startTime ) / duration );
        if ( alpha < 0.0f )
        {
            alpha = 0.0f;
        }
        if ( alpha > 1.0f )
        {
            alpha = 1.0f;
        }

        // Phase lengths: title fade-in 0.25 s, hold 1.0 s, second-line fade-in 0.1 s, hold 2.0 s,
        // fade-out 0.5 s, about 3.85 s in all before frame rounding.
        if ( mode == 0 )
        {
            // The black overlay uses the same alpha as the text, but only when doBlackBackground
            // is set, and the constructor sets it false.
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, alpha );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            LM_FontManager.DrawText( "CHECKPOINT REACHED", Screen.width / 2, Screen.height / 2 - heightOffset, 0, 0, Color.white, alpha );
        
            // A phase ends on the first frame where alpha reaches 1, so it can run slightly longer
            // than its duration.
            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 1.0f;
            }
        }
        else if ( mode == 1 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            LM_FontManager.DrawText( "CHECKPOINT REACHED", Screen.width / 2, Screen.height / 2 - heightOffset, 0, 0, Color.white, 1.0f );
        
            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 0.10f;
            }
        }
        else if ( mode == 2 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            LM_FontManager.DrawText( "CHECKPOINT REACHED", Screen.width / 2, Screen.height / 2 - heightOffset, 0, 0, Color.white, 1.0f );
            LM_FontManager.DrawText( "Congratulations!", Screen.width / 2, Screen.height / 2 + heightOffset, 0, 0, Color.white, alpha );
        
            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 2.0f;
            }
        }
        else if ( mode == 3 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            LM_FontManager.DrawText( "CHECKPOINT REACHED", Screen.width / 2, Screen.height / 2 - heightOffset, 0, 0, Color.white, 1.0f );
            LM_FontManager.DrawText( "Congratulations!", Screen.width / 2, Screen.height / 2 + heightOffset, 0, 0, Color.white, 1.0f );
        
            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 0.5f;
            }
        }
        else if ( mode == 4 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f - alpha );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            LM_FontManager.DrawText( "CHECKPOINT REACHED", Screen.width / 2, Screen.height / 2 - heightOffset, 0, 0, Color.white, 1.0f - alpha );
            LM_FontManager.DrawText( "Congratulations!", Screen.width / 2, Screen.height / 2 + heightOffset, 0, 0, Color.white, 1.0f - alpha );
        
            // No new startTime is needed because mode 5 is the last mode.
            if ( alpha >= 1.0f )
            {
                mode++;
            }
        }

        // Checked after the branches so that the call which finishes the fade already returns 1.
        if ( mode == 5 )
        {
            return( 1 );
        }

        return( 0 );
    }    
}
