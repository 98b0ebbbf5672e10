/*
 * Globals shared between scenes are held here: S points to the ShellWindows_script that
 * NewTAFPSDlg uses for fonts and button textures, and static Texture2D slots hold map snapshots
 * plus On and Off thumbnails. Nothing here assigns these fields, so they stay null until something
 * sets them.
 */
using UnityEngine;

public class WA
{
	public	static	ShellWindows_script		S;
	
	public  static  Texture2D	mapSnap2Asset;
	public  static  Texture2D	mapSnap3Asset;
	public  static  Texture2D	mapSnap4Asset;
	public  static  Texture2D	mapSnap5Asset;
	public  static  Texture2D	mapSnap6Asset;
	public  static  Texture2D	mapSnap7Asset;
	public  static  Texture2D	mapSnap8Asset;
	public  static  Texture2D	mapSnap9Asset;
	public  static  Texture2D	mapSnap11Asset;
	public  static  Texture2D	mapSnap12Asset;
	public  static  Texture2D	mapSnapEndAsset;
	        
	/// <summary>
	/// The On and Off thumbnail sets use the same numbers as the snapshots, with no 10.
	/// </summary>
	public  static  Texture2D	mapThumb2OnAsset;
	public  static  Texture2D	mapThumb3OnAsset;
	public  static  Texture2D	mapThumb4OnAsset;
	public  static  Texture2D	mapThumb5OnAsset;
	public  static  Texture2D	mapThumb6OnAsset;
	public  static  Texture2D	mapThumb7OnAsset;
	public  static  Texture2D	mapThumb8OnAsset;
	public  static  Texture2D	mapThumb9OnAsset;
	public  static  Texture2D	mapThumb11OnAsset;
	public  static  Texture2D	mapThumb12OnAsset;
	public  static  Texture2D	mapThumbEndOnAsset;
	        
	public  static  Texture2D	mapThumb2OffAsset;
	public  static  Texture2D	mapThumb3OffAsset;
	public  static  Texture2D	mapThumb4OffAsset;
	public  static  Texture2D	mapThumb5OffAsset;
	public  static  Texture2D	mapThumb6OffAsset;
	public  static  Texture2D	mapThumb7OffAsset;
	public  static  Texture2D	mapThumb8OffAsset;
	public  static  Texture2D	mapThumb9OffAsset;
	public  static  Texture2D	mapThumb11OffAsset;
	public  static  Texture2D	mapThumb12OffAsset;
	public  static  Texture2D	mapThumbEndOffAsset;
}
