using UnityEngine;

/// <summary>
/// Downloads one file with WWW (an http:// or file:// URL) and writes it to a local file on a
/// worker thread. DoFrame returns 1 while busy, 2 once the file is written and 3 when the
/// download failed.
/// </summary>
internal class LM_DownloadManagerMethod_WWW : LM_DownloadManagerMethod
{
	protected string filename;
	protected WWW www;
	protected SaveToFileUsingThread save;

	public LM_DownloadManagerMethod_WWW(string url, string _filename)
	{
		filename = _filename;
		www = new WWW(url);
		save = null;
	}

	override public int DoFrame()
	{
		if (save != null)
		{
			if (!save.IsDone()) return 1;
			save.CleanUp();
			return 2;
		}

		if (!www.isDone) return 1;
		if (www.error != null)
		{
			LM_ErrorManager.Error("LM_DownloadManager", "download of " + www.url + " failed: " + www.error);
			return 3;
		}
		save = new SaveToFileUsingThread(filename, www.bytes);
		return 1;
	}
}
