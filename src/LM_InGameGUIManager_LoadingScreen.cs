/*
 * Runs a "Loading" indicator: a short delay, the word fading in, then a repeating row of dots that
 * continues until Stop has been called and at least 2 seconds have passed, followed by a fade-out.
 * DoFrame draws the current phase and returns 1 once the fade-out ends, and 0 before that.
 */
using UnityEngine;

public class LM_InGameGUIManager_LoadingScreen {

    protected int mode;
    protected float startTime;
    /// <summary>
    /// Set once at construction; the 2-second minimum is measured from here, not from the start of
    /// the dots phase.
    /// </summary>
    protected float startTimeForScreen;
    protected float duration;
    /// <summary>
    /// Set by Stop; it only allows the dots phase to end at its next cycle boundary.
    /// </summary>
    protected bool stopping;
    protected bool doBlackBackground;
    
    //////////////
	// CONTRUCTOR
    //////////////
    
    public LM_InGameGUIManager_LoadingScreen() 
    {
        _LM_InGameGUIManager_LoadingScreen();
    }
    
    ///////////////////
	// PUBLIC METHODS
    ///////////////////

    public void Stop()
    {
        stopping = true;
    }

    public int DoFrame()
    {
        return _DoFrame();
    }

    ////////////////////////
	// PROTECTED METHODS
    ////////////////////////

    // Call this from the constructor.

    protected void _LM_InGameGUIManager_LoadingScreen() 
    {
        mode = 0;
        startTime = Time.time;
        startTimeForScreen = Time.time;
        duration = 0.5f;
        stopping = false;
        doBlackBackground = false;
    }

    protected int _DoFrame()
    {
        var alpha = ( ( Time.time - startTime ) / duration );
        if ( alpha < 0.0f )
        {
            alpha = 0.0f;
        }
        if ( alpha > 1.0f )
        {
            alpha = 1.0f;
        }

        // Mode 0 waits 0.5 s and draws no text; only the optional black overlay fades in.
        if ( mode == 0 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, alpha );
                LM_HUDManager.DoSolidScreen( solidColor );
            }

            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 0.25f;
            }
        }
        else if ( mode == 1 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            // The word fades in over 0.25 s.
            LM_FontManager.DrawText( "Loading", Screen.width / 2 - 90, Screen.height / 2, 0, 1, Color.white, alpha );

            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 1.0f;
            }
        }
        else if ( mode == 2 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            var str = "Loading";
            // Time within a 0.6 s cycle sets the number of dots: 1 dot from the start, then one
            // more after each further 0.1 s, up to 6.
            if ( ( Time.time - startTime ) >= 0.0f )
            {
                str = "Loading .";
            }
            if ( ( Time.time - startTime ) > 0.1f )
            {
                str = "Loading . .";
            }
            if ( ( Time.time - startTime ) > 0.2f )
            {
                str = "Loading . . .";
            }
            if ( ( Time.time - startTime ) > 0.3f )
            {
                str = "Loading . . . .";
            }
            if ( ( Time.time - startTime ) > 0.4f )
            {
                str = "Loading . . . . .";
            }
            if ( ( Time.time - startTime ) > 0.5f )
            {
                str = "Loading . . . . . .";
            }
            // The clock restarts at the end of each cycle. If mode 2 starts about 0.75 s after
            // creation, cycles end near 1.35, 1.95 and 2.55 s, so a screen that has been stopped
            // leaves at about 2.55 s.
            if ( ( Time.time - startTime ) > 0.6f )
            {
                startTime = Time.time;

                if ( stopping && ( Time.time - startTimeForScreen > 2.0f ) )
                {
                    mode++;
                    // startTime was just reset above, so the 0.25 s fade-out starts from this
                    // point.
                    duration = 0.25f;
                }
            }
            LM_FontManager.DrawText( str, Screen.width / 2 - 90, Screen.height / 2, 0, 1, Color.white, 1.0f );
        }
        else if ( mode == 3 )
        {
            if ( doBlackBackground )
            {
                var solidColor = new Color( 0.0f, 0.0f, 0.0f, 1.0f - alpha );
                LM_HUDManager.DoSolidScreen( solidColor );
            }
            // Fades out the full six-dot text, which is how the last cycle ended.
            LM_FontManager.DrawText( "Loading . . . . . .", Screen.width / 2 - 90, Screen.height / 2, 0, 1, Color.white, 1.0f - alpha );

            if ( alpha >= 1.0f )
            {
                mode++;
                startTime = Time.time;
                duration = 1.0f;
            }
        }

        // Final mode; the manager drops the screen when it sees 1.
        if ( mode == 4 )
        {
            return( 1 );
        }

        return( 0 );
    }    
}
