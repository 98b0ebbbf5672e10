using UnityEngine;
using System.Xml.Serialization;

internal class LU_DevUtils
{
	// display parameters
	static protected Color color_DrawLocation = Color.white;
	

	public LU_DevUtils()
	{
	}

	
	public static void DrawLocation(string name)
	{
		_DrawLocation(name);
	}
	
	
	/// <summary>
	/// The x value is the text center.
	/// </summary>
	protected static void _DrawLocation(string name)
	{
		// printed at the top center of screen
		LM_FontManager.DrawText(name, Screen.width / 2, 50, 48, LM_FontManager.SFFamousCartoons, color_DrawLocation);
		
		return;
	}
}
