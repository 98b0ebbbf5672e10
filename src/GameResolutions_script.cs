/*
 * Maps a resolution-menu index and a widescreen flag to a width and height, and classifies the
 * monitor as wide. Both methods read initialDesktopResolution, which must be set before either is
 * called.
 */
using UnityEngine;

public class GameResolutions_script: MonoBehaviour
{
	public static Resolution initialDesktopResolution;
	
	public static Resolution GetResolution(int idx, bool wide)
	{
		Resolution res = new Resolution();
		// res.width and res.height are set below
		
		// These must match ResolutionPopup data
		switch(idx){
		case 0:
			res.width = wide ? 800 : 640;
			res.height = wide ? 500 : 480;
			break;
		case 1:
			res.width = wide ? 1024 : 800;
			res.height = wide ? 640 : 600;
			break;
		case 2:
			res.width = wide ? 1280 : 1024;
			res.height = wide ? 800 : 768;
			break;
		case 3:
			res.width = wide ? 1600 : 1280;
			res.height = wide ? 1000 : 960;
			break;
		// Index 4 returns the stored desktop size as is and ignores the wide flag.
		case 4:
			res.width = GameResolutions_script.initialDesktopResolution.width;
			res.height = GameResolutions_script.initialDesktopResolution.height;
			break;
		case 5:
			res.width = wide ? 1920 : 1600;
			res.height = wide ? 1080 : 1200;
			break;
		default:
			res.width = wide ? 800 : 640;
			res.height = wide ? 500 : 480;
			break;
		}
		return res;
	}
	public static bool IsMonitorWidescreen()
	{
		// Note that this doesn't change when changing resolutions
		Resolution disp = GameResolutions_script.initialDesktopResolution;
		float aspectRatio = (float)disp.width/(float)disp.height;
		// The cutoff is the midpoint of 4:3 and 16:10, about 1.4667. A 1280x1024 desktop (1.25)
		// counts as not wide, and 1440x900 (1.6) counts as wide.
		if(aspectRatio > (4.0f/3.0f+16.0f/10.0f)/2.0f ) return true;
		return false;
	}
	

}
