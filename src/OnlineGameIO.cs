using UnityEngine;

/// <summary>
/// Holds the reply of an online request (GB.UploadOnlineRequest): the text, or the error, and
/// ready once either has come.
/// </summary>
public class OnlineGameIO
{
	public bool ready;
	public string error;
	public string data;

	public void RawDataFromServer(string text)
	{
		data = text;
		ready = true;
	}
}
