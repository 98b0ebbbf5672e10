using System;
using UnityEngine;
using System.Xml.Serialization;

internal class LU_GeneralUtils
{
	public LU_GeneralUtils()
	{
	}

	/// <summary>
	/// Recursively adds a MeshCollider to every node whose name contains "_c_", never adding a
	/// second one.
	/// </summary>
	public static void AddColliders(Transform node)
	{
		GameObject gameObject = node.gameObject;
		
		// Stops at Length - 2 so that Substring(i,3) stays inside the string; names shorter than 3
		// are skipped.
		for (int i = 0; i < gameObject.name.Length - 2; ++i)
		{
			if (gameObject.name.Substring(i,3).Equals("_c_"))
			{
				// this is a special name: if present, add a MeshCollider to this new thing
				if (gameObject.GetComponent((typeof(MeshCollider))) == null)
				{
					gameObject.AddComponent(typeof(MeshCollider));
				}
			}
		}
		
		foreach (Transform child in node)
		{
			AddColliders(child);
		}
	}
}
