using System;
using UnityEngine;

public class RegistrationStateMachine_Upload
{
  public enum States
  {
    INACTIVE,
    USERINPUT,
    VALIDATE,
    INVALIDINPUT,
    SEND,
    LISTENING,
    PROBLEM,
    TOOMANY,
    NOMATCH,
    SUCCESS,
    SUCCESS_WITH_DATE,
    SUCCESS_WITH_ACCESS_LEVEL
  }
  public States state;
  public DateTime registrationDate;
  public String accessLevel;

  protected float startTime;
  protected WWW www;

  public RegistrationStateMachine_Upload()
  {
    state = States.INACTIVE;
  }

  public void DoFrame(String orderID, String emailAddress)
  {
    _DoFrame(orderID, emailAddress);
  }

  protected void _DoFrame(String orderID, String emailAddress)
  {
    if (state == States.INACTIVE)
    {
      return;
    }

    // get user input
    if (state == States.USERINPUT)
    {
    }

    // validate and send
    else if (state == States.VALIDATE)
    {
      Debug.Log("validating " + orderID + " and " + emailAddress);
      Boolean valid = true;
      if (orderID.Length <= 0)
      {
        valid = false;
      }
      if (emailAddress.Length <= 0)
      {
        valid = false;
      }
      String numbers = "0123456789";
      for (int i = 0; i < orderID.Length; i++)
      {
        if (numbers.IndexOf(orderID[i]) == -1)
        {
          valid = false;
        }
      }
      if (emailAddress.IndexOf('@') == -1)
      {
        valid = false;
      }
      if (emailAddress.IndexOf('.') == -1)
      {
        valid = false;
      }
      if (valid)
      {
        // send
        state = States.SEND;
      }
      else
      {
        // invalid input state
        state = States.INVALIDINPUT;
      }
    }

    // send to the server
    else if (state == States.SEND)
    {
      String oneUrl = System.Environment.GetEnvironmentVariable("TA_REGISTRATION_SERVER") + "/Online/OnlineGIO.php?GAction=RequestRegistration&oID=" + orderID + "&email=" + WWW.EscapeURL(emailAddress) + "&" + GetRandomGETVars();
      www = new WWW(oneUrl);
      state = States.LISTENING;
      startTime = Time.time;
      Debug.Log("sent " + oneUrl);
      return;
    }

    // wait for response from server
    else if (state == States.LISTENING)
    {
      // time-out
      if ((Time.time - startTime) > 5)
      {
        state = States.PROBLEM;
        www.Dispose();

        Debug.Log("upload registration timed out");
        return;
      }

      // test if www is ready
      if (www.isDone)
      {
        Debug.Log("upload registration response: " + www.data);
        state = States.PROBLEM;
        if (www.error != null)
        {
          Debug.Log("WWW error: " + www.error);
        }

        if ((www.error == null) && (www.data.Length > 0))
        {
          // success
          if ((www.data[0] == '0') && (www.data.Length == 1))
          {
            state = States.SUCCESS;
          }

          // too many uses
          if ((www.data[0] == '1') && (www.data.Length == 1))
          {
            state = States.TOOMANY;
          }

          // data wasn't valid
          if ((www.data[0] == '2') && (www.data.Length == 1))
          {
            state = States.NOMATCH;
          }

          // success, with registration date
          if (www.data[0] == '3')
          {
            state = States.SUCCESS_WITH_DATE;
            registrationDate = DateTime.Today;
            if (www.data.Length >= 4)
            {
              String numberString = "";
              for (int i = 2; i < www.data.Length; i++)
              {
                if ((www.data[i] >= '0') && (www.data[i] <= '9'))
                {
                  numberString += www.data[i];
                }
                else
                {
                  break;
                }
              }
              Double epochSecondsSinceStart = Convert.ToDouble(numberString);
              DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0);
              registrationDate = epochStart.AddSeconds(epochSecondsSinceStart);
            }
          }

          // success, with access level
          if (www.data[0] == '4')
          {
            state = States.SUCCESS_WITH_ACCESS_LEVEL;
            accessLevel = "";
            if (www.data.Length >= 4)
            {
              for (int i = 2; i < www.data.Length; i++)
              {
                if ((i == 2) && (www.data[i] == 'a'))
                {
                  accessLevel += www.data[i];
                }
                else if (((i > 2) && (www.data[i] == '0')) || (www.data[i] == '1'))
                {
                  accessLevel += www.data[i];
                }
                else
                {
                  break;
                }
              }
            }
          }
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
