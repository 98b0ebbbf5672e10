using UnityEngine;

/******************************************************/
// Session statistics for each fact pair
/******************************************************/
internal struct L1_FactPairStatsType {
 
	public int attempts; // total number of trials

	/// <summary>
	/// successes counts a subset of attempts, e.g. 3 of 4 gives 0.75; attempts of 0 gives no rate.
	/// </summary>
	public int successes; // total number of trials with correct answers

	public bool completed; // true if the trial has been completed ; false otherwise

	public bool passedPretest; // true if the fact pair was passed in pretests.

}
