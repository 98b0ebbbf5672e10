/*
 * Holds a door's geometry, its start and stop marker objects, timing values and two progress
 * flags.
 */
using UnityEngine;

public struct DoorData {
	public GameObject doorGeometry;
	public GameObject doorStartLoc;
	public GameObject doorStopLoc;
	public float startTime;
	public float timeToSpendOpening;
	public bool activated;
	public bool finished;
}
