using UnityEngine;

/******************************************************/
/// <summary>
/// Session statistics for each timeser accumulated during the session 
/// </summary>
/******************************************************/
internal struct L1_TimeserStatsType {
	
	public int numMinutesOnTimeser; // total time in this timeser in seconds.
	public int attempts; // total number of trials
	public int challenges; // total times the timeser was challenged 
	public bool finished; // = true if all fact pairs in the timeser were completed  
	/// <summary>
	/// skip and finished are separate flags, so a skipped timeser need not have finished set.
	/// </summary>
	public bool skip; // = true the timeser will be skipped in the game play 
	                  // the timeser was skip due to a low score in the pre-test.
}
