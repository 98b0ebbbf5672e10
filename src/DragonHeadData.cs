/*
 * Groups marker objects, timing and progress flags for a dragon head, a card and two barrier
 * objects.
 */
using UnityEngine;

public struct DragonHeadData {
	public GameObject dragonHeadGeometry;
	public GameObject dragonHeadStartLoc;
	public GameObject dragonHeadStopLoc;
	public GameObject cardGeometry;
	public GameObject cardStartLoc;
	public GameObject cardStopLoc;
	public GameObject barrierGeometry;
	public GameObject dragonBarrierGeometry;
	public float startTime;
	public float timeToSpendOpening;
	public bool activated;
	public bool finished;
	/// <summary>
	/// The drop flags keep a second stage's progress apart from the activated and finished flags
	/// above.
	/// </summary>
	public bool dropActivated;
	public bool dropFinished;
}
