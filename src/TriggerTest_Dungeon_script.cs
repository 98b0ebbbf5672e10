/*
 * Static flags record whether something is inside each named dungeon trigger. Each trigger object
 * carries this script, and OnTriggerEnter and OnTriggerExit pick the flag by the object's own
 * name. An object whose name matches none of the listed names changes nothing. Because the flags
 * are static, all instances share them, and any code can read them without a reference.
 */
using UnityEngine;

public class TriggerTest_Dungeon_script : MonoBehaviour
{
	/// <summary>
	/// Each flag is set on any entry and cleared on any exit, with no count kept, so the first
	/// collider to leave clears it even if another is still inside.
	/// </summary>
	public	static bool		inTrigger_RoomA;
	public	static bool		inTrigger_RoomB;
	public	static bool		inTrigger_RoomC;
	public	static bool		inTrigger_RoomD;
	public	static bool		inTrigger_Checkpoint;
	public	static bool		inTrigger_Growl;
	public	static bool		inTrigger_Elevator;
	public	static bool		inTrigger_Pit;
	public	static bool		inTrigger_FirstFall;
	public	static bool		inTrigger_ShortcutToTop;
	public	static bool		inTrigger_LastDoor;
	
//==============================================================//
	
	public void Awake()
	{
		// Every trigger instance runs this reset at load, so an Awake that runs after an entry
		// would clear that entry.
		inTrigger_RoomA = false;
		inTrigger_RoomB = false;
		inTrigger_RoomC = false;
		inTrigger_RoomD = false;
		inTrigger_Checkpoint = false;
		inTrigger_Growl = false;
		inTrigger_Elevator = false;
		inTrigger_Pit = false;
		inTrigger_FirstFall = false;
		inTrigger_LastDoor = false;
	}
	
	/// <summary>
	/// The parameterless form ignores which collider entered, so any collider raises the flag.
	/// </summary>
	public void OnTriggerEnter()
	{
		if (gameObject.name == "Trigger_Checkpoint")
		{
			inTrigger_Checkpoint = true;
		}
		else if (gameObject.name == "Trigger_Growl")
		{
			inTrigger_Growl = true;
		}
		else if (gameObject.name == "Trigger_RoomA")
		{
			inTrigger_RoomA = true;
		}
		else if (gameObject.name == "Trigger_RoomB")
		{
			inTrigger_RoomB = true;
		}
		else if (gameObject.name == "Trigger_RoomC")
		{
			inTrigger_RoomC = true;
		}
		else if (gameObject.name == "Trigger_RoomD")
		{
			inTrigger_RoomD = true;
		}
		else if (gameObject.name == "Trigger_Elevator")
		{
			inTrigger_Elevator = true;
		}
		else if (gameObject.name == "Trigger_Pit")
		{
			inTrigger_Pit = true;
		}
		else if (gameObject.name == "Trigger_FirstFall")
		{
			inTrigger_FirstFall = true;
		}
		else if (gameObject.name == "Trigger_ShortcutToTop")
		{
			inTrigger_ShortcutToTop = true;
		}
		else if (gameObject.name == "Trigger_LastDoor")
		{
			inTrigger_LastDoor = true;
		}
	}
	
	public void OnTriggerExit()
	{
		if (gameObject.name == "Trigger_Checkpoint")
		{
			inTrigger_Checkpoint = false;
		}
		else if (gameObject.name == "Trigger_Growl")
		{
			inTrigger_Growl = false;
		}
		else if (gameObject.name == "Trigger_RoomA")
		{
			inTrigger_RoomA = false;
		}
		else if (gameObject.name == "Trigger_RoomB")
		{
			inTrigger_RoomB = false;
		}
		else if (gameObject.name == "Trigger_RoomC")
		{
			inTrigger_RoomC = false;
		}
		else if (gameObject.name == "Trigger_RoomD")
		{
			inTrigger_RoomD = false;
		}
		else if (gameObject.name == "Trigger_Elevator")
		{
			inTrigger_Elevator = false;
		}
		else if (gameObject.name == "Trigger_Pit")
		{
			inTrigger_Pit = false;
		}
		else if (gameObject.name == "Trigger_FirstFall")
		{
			inTrigger_FirstFall = false;
		}
		else if (gameObject.name == "Trigger_ShortcutToTop")
		{
			inTrigger_ShortcutToTop = false;
		}
		else if (gameObject.name == "Trigger_LastDoor")
		{
			inTrigger_LastDoor = false;
		}
	}
}
