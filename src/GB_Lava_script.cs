using UnityEngine;

/// <summary>
/// Helpers of the lava levels.
/// </summary>
public class GB_Lava_script : MonoBehaviour
{
	/// <summary>
	/// Puts a copy of the steam template on a lava flow or fountain, at its origin.
	/// </summary>
	public static void AddSteam(GameObject lava, GameObject steamTemplate)
	{
		GameObject steam = (GameObject)Instantiate(steamTemplate);
		steam.transform.parent = lava.transform;
		steam.transform.localPosition = Vector3.zero;
	}
}
