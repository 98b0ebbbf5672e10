using UnityEngine;

/// <summary>
/// The locked doors of the dungeon's battle rooms, which the level puts on layer 11 and which the
/// player hears locked: two leaves to a room, Mdoor0_c_ to Mdoor5_c_ for rooms 0 to 2 and
/// BDoor0_c_, BDoor1_c_ for the ogre's room 3.
/// </summary>
public class Door_Dungeon_script : MonoBehaviour
{
	/// <summary>
	/// Opens a room: its two leaves go, with the metal door sound.
	/// </summary>
	public static void Open(int room)
	{
		string leaf = (room == 3) ? "BDoor" : "Mdoor";
		int first = (room == 3) ? 0 : room * 2;
		for (int i = first; i < first + 2; i++)
		{
			GameObject door = GameObject.Find(leaf + i + "_c_");
			AudioSource.PlayClipAtPoint(SndD.D.doorMetal2, door.transform.position);
			door.active = false;
		}
	}
}
