using System;
using UnityEngine;

public class RegistrationStateMachine_IP
{
  public enum States
  {
    INACTIVE,
    SEND,
    LISTENING,
    DONE
  }
  public States state;
  public String ipAddress;

  protected float startTime;
  protected WWW www;

  public RegistrationStateMachine_IP()
  {
    state = RegistrationStateMachine_IP.States.INACTIVE;
    ipAddress = "";
  }

  public void DoFrame()
  {
    _DoFrame();
  }

  protected void _DoFrame()
  {
    if (state == States.INACTIVE)
    {
      return;
    }

    if (state == States.SEND)
    {
      String oneUrl = System.Environment.GetEnvironmentVariable("TA_REGISTRATION_SERVER") + "/Online/OnlineGIO.php?GAction=ReturnIP&" + GetRandomGETVars();
      www = new WWW(oneUrl);
      state = States.LISTENING;
      startTime = Time.time;
      Debug.Log("sent " + oneUrl);
      return;
    }

    if (state == States.LISTENING)
    {
      // time-out
      if ((Time.time - startTime) > 5)
      {
        ipAddress = "";
        state = States.DONE;
        www.Dispose();

        Debug.Log("ip address request timed out");
        return;
      }

      // test if www is ready
      if (www.isDone)
      {
        Debug.Log("ip address request response: " + www.data);
        state = States.DONE;

        if ((www.error == null) && (www.data.Length > 0))
        {
          // ip address
          ipAddress = www.data;
          return;
        }
      }
    }
  }

   protected String GetRandomGETVars()
  {
    DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
    TimeSpan timeSinceEpochStart = DateTime.Now - epochStart;
    int numSeconds = (int)Math.Floor(timeSinceEpochStart.TotalSeconds);
    String result = "dmy";
    String timeString = (Time.time).ToString();
    timeString = timeString.Replace('.', '0');
    result += timeString;
    result += numSeconds.ToString();
    result += "=";
    result += UnityEngine.Random.Range(0, 1000000);
    return result;
  }
}
