/*
 * Lists three gate states; open is fixed at 0, so closed is 1 and ready is 2.
 */
using UnityEngine;

[System.Serializable]
public enum GateStates { 

	open = 0,
	closed,
	ready

}
