using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Polled HTTP GET; DoFrame returns 0 while waiting, 1 on success and 2 on error, and keeps
/// returning a final result once reached.
/// </summary>
internal class LU_InternetGET
{
	protected int retVal;
	
	
	public WWW www;
	
	
	
	
	public LU_InternetGET(string url)
	{
		_LU_InternetGET(url);
	}
	
	public int DoFrame()
	{
		return _DoFrame();
	}
	
	
	
	protected void _LU_InternetGET(string url)
	{
		LM_ErrorManager.Info("LU_InternetGET", "url: " + url);

		// create an internet GET
		www = new WWW(url);
		
		retVal = 0;
		
		if (www == null)
		{
			retVal = 2;
			
			return;
		}
		
		return;
	}
	
	
	
	
	
	protected int _DoFrame()
	{
		if (retVal > 0)
		{
			// we are already done
			return retVal;
		}
		
		// check for errors
		// see if we're done
		
		if (www != null)
		{
			if (www.isDone == true)
			{
				if (www.error != null)
				{
					LM_ErrorManager.Error("LU_InternetGET", "www.error != null for " + www.url + ": [" + www.error + "]");
					retVal = 2;
				}
				else
				{
					// done and without error
					retVal = 1;
				}
			}
		}
		
		// 0 = still waiting
		// 1 = done OK
		// 2 = ERROR
		return retVal;
	}
}
