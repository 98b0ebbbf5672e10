using UnityEngine;

/******************************************************/
/// Specific data for L1. 
///  These data are saved in the persistent sesssion data 
/// an should remain accross game reopen.
/******************************************************/
internal struct L1_SessionOptionsType {
	/// <summary>
	/// The default 0 selects 800*600, and a value outside 0 to 2 matches no listed resolution.
	/// </summary>
	public int resIdx; // 0: 800*600, 1:1024*768, 2: 1440*900
	public bool windowed; // True: windowed mode; False: fullscreen 
	public bool easyCamera; // True: Waypoint mode; False: Smooth Camera
	public float volume; // Sound volume between min, max values
	public float brightness; // Brightness
}
