using UnityEngine;

/// <summary>
/// The dragon of the final lava level, which rides the boss elevator pad up with the player. It is
/// the object in the scene that carries this script and a CharacterController. Awaken finds it when
/// the boss fight starts; the level then moves it with the pad and sets it idle at the top.
/// </summary>
public class DragonAI_Final_Lava_script : MonoBehaviour
{
	public enum DragonModeEnum { OM_IDLE };

	public static DragonModeEnum dragonMode;
	public static GameObject dragonWrapper;
	public static CharacterController controller;

	public static void Awaken()
	{
		DragonAI_Final_Lava_script dragon = (DragonAI_Final_Lava_script)FindObjectOfType(typeof(DragonAI_Final_Lava_script));
		dragonWrapper = dragon.gameObject;
		controller = (CharacterController)dragonWrapper.GetComponent(typeof(CharacterController));
	}
}
