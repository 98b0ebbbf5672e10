/*
 * Captures the desktop resolution and refresh rate once in Init and exposes them through static
 * getters, along with a widescreen flag derived from the captured aspect ratio. Init must run
 * before the getters or IsWidescreen, which otherwise return zero or false.
 */
using UnityEngine;
using System.Xml.Serialization;


internal class LM_ScreenManager
{
	// context independent variables
	protected static int initialScreenWid = 0;
	protected static int initialScreenHgt = 0;
	protected static int initialRefresh = 0;
	
	// true = screen is probably wider than a normal 4:3 (or less) monitor
	protected static bool widescreen = false;


	
	public static void Init()
	{
		_Init();
	}
	
	public static int GetInitialScreenWid()
	{
		return initialScreenWid;
	}
	
	public static int GetInitialScreenHgt()
	{
		return initialScreenHgt;
	}
	
	public static int GetInitialRefreshRate()
	{
		return initialRefresh;
	}
	
	public static bool IsWidescreen()
	{
		return widescreen;
	}
	
	
	protected static void _Init()
	{
		initialScreenWid = Screen.currentResolution.width;
		initialScreenHgt = Screen.currentResolution.height;
		initialRefresh = Screen.currentResolution.refreshRate;
		
		widescreen = IsMonitorWidescreen();

		return;
	}
	
	protected static bool IsMonitorWidescreen()
	{
		// http://en.wikipedia.org/wiki/List_of_common_resolutions
		
		// 4:3 = 1.3333...
		// 16:9 = 1.7777...
		// 16:10 = 1.6
		// (4:3 + 16:9)/2 = 1.5555...
		// (4:3 + 16:10)/2 = 1.4666...

		
		float asrat = (float)initialScreenWid / (float)initialScreenHgt;
		
		// The threshold is about 1.467, so 1024x768 (1.333) and 1280x1024 (1.25) are not
		// widescreen while 1440x900 (1.6) is.
		if (asrat > ((4.0f/3.0f + 16.0f/10.0f)/2.0f))
		{
			// wider than average between normal and 16:10
			return true;
		}
		
		return false;
	}
}
