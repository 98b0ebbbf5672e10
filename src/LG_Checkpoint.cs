/*
 * Plays a timed "CHECKPOINT REACHED" overlay as a five-mode sequence driven by Time.time. Each
 * DoFrame computes how far the current mode has progressed and draws the text with alpha from that
 * progress. When a mode's time is up it moves to the next mode and restarts the clock. DoFrame
 * returns 1 once all modes are done and 0 before that.
 */
using UnityEngine;

public class LG_Checkpoint {
	protected int mode;
	protected float startTime;
	protected float duration;
	protected bool doBlackBackground;

	/// <summary>
	/// Pixels above and below screen centre for the two text lines.
	/// </summary>
	protected int heightOffset = 50;

	// Constructors

	public LG_Checkpoint() {
		_LG_Checkpoint();
	}

	// Member Functions

	public int DoFrame() {
		return _DoFrame();
	}

	// Protected Member Functions (For tempate classes and inheritance only)

	protected void _LG_Checkpoint() {
		mode = 0;
		startTime = Time.time;
		duration = 0.25f;
		doBlackBackground = false;
	}

	protected int _DoFrame() {
		// This is the fraction of the current mode's duration that has passed, clamped to 0..1.
		// For example, 0.125 s into mode 0 (0.25 s) gives 0.5.
		float timePercent = (Time.time - (float)startTime) / duration;
		if (timePercent < 0) {
			timePercent = 0.0f;
		}
		if (timePercent > 1) {
			timePercent = 1.0f;
		}

		if (mode == 0) {
			// doBlackBackground starts false; when it is set, a black screen fades in behind the
			// text.
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, timePercent);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("CHECKPOINT REACHED", (int)Screen.width / 2, (int)Screen.height / 2 - heightOffset, 0, (int)0, Color.white, timePercent);

			if (timePercent >= 1.0f) {
				// Each mode change resets startTime and sets the next duration. The modes last
				// 0.25, 1, 0.1, 2 and 0.5 seconds, about 3.85 s in all, plus up to a frame per
				// step.
				++mode;
				startTime = Time.time;
				duration = 1f;
			}
		}
		else if (mode == 1) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("CHECKPOINT REACHED", (int)Screen.width / 2, (int)Screen.height / 2 - heightOffset, 0, (int)0, Color.white, 1f);

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 0.1f;
			}
		}
		else if (mode == 2) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("CHECKPOINT REACHED", (int)Screen.width / 2, (int)Screen.height / 2 - heightOffset, 0, (int)0, Color.white, 1f);
			// The second line fades in below centre while the first stays fully opaque.
			LM_FontManager.DrawText("Congratulations!", (int)Screen.width / 2, (int)Screen.height / 2 + heightOffset, 0, (int)0, Color.white, timePercent);

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 2f;
			}
		}
		else if (mode == 3) {
			if (doBlackBackground) {
				Color color = new Color(0, 0, 0, 1);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("CHECKPOINT REACHED", (int)Screen.width / 2, (int)Screen.height / 2 - heightOffset, 0, (int)0, Color.white, 1f);
			LM_FontManager.DrawText("Congratulations!", (int)Screen.width / 2, (int)Screen.height / 2 + heightOffset, 0, (int)0, Color.white, 1f);

			if (timePercent >= 1.0f) {
				++mode;
				startTime = Time.time;
				duration = 0.5f;
			}
		}
		else if (mode == 4) {
			if (doBlackBackground) {
				// Alpha runs from 1 down to 0, so the overlay and both lines fade out together.
				Color color = new Color(0, 0, 0, 1-timePercent);
				LM_HUDManager.DoSolidScreen(color);
			}
			LM_FontManager.DrawText("CHECKPOINT REACHED", (int)Screen.width / 2, (int)Screen.height / 2 - heightOffset, 0, (int)0, Color.white, 1f - timePercent);
			LM_FontManager.DrawText("Congratulations!", (int)Screen.width / 2, (int)Screen.height / 2 + heightOffset, 0, (int)0, Color.white, 1f - timePercent);
			if (timePercent >= 1.0f) {
				++mode;
			}
		}


		// Mode 5 has no drawing branch, so later calls draw nothing and return 1.
		if (mode == 5) {
			return 1;
		}
		return 0; 
	}
}
