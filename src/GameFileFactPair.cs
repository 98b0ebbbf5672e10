using UnityEngine;
using System;

//*******************************************************************
// One fact pair (timeser x timesee) of a saved game: how often it was tried,
// how often it was answered right, and whether it is completed (0 or 1).
// The fixed-width form is 3 characters, one per field, each the character
// '0' + value (the way L1_GameSession_Codec reads it back).
//*******************************************************************
public class GameFileFactPair {
	public int attempts;
	public int successes;
	public int completed;

	public string EncodeToString() {
		return "" + (char)('0' + attempts) + (char)('0' + successes) + (char)('0' + completed);
	}

	public void DecodeFromString(string s) {
		attempts = s[0] - '0';
		successes = s[1] - '0';
		completed = s[2] - '0';
	}
}
