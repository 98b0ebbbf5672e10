using UnityEngine;

/// <summary>
/// The key of the final lava level. Nothing in the level reads a key state or touches a key, so its
/// set-up has nothing to put out or reset.
/// </summary>
public class Key_Lava_script : MonoBehaviour
{
	public static void SynchronousAwake()
	{
	}
}
