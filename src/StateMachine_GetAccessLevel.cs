using UnityEngine;
using System;

public class StateMachine_GetAccessLevel
{
	public StateMachine_GetAccessLevel.States state;
	
	public enum States
	{
		INACTIVE,
		SEND,
		LISTENING,
		PROBLEM,
		NOMATCH,
		DONE
	};
	
	public string accessLevel;
	
	protected float startTime;
	protected WWW www;
	
    public StateMachine_GetAccessLevel()
    {
    	state = StateMachine_GetAccessLevel.States.INACTIVE;
    	accessLevel = "";
    }

	public void DoFrame(string orderID, string emailAddress)
	{
		_DoFrame(orderID, emailAddress);
	}
	
	protected void _DoFrame(string orderID, string emailAddress)
	{
		if (state == StateMachine_GetAccessLevel.States.INACTIVE)
		{
			return;
		}
		
		if (state == StateMachine_GetAccessLevel.States.SEND)
		{
	        string url = System.Environment.GetEnvironmentVariable("TA_REGISTRATION_SERVER") + "/Online/OnlineGIO.php?GAction=RequestGameAccessLevel" +
	                           "&oID=" + WWW.EscapeURL(orderID) +
	                           "&email=" + WWW.EscapeURL(emailAddress) +
	                           "&" + GetRandomGETVars();
	
	        www = new WWW(url);
	        state = StateMachine_GetAccessLevel.States.LISTENING;
	        startTime = Time.time;
	        Debug.Log("sent " + url);
	        return;
		}
		
		if (state == StateMachine_GetAccessLevel.States.LISTENING)
		{
	        // Timeout after 5 seconds...
	        if (Time.time - startTime > 5.0f)
	        {
	        	accessLevel = "";
	        	state = StateMachine_GetAccessLevel.States.PROBLEM;
	            www.Dispose();
	            Debug.Log("game access level request timed out");
	            return;
	        }
	
	        // If it's done, send loop off to respond
	        if (www.isDone)
	        {
	            Debug.Log("game access level response: " + www.data);
	        	state = StateMachine_GetAccessLevel.States.PROBLEM;
	
	            if (www.error != null || www.data.Length <= 0)
	            {
	            	return;
	            }
	                    
	            // 0 means: no match
	            if (www.data[0] == '0' && www.data.Length == 1)
	            {
	            	state = StateMachine_GetAccessLevel.States.NOMATCH;
	            	return;
	            }
	            
	            // 1 means: match found
	            if (www.data[0] == '1')
	            {
	                accessLevel = "";
	                
	            	if (www.data.Length >= 4)
	            	{
	            		state = StateMachine_GetAccessLevel.States.DONE;
	            		
	            		for(int i = 2; i < www.data.Length; ++i)
	            		{
	            			if (i == 2 && www.data[i] == 'a')
	            			{
	            				accessLevel += www.data[i];
	            				continue;
	            			}
	            			
	            			if ((i > 2) && www.data[i] == '0' || www.data[i] == '1')
	            			{
	            				accessLevel += www.data[i];
	            				continue;
	            			}
	            			
	            			// if it's something else, just stop processing the
	            			// string
	            			break;
	            		}
	            	}
	            	
	            	return;
	            }
	            return;
	        }
		}		

		return;
		
	}
	
    protected string GetRandomGETVars()
    {
        DateTime epochTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        TimeSpan ts = DateTime.Now - epochTime;
        int seconds = (int)Math.Floor(ts.TotalSeconds);

        string s = "";
        string t;

        s = "dmy";    
        t = Time.time.ToString();
        t = t.Replace('.', '0');
        s += t;
        s += seconds.ToString();
        s += "=";
        s += UnityEngine.Random.Range(0, 1000000);

        return s;
    }	

}
