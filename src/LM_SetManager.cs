/*
 * Static Restart and DoFrame hooks have empty bodies, and WhenIsItReady always returns 0; the
 * class holds no state.
 */
using UnityEngine;

internal class LM_SetManager {

    public LM_SetManager() {
    }
    
    public static void Restart()
    {
        _Restart();
    }

    public static void DoFrame()
    {
        _DoFrame();
    }

    public static int WhenIsItReady()
    {
        return( _WhenIsItReady() );
    }

    protected static void _Restart()
    {
    }

    protected static void _DoFrame()
    {
    }

    protected static int _WhenIsItReady()
    {
        return( 0 );
    }
}
