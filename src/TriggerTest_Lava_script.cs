using UnityEngine;

/// <summary>
/// The trigger volumes of the final lava level, as TriggerTest_Dungeon_script does for the dungeon:
/// each trigger object carrying this script sets the static flag that matches its name while
/// something is inside it. The level's set-up clears them all.
/// </summary>
public class TriggerTest_Lava_script : MonoBehaviour
{
	public static bool inTrigger_Pit;
	public static bool inTrigger_ShortcutToTop;
	public static bool inTrigger_DoorBoss;
	public static bool inTrigger_Jen;

	public static void SynchronousAwake()
	{
		inTrigger_Pit = false;
		inTrigger_ShortcutToTop = false;
		inTrigger_DoorBoss = false;
		inTrigger_Jen = false;
	}

	public void OnTriggerEnter()
	{
		Set(true);
	}

	public void OnTriggerExit()
	{
		Set(false);
	}

	protected void Set(bool inside)
	{
		if (gameObject.name == "Trigger_Pit")
			inTrigger_Pit = inside;
		else if (gameObject.name == "Trigger_ShortcutToTop")
			inTrigger_ShortcutToTop = inside;
		else if (gameObject.name == "Trigger_DoorBoss")
			inTrigger_DoorBoss = inside;
		else if (gameObject.name == "Trigger_Jen")
			inTrigger_Jen = inside;
	}
}
