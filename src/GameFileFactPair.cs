using UnityEngine;
using System;

/// <summary>
/// Answers given to one fact pair in a saved game. In the fixed-width game string it takes 3
/// characters: attempts, successes and completed, one digit each.
/// </summary>
public class GameFileFactPair
{
	public int attempts;
	public int successes;
	public int completed;

	public string EncodeToString()
	{
		return Math.Min(attempts, 9).ToString("0") + Math.Min(successes, 9).ToString("0") + Math.Min(completed, 9).ToString("0");
	}

	public void DecodeFromString(string s)
	{
		attempts = Convert.ToInt32(s.Substring(0, 1));
		successes = Convert.ToInt32(s.Substring(1, 1));
		completed = Convert.ToInt32(s.Substring(2, 1));
	}
}
