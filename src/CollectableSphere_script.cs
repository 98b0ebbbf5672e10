/*
 * Declares an empty class with a parameterless constructor that does nothing.
 */
using UnityEngine;

public class CollectableSphere_script
{
	public CollectableSphere_script()
	{
	}
}
