/*
 * Unity component that drives a registration upload and shows an animated "Registering" label. All
 * state is static. Begin creates an upload machine in VALIDATE and sets state 100. Each Update
 * advances the machine with the static orderID and emailAddress, and state 100 switches the GUI to
 * the label and moves on to 101. End drops the machine. Awake resets every static field, and
 * GetUploadState and GetRegistrationDate need Begin to have run, since smUpload is null otherwise.
 */
using System;
using UnityEngine;

public class RegistrationScreen_Registering:MonoBehaviour
{
  public GUIStyle guiStyle_TextLabel_Messages;
  /// <summary>
  /// Set these before Begin, because validation reads them on the next Update.
  /// </summary>
  public static string orderID;
  public static string emailAddress;
  protected static int state;
  protected static int guiState;
  protected static RegistrationStateMachine_Upload smUpload;
  protected static float startTime;
  protected static float startTime_Waiting;
  protected static bool displayFeedback;


  public static void Begin(bool _displayFeedback)
  {
    _Begin(_displayFeedback);
  }

  public static void End()
  {
    _End();
  }

  public static RegistrationStateMachine_Upload.States GetUploadState()
  {
    return smUpload.state;
  }

  public static DateTime GetRegistrationDate()
  {
    return smUpload.registrationDate;
  }

  public void Awake()
  {
    state = 0;
    guiState = 0;
    orderID = "";
    emailAddress = "";
    displayFeedback = true;
    smUpload = null;
  }

  protected static void _Begin(bool _displayFeedback)
  {
    displayFeedback = _displayFeedback;
    smUpload = new RegistrationStateMachine_Upload();
    smUpload.state = RegistrationStateMachine_Upload.States.VALIDATE;
    state = 100;
    guiState = 0;
    startTime = Time.time;
  }

  protected static void _End()
  {
    smUpload = null;
    state = 0;
    guiState = 0;
  }

  public void Update()
  {
    // DoFrame runs before the state check. On the first frame after Begin, the machine validates,
    // then the state-100 branch puts it back to VALIDATE, so validation runs again on the next
    // frame before sending.
    if (smUpload != null)
    {
      smUpload.DoFrame(orderID, emailAddress);
    }
    if (state == 0)
    {
      guiState = 0;
    }
    else if (state == 100)
    {
      guiState = 1;
      smUpload.state = RegistrationStateMachine_Upload.States.VALIDATE;
      state++;
    }
  }

  public void OnGUI()
  {
    if (guiState == 0)
    {
    }
    if (guiState == 1)
    {
      int x = 250;
      int y = 200;
      String text = "Registering";
      float num = 7f;
      // Elapsed time times 7 counts sevenths of a second. Each threshold passed adds a dot, up to
      // six, so after 0.45 s the value is 3.15 and three dots show.
      if ((Time.time - startTime_Waiting) * num > 1f)
      {
        text += " .";
      }
      if ((Time.time - startTime_Waiting) * num > 2f)
      {
        text += " .";
      }
      if ((Time.time - startTime_Waiting) * num > 3f)
      {
        text += " .";
      }
      if ((Time.time - startTime_Waiting) * num > 4f)
      {
        text += " .";
      }
      if ((Time.time - startTime_Waiting) * num > 5f)
      {
        text += " .";
      }
      if ((Time.time - startTime_Waiting) * num > 6f)
      {
        text += " .";
      }
      // With feedback off the timer still cycles, but no label is drawn.
      if (displayFeedback)
      {
        Rect pos = new Rect(x, y, 200f, 100f);
        GUI.Label(pos, text, guiStyle_TextLabel_Messages);
      }
      // After one second the timer restarts and the dots start over.
      if ((Time.time - startTime_Waiting) * num > 7f)
      {
        startTime_Waiting = Time.time;
      }
    }
  }
}
