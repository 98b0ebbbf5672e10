using UnityEngine;

/// <summary>
/// Entry for a level opened on its own, before the game brain exists: it names the level as the
/// start world and loads the shell scene, where GB starts up.
/// </summary>
public class Explorer_script : MonoBehaviour
{
	public static void Load(string levelName)
	{
		GB.startWorld = levelName;
		Application.LoadLevel(LevelControl_script.nameShell);
	}
}
