/*
 * Carries a node number together with its distance and branch probability values.
 */
using UnityEngine;

public struct ProjTreePayload {
	public int nodeNum;
	public float distance;
	public float branchProb;
}
