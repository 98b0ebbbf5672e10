using UnityEngine;
using System;

/// <summary>
/// Statistics of one timeser in a saved game. In the fixed-width game string it takes 10
/// characters: minutes (4), attempts (2), challenges (2), finished (1) and skip (1).
/// </summary>
public class GameFileTimeserStats
{
	public int numMinutesOnTimeser;
	public int attempts;
	public int challenges;
	public int finished;
	public int skip;

	public string EncodeToString()
	{
		return Math.Min(numMinutesOnTimeser, 9999).ToString("0000") + Math.Min(attempts, 99).ToString("00") +
			Math.Min(challenges, 99).ToString("00") + finished.ToString("0") + skip.ToString("0");
	}

	public void DecodeFromString(string s)
	{
		numMinutesOnTimeser = Convert.ToInt32(s.Substring(0, 4));
		attempts = Convert.ToInt32(s.Substring(4, 2));
		challenges = Convert.ToInt32(s.Substring(6, 2));
		finished = Convert.ToInt32(s.Substring(8, 1));
		skip = Convert.ToInt32(s.Substring(9, 1));
	}
}
