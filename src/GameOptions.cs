/*
 * Holds display, camera and audio settings and packs them into a fixed-width string and back.
 * DecodeFromString reads each field at a fixed offset, so it only accepts the layout that
 * EncodeToString writes.
 */
using UnityEngine;
using System;

public class GameOptions
{
	public int resX;
	public int resY;
	public int window;
	public int aspect;
	public int camera;
	public float volume;
	public float brightness;

	/// <summary>
	/// Resolution comes from entry 0 of GameResolutions_script's list; window, aspect and camera
	/// start at 0 and volume starts at full.
	/// </summary>
	public GameOptions()
	{
		// current default resolution on this device
		resX = GameResolutions_script.GetResolution(0, false).width;
		resY = GameResolutions_script.GetResolution(0, false).height;
		window = 0; // fullscreen
		aspect = 0; // widescreen
		camera = 0; // static
		volume = 1.0f; // so they can hear it best possible right away
		brightness = 0.0f;
	}

	public GameOptions(GameOptions options)
	{
		resX = options.resX;
		resY = options.resY;
		window = options.window;
		camera = options.camera;
		volume = options.volume;
		brightness = options.brightness;
		aspect = options.aspect;
	}
	
	/// <summary>
	/// Example: 1280x720, all modes 0, volume 1 and brightness 0 give "128007200001.0000.000",
	/// which is 21 characters.
	/// </summary>
	public string EncodeToString()
	{
		string sresX = resX.ToString("0000");
		string sresY = resY.ToString("0000");
		string swindow = window.ToString("0"); // 1 digit
		string saspect = aspect.ToString("0"); // 1 digit
		string scamera = camera.ToString("0"); // 1 digit
		string svolume = volume.ToString("0.000"); // 5 digits
		string sbrightness = brightness.ToString("0.000"); // 5 digits
		
		string se = sresX + sresY + swindow + saspect + scamera + svolume +
			sbrightness;
		return se;
	}
	
	public void DecodeFromString(string s)
	{
		// The offsets 0, 4, 8, 9, 10, 11 and 16 match the field widths written by EncodeToString.
		resX = System.Convert.ToInt32(s.Substring(0, 4));
		resY = System.Convert.ToInt32(s.Substring(4, 4));
		window = System.Convert.ToInt32(s.Substring(8, 1));
		aspect = System.Convert.ToInt32(s.Substring(9, 1));
		camera = System.Convert.ToInt32(s.Substring(10, 1));
		volume = (float)System.Convert.ToDouble(s.Substring(11, 5));
		brightness = (float)System.Convert.ToDouble(s.Substring(16, 5));
	}
}
