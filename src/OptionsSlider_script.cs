using UnityEngine;

/// <summary>
/// Display options. The resolutions listed are GameResolutions_script's table (0..5) for the
/// aspect of the current options; window is 0 for full screen and 1 for windowed.
/// </summary>
public class OptionsSlider_script : MonoBehaviour
{
	protected const int numListedResolutions = 6;

	// The listed resolution nearest to the screen's current size.
	public static void GetListedResolutionClosestToActual(out int resX, out int resY)
	{
		resX = 0;
		resY = 0;
		int bestDistance = int.MaxValue;
		for (int i = 0; i < numListedResolutions; i++)
		{
			Resolution res = GameResolutions_script.GetResolution(i, FileIO_script.IsWidescreen());
			int distance = System.Math.Abs(res.width - Screen.width) + System.Math.Abs(res.height - Screen.height);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				resX = res.width;
				resY = res.height;
			}
		}
	}

	// Sets the screen and the options to the first listed resolution.
	public static void ForceLowestResolution()
	{
		GameOptions options = FileIO_script.GetCurrentOptions();
		Resolution res = GameResolutions_script.GetResolution(0, FileIO_script.IsWidescreen());
		Screen.SetResolution(res.width, res.height, options.window == 0);
		options.resX = res.width;
		options.resY = res.height;
		ShellControl_script.ResetShellTransform();
	}

	// Applies the options' window mode; from the key (fromOptions false) it first toggles it.
	public static void ForceWindowMode(bool fromOptions)
	{
		GameOptions options = FileIO_script.GetCurrentOptions();
		if (!fromOptions) options.window = (options.window == 0) ? 1 : 0;
		Screen.fullScreen = (options.window == 0);
	}
}
