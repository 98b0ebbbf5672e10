/*
 * On entering the trigger, copies Key_Dungeon_script's room index into GB_Dungeon_script, sets
 * deactivateKey to 0 if it is -1, and plays a pickup sound.
 */
using UnityEngine;

public class KeyCollision_Dungeon_script : MonoBehaviour {



	public void OnTriggerEnter()
	{
		GB_Dungeon_script.scratchCanUnlockIdx = Key_Dungeon_script.battleLocationIdx;
		
		if ( Key_Dungeon_script.deactivateKey == -1 )
		{
			Key_Dungeon_script.deactivateKey = 0;
		}
		
		AudioSource.PlayClipAtPoint ( SndC.C.pickup2, Camera.main.transform.position );
	}
}
