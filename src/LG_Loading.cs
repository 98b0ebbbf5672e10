/*
 * Shows a "Loading" screen with animated dots until the caller calls Stop. Modes 0 to 3 are a
 * black fade-in, a text fade-in, a looping dot animation and a fade-out. Each mode times itself
 * from startTime and duration. DoFrame returns 1 once the fade-out ends, and Stop only takes
 * effect at the end of a dot cycle at least 2 s after construction.
 */
using UnityEngine;

public class LG_Loading {
	protected int mode;
	protected float startTime;
	protected float startTimeForScreen;
	protected float duration;
	protected bool stopping;
	protected bool doBlackBackground;

	// Constructors

	public LG_Loading() {
		_LG_Loading();
	}

	// Member Functions

	public void Stop() {
		stopping = true;
	}

	public int DoFrame() {
		return _DoFrame();
	}

	// Protected Member Functions (For tempate classes and inheritance only)

	protected void _LG_Loading() {
		mode = 0;
		startTime = Time.time;
		// startTimeForScreen is never reset, so the 2 s minimum is counted from construction.
		startTimeForScreen = Time.time;
		duration = 0.5f;
		stopping = false;
		doBlackBackground = false;
	}

	protected int _DoFrame() {
		float timePercent = (Time.time - (float)startTime) / duration;
		if (timePercent < 0) {
			timePercent = 0.0f;
		}
		if (timePercent > 1) {
			timePercent = 1.0f;
		}

		if (mode == 0) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, timePercent);
				LM_HUDManager.DoSolidScreen(color);
			}
			else {
				// Without the black background the fade-in is skipped: timePercent is forced to 1
				// and mode 1 starts on the first frame.
				timePercent = 1.0f;
			}

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 0.25f;
			}
		}
		else if (mode == 1) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("Loading", (int)Screen.width / 2 - 90, (int)Screen.height / 2, 0, (int)1, Color.white, timePercent);

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 1f;
			}
		}
		else if (mode == 2) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1);
				LM_HUDManager.DoSolidScreen(color);
			}
			string loadingText = "Loading";

			// One more dot appears every 0.1 s since the cycle started, from one dot up to six.
			if ((Time.time - startTime) >= 0.0f) {
				loadingText = "Loading .";
			}
			if ((Time.time - startTime) > 0.1f) {
				loadingText = "Loading . .";
			}
			if ((Time.time - startTime) > 0.2f) {
				loadingText = "Loading . . .";
			}
			if ((Time.time - startTime) > 0.3f) {
				loadingText = "Loading . . . .";
			}
			if ((Time.time - startTime) > 0.4f) {
				loadingText = "Loading . . . . .";
			}
			if ((Time.time - startTime) > 0.5f) {
				loadingText = "Loading . . . . . .";
			}
			if ((Time.time - startTime) > 0.6f) {
				// Every 0.6 s the cycle restarts. The mode ends only at such a restart after Stop
				// has been called and more than 2 s have passed since construction; Stop at 0.5 s
				// still keeps the screen until the first restart after 2 s.
				startTime = Time.time;

				if (stopping && ((Time.time - startTimeForScreen) > 2.0f)) {
					++mode;
					// startTime was just reset, so the 0.25 s fade-out in mode 3 is timed from
					// this restart.
					duration = 0.25f;
				}
			}
			LM_FontManager.DrawText(loadingText, (int)Screen.width / 2 - 90, (int)Screen.height / 2, 0, (int)1, Color.white, 1f);
		}
		else if (mode == 3) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1-timePercent);
				LM_HUDManager.DoSolidScreen(color);
			}
			// The text shows all six dots as it fades out, matching the last frame of the cycle.
			LM_FontManager.DrawText("Loading . . . . . .", (int)Screen.width / 2 - 90, (int)Screen.height / 2, 0, (int)1, Color.white, 1f - timePercent);

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 1f;
			}
		}


		// Mode 4 has no drawing branch, so later calls draw nothing and return 1.
		if (mode == 4) {
			return 1;
		}
		return 0; 
	}
}
