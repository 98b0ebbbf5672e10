using UnityEngine;

// drop shadow

public class DropShadow_script
{
	public DropShadow_script()
	{
	}
}
