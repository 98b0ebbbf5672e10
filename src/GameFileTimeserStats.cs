using UnityEngine;
using System;

//*******************************************************************
// The statistics of one timeser (practice station) of a saved game.
// The fixed-width form is 10 characters: minutes 4, attempts 2,
// challenges 2, finished 1, skip 1 (as L1_GameSession_Codec reads it back).
//*******************************************************************
public class GameFileTimeserStats {
	public int numMinutesOnTimeser;
	public int attempts;
	public int challenges;
	public int finished;
	public int skip;

	public string EncodeToString() {
		return numMinutesOnTimeser.ToString("0000") + attempts.ToString("00") +
			challenges.ToString("00") + finished.ToString("0") + skip.ToString("0");
	}

	public void DecodeFromString(string s) {
		numMinutesOnTimeser = Convert.ToInt32(s.Substring(0, 4));
		attempts = Convert.ToInt32(s.Substring(4, 2));
		challenges = Convert.ToInt32(s.Substring(6, 2));
		finished = Convert.ToInt32(s.Substring(8, 1));
		skip = Convert.ToInt32(s.Substring(9, 1));
	}
}
