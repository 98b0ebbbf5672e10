using UnityEngine;
using System;

//*******************************************************************
// Holds the reply of an online request (GB.UploadOnlineRequest):
// the server's text, or the error, and ready once either has come.
//*******************************************************************
public class OnlineGameIO {
	public bool ready;
	public string error;
	public string data;

	public void RawDataFromServer(string raw) {
		data = raw;
		ready = true;
	}
}
