/*
 * Sits on trigger colliders and sets shared static flags, chosen by this object's name, when
 * something enters and clears them when something leaves. Each flag matches one trigger name, and
 * an object whose name matches none of them changes nothing.
 */
using UnityEngine;

public class TriggerTest_Cell_script : MonoBehaviour {
	public static bool inTrigger_SecretDoor;
	public static bool inTrigger_Checkpoint;
	public static bool inTrigger_Growl;

	public static bool inTrigger_UpperFloor;
	public static bool inTrigger_StairBlocks;
	
	public void Awake() {
		// The flags are static, so every instance's Awake resets all of them, not only its own.
		inTrigger_SecretDoor 	= false;
		inTrigger_Checkpoint 	= false;
		inTrigger_Growl 		= false;
		inTrigger_UpperFloor 	= false;
		inTrigger_StairBlocks 	= false;
	}
	
	public void OnTriggerEnter(Collider other) {
		// Only the secret door trigger checks the entering collider and reacts just to
		// "ScratchWrapper"; the other triggers react to any collider.
		if (name == "Trigger_SecretDoor" && other.name == "ScratchWrapper") {
			inTrigger_SecretDoor = true;
		} else if (name == "Trigger_Checkpoint") {
			inTrigger_Checkpoint = true;
		} else if (name == "Trigger_Growl") {
			inTrigger_Growl = true;
		} else if (name == "Trigger_UpperFloor") {
			inTrigger_UpperFloor = true;
		} else if (name == "Trigger_StairBlocks") {
			inTrigger_StairBlocks = true;
		}
	}

	/// <summary>
	/// Exit does not look at which collider left, so the flag clears on the first exit even if
	/// another collider is still inside.
	/// </summary>
	public void OnTriggerExit() {
		if (name == "Trigger_SecretDoor") {
			inTrigger_SecretDoor = false;
		} else if (name == "Trigger_Checkpoint") {
			inTrigger_Checkpoint = false;
		} else if (name == "Trigger_Growl") {
			inTrigger_Growl = false;
		} else if (name == "Trigger_UpperFloor") {
			inTrigger_UpperFloor = false;
		} else if (name == "Trigger_StairBlocks") {
			inTrigger_StairBlocks = false;
		}
	}
}
