using UnityEngine;

/// <summary>
/// The key of a dungeon level: the object in the scene that carries this script and the trigger
/// KeyCollision_Dungeon_script. Touching it unlocks the battle room battleLocationIdx (the room's
/// trigger then starts its battle) and marks the key to be taken away (deactivateKey is -1 while the
/// key is out); the key is then hidden until it is put out again for the next room.
/// </summary>
public class Key_Dungeon_script : MonoBehaviour
{
	public static int battleLocationIdx;
	public static int deactivateKey;

	protected static GameObject key;

	public static void SynchronousAwake()
	{
		key = ((Key_Dungeon_script)FindObjectOfType(typeof(Key_Dungeon_script))).gameObject;
		deactivateKey = -1;
	}

	/// <summary>
	/// Puts the key out for battle room battleIdx. keyIdx names the key that a touch takes away;
	/// every caller passes the room itself, and the level holds one key object.
	/// </summary>
	public static void ActivateKey(int battleIdx, int keyIdx)
	{
		battleLocationIdx = battleIdx;
		deactivateKey = -1;
		key.active = true;
	}

	public void Update()
	{
		if (deactivateKey != -1)
			key.active = false;
	}
}
