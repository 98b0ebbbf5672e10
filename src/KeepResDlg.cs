using UnityEngine;

/// <summary>
/// The keep-this-resolution dialog. GB lowers it once 11 seconds have passed since startTime.
/// </summary>
public class KeepResDlg
{
	public static float startTime;
}
