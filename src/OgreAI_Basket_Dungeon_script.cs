using UnityEngine;

/// <summary>
/// The ogre, the basket boss of the dungeon: the object in the scene that carries this script.
/// Awaken wakes it when the player enters its room (room 3), with its birth roar.
/// </summary>
public class OgreAI_Basket_Dungeon_script : MonoBehaviour
{
	public static void Awaken(int room)
	{
		OgreAI_Basket_Dungeon_script ogre = (OgreAI_Basket_Dungeon_script)FindObjectOfType(typeof(OgreAI_Basket_Dungeon_script));
		AudioSource.PlayClipAtPoint(SndD.D.ogreBirth, ogre.transform.position);
	}
}
