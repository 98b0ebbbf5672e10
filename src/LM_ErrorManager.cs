using UnityEngine;
using System.Collections;

/// <summary>
/// Collects errors, warnings and notes from the managers and prints them once a frame. Any
/// thread may report (the file loaders report from their worker threads), so reports are queued
/// under a lock and printed by DoFrame on the main thread. FatalError returns like the others;
/// its callers decide what happens next.
/// </summary>
internal class LM_ErrorManager
{
	protected static readonly object queueLock = new object();
	protected static ArrayList queue = new ArrayList();

	public static void Restart()
	{
		lock (queueLock)
		{
			queue.Clear();
		}
	}

	public static void DoFrame()
	{
		lock (queueLock)
		{
			foreach (string line in queue)
			{
				Debug.Log(line);
			}
			queue.Clear();
		}
	}

	public static void FatalError(string source, string message)
	{
		Report("FATAL ERROR", source, message);
	}

	public static void Error(string source, string message)
	{
		Report("ERROR", source, message);
	}

	public static void Warning(string source, string message)
	{
		Report("WARNING", source, message);
	}

	public static void Info(string source, string message)
	{
		Report("INFO", source, message);
	}

	protected static void Report(string kind, string source, string message)
	{
		lock (queueLock)
		{
			queue.Add(kind + " [" + source + "] " + message);
		}
	}
}
