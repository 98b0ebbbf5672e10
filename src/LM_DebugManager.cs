using UnityEngine;
using System.Collections;

/// <summary>
/// Debug log for debug builds. Log may be called every frame with the same line (the session
/// logs its download status while it waits), so a line is kept only in a debug build and only
/// when it differs from the one before; DoFrame, which runs only in debug builds, prints them.
/// </summary>
internal class LM_DebugManager
{
	protected static ArrayList lines = new ArrayList();
	protected static string lastLine;

	public static void Restart()
	{
		lines.Clear();
		lastLine = null;
	}

	public static void Log(string line)
	{
		if (!LM_Global.debugBuild || line == lastLine) return;
		lastLine = line;
		lines.Add(line);
	}

	public static void DoFrame()
	{
		foreach (string line in lines)
		{
			Debug.Log("DEBUG " + line);
		}
		lines.Clear();
	}
}
