/*
 * Drives an upgrade purchase and registration dialog as an integer state machine that the caller
 * advances by calling DoFrame once per GUI pass. Each screen method draws inside a centered
 * 640x480 box and returns the button pressed, and _DoFrame maps that to the next state. Online
 * registration polls a StateMachine_GetAccessLevel. Manual registration builds an MD5 request code
 * from order ID, email and _GetMACAddress and checks a typed code against a second MD5. All
 * drawing uses GUIStyleList's static styles, which must be filled before the first DoFrame.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class InGamePurchase_script
{
}

// Style List
// All members are public static, and populated in code during start-up
// We use an object here to have a uniform namespace for contained members
public class GUIStyleList {
	/// <summary>
	/// These styles are plain static fields, so start-up code must assign them before any screen is
	/// drawn.
	/// </summary>
	public static GUIStyle guiStyle_TextLabel_Title;
	public static GUIStyle guiStyle_TextLabel_Body;
	public static GUIStyle guiStyle_TextLabel_Body_Bigger;
	public static GUIStyle guiStyle_TextLabel_Body_Blue;
	public static GUIStyle guiStyle_TextLabel_Messages;
	public static GUIStyle guiStyle_RightJustifiedLabel;
	public static GUIStyle guiStyle_RightJustifiedLabel_Bigger;
	public static GUIStyle guiStyle_TextField;
	public static GUIStyle guiStyle_TextField2;
	public static GUIStyle guiStyle_Buttons;
	public static GUIStyle guiStyle_DisplayExpiration;
	public static GUIStyle guiStyle_DisplayExpiration_Rgt;
	public static GUIStyle guiStyle_DisplayExpiration_Red;
	public static GUIStyle guiStyle_LargeButtons;
}


public class InGamePurchase
{
	
	/// <summary>
	/// Beyond the states listed below: 6 is a connection problem, 7 is no match, 8 offers manual
	/// registration, 9 announces the browser, 10 takes the typed code, 11 reports an invalid code,
	/// and 12 shows an offline link.
	/// </summary>
	protected int state;
	/// <summary>
	/// Used only in state 4. A value of 0 means the order data must be read and a new request
	/// machine created, and 1 means that machine is being polled. Every entry into state 4 sets it
	/// to 0, so a retry starts a fresh request.
	/// </summary>
	protected int substate;
	protected string registrationCode;
	protected StateMachine_GetAccessLevel smGetlevelAccess;
	/// <summary>
	/// Set in state 4. States 8 to 12 are reachable only through state 4, so these values are
	/// present when the hashes use them.
	/// </summary>
	protected string orderID;
	protected string emailAddress;
	
	/// <summary>
	/// Native call into the "GMA" library. Its string is mixed into both hashes and passed to
	/// SetAccessLevel, and it is called again on each use.
	/// </summary>
	[DllImport("GMA")]
	private static extern string _GetMACAddress();
	
	
	// -----------------------------
	// State machine:
	// 0: Inactive
	// 1: Show modal screen
	// 2: Redirect browser
	// 3: Wait for return to modal screen
	// 4: POST order ID and email address
	// 5: Good result, screen
	
	public InGamePurchase()
	{
		// State 0 makes DoFrame draw nothing and return 0 until Start is called.
		state = 0;
		registrationCode = "";
		smGetlevelAccess = null;
	}
	
	public void Start()
	{
		// The typed code is cleared so that each opening of the dialog starts with an empty field.
		state = 1; // Start on screen 1
		registrationCode = "";
		smGetlevelAccess = null;
	}
	
	public void End()
	{
		state = 0; // Quit
		registrationCode = "";
		smGetlevelAccess = null;
	}
	
	/// <summary>
	/// Runs Unity immediate-mode GUI calls, so it belongs in an OnGUI pass. It returns 1 on the
	/// call where the user finishes or abandons the flow.
	/// </summary>
	public int DoFrame()
	{
		return _DoFrame();
	}
	
	protected int _DoFrame()
	{
		// Return value
		int returnCode = 0;
		
		// Dimensions of modal screen
		int w = 640;
		int h = 480;
		// Centers the box. On a 1024x768 screen ox=192 and oy=144, so content starts at inX=340,
		// inY=252. Screens smaller than 640x480 give negative offsets.
		int ox = (Screen.width-w)/2;
		int oy = (Screen.height-h)/2;
		
		// Where to draw first GUI element in each screen
		int inX = ox+148;
		int inY = oy+108;
		int inW = 352;
		int inH = 256;
		int screenResult;
		// The blocks are plain ifs in ascending order. A move to a higher state (1 to 2, 3 to 4,
		// 10 to 11) draws the new screen in the same call, while a move to a lower one (2 to 1, 6
		// to 4, 10 to 5) appears on the next call.
		if(state == 1){
			screenResult = DrawScreen_1(inX, inY, inW, inH);
			if(screenResult == 1) state = 2; // OK clicked - Goto Screen 2
			if(screenResult == 2){ state = 4; substate = 0; } // Register Clicked - Goto Screen 4
		}
		if(state == 2){
			screenResult = DrawScreen_2(inX, inY, inW, inH);
			// Opening the browser does not wait, so state 3 holds the dialog until the user comes
			// back and clicks.
			if(screenResult == 1){ Application.OpenURL("http://www.shop.example"); state = 3; } // OK clicked - Goto Screen 3
			if(screenResult == 2) state = 1; // Cancel Clicked - Goto Screen 1
		}
		if(state == 3){
			screenResult = DrawScreen_3(inX, inY, inW, inH);
			if(screenResult == 1){ state = 4; substate = 0; } // Register Upgrade clicked
			if(screenResult == 2) state = 1; // Cancel clicked
		}
		if(state == 4){
			// Runs once per entry into state 4, reading the saved order ID and email and starting
			// the request in its SEND state.
			if(substate == 0){
				// -----------------------------
				RegistrationData.GetOrderIDAndEmailAddress(out orderID, out emailAddress);
				// -----------------------------
				smGetlevelAccess = new StateMachine_GetAccessLevel();
				smGetlevelAccess.state = StateMachine_GetAccessLevel.States.SEND;
				substate = 1;
			}			
			if(substate == 1){
				// -----------------------------
				smGetlevelAccess.DoFrame(orderID, emailAddress);
				// -----------------------------
				DrawScreen_4(inX, inY, inW, inH);
				
				// Any other request state keeps polling and redraws the animated status on each
				// call.
				if(smGetlevelAccess.state == StateMachine_GetAccessLevel.States.DONE){
					// -----------------------------
					RegistrationAccessLevel.SetAccessLevel( smGetlevelAccess.accessLevel, _GetMACAddress() );
					// -----------------------------
					smGetlevelAccess = null;
					// Sets smGetlevelAccess to null before this change so no later frame polls a
					// finished request.
					state = 5; // Done loading - Goto Screen 5
				}
				else if(smGetlevelAccess.state == StateMachine_GetAccessLevel.States.NOMATCH){
					// -----------------------------
					smGetlevelAccess = null;
					// -----------------------------
					state = 7; // No match - Goto Screen 7
				}
				else if(smGetlevelAccess.state == StateMachine_GetAccessLevel.States.PROBLEM){
					// -----------------------------
					smGetlevelAccess = null;
					// -----------------------------
					state = 6; // Problem - Goto Screen 6
				}
			}

		}
		if(state == 5){
			screenResult = DrawScreen_5(inX, inY, inW, inH);
			// Resetting to state 1 means a later DoFrame without Start shows the first screen
			// again.
			if(screenResult == 1){ state = 1; returnCode = 1; } // OK clicked - Goto Screen 1 and shutdown
		}
		if(state == 6){
			screenResult = DrawScreen_6(inX, inY, inW, inH);
			if(screenResult == 1){ state = 4; substate = 0; } // Retry - Goto Screen 4
			if(screenResult == 2) state = 8; // Browser - Goto Screen 8
			if(screenResult == 3) state = 1; // Cancel - Goto Screen 1
		}
		if(state == 7){
			screenResult = DrawScreen_7(inX, inY, inW, inH);
			if(screenResult == 1){ state = 1; returnCode = 1; } // OK clicked - Goto Screen 1 and shutdown
		}
		if(state == 8){
			screenResult = DrawScreen_8(inX, inY, inW, inH);
			if(screenResult == 1) state = 9; // Use Browser - Goto Screen 9
			if(screenResult == 2) state = 12; // No Browser - Goto Screen 12
			if(screenResult == 3) state = 1; // Cancel - Goto Screen 1
		}
		if(state == 9){
			screenResult = DrawScreen_9(inX, inY, inW, inH);
			if(screenResult == 1){
				// The request code is the lowercase hex MD5 of order ID, email, the MAC string and
				// a fixed salt. It and the email are URL-escaped because they go into the query
				// string.
				string temp0 = orderID + emailAddress + _GetMACAddress() + "REQUEST_SALT_PLACEHOLDER";
				string temp1 = GetMD5Hash(temp0);
				string url = "http://www.shop.example/GetAccessCode.php?OrderID=" + orderID + "&EmailAddress=" + WWW.EscapeURL(emailAddress)
				             + "&AccessRequestCode=" + WWW.EscapeURL(temp1);
				Application.OpenURL(url);
				state = 10; // OK Clicked - Goto Screen 10
			}
		}
		if(state == 10){
			bool changed;
			screenResult = DrawScreen_10(inX, inY, inW, inH, ref registrationCode, out changed);
			if(screenResult == 1){
				// registrationCode is the incoming string
				// MD5(orderID + email + macAddr + salt) is the calculated string
				bool error = false;
				// A code is a payload followed by a six-character check, so anything under 12
				// characters is rejected before hashing. For a 14-character code, the first 8 are
				// the payload and the last 6 must equal the first six hex digits of MD5(request
				// hash + payload + second salt).
				if(registrationCode.Length < 12){
					error = true;
				} else {
					string temp0 = orderID + emailAddress + _GetMACAddress() + "REQUEST_SALT_PLACEHOLDER";
					string temphash = GetMD5Hash(temp0);
					string temp1 = registrationCode.Substring(0, registrationCode.Length-6);
					string temp2 = registrationCode.Substring(registrationCode.Length-6, 6);
					string temp3 = temphash + temp1 + "CODE_SALT_PLACEHOLDER";
					string temp4 = GetMD5Hash(temp3);
					string temp5 = temp4.Substring(0, 6);
					// The comparison is exact against lowercase hex, so a check typed in uppercase
					// fails.
					if(temp5 == temp2) {
						// OK Clicked - Good code
						state = 5; // Goto Screen 5
					} else {
						error = true;
					}
				}
				// Short codes and mismatches both go to state 11, which draws in this same call.
				if(error) state = 11;
			}
		}
		if(state == 11){
			screenResult = DrawScreen_11(inX, inY, inW, inH);
			if(screenResult == 1){ state = 8; } // Browser clicked - Goto Screen 8
			if(screenResult == 2){ state = 1; returnCode = 1; } // Cancel clicked - Goto Screen 1 and shutdown
		}
		if(state == 12){
			// Rebuilds the same URL as state 9 on every call while this screen is shown, calling
			// _GetMACAddress and hashing each time.
			string temp0 = orderID + emailAddress + _GetMACAddress() + "REQUEST_SALT_PLACEHOLDER";
			string temp1 = GetMD5Hash(temp0);
			string url = "http://www.shop.example/GetAccessCode.php?OrderID=" + orderID + "&EmailAddress=" + WWW.EscapeURL(emailAddress)
				+ "&AccessRequestCode=" + WWW.EscapeURL(temp1);
			screenResult = DrawScreen_12(inX, inY, inW, inH, url);
			if(screenResult == 1){ state = 10; } // OK clicked - Goto Screen 10
		}
		return returnCode;
	}
	
	// Draw the initial screen
	protected int DrawScreen_1(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 170; // Width
		int bw1 = 170; // Width
		int bh = 30; // Height
		
		// Centers each button in the 352-wide panel: (352-170)/2 = 91 pixels from its left edge.
		int by0x = ox+(pw-bw0)/2;
		int by0y = oy+40;
		int by1x = ox+(pw-bw1)/2;
		int by1y = oy+155;
		
		// Buttons and text
		int bw = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw)/2, by0y+bh+0, bw, 200);
		GUI.Label (rectUpToDate, "Clicking \'Purchase\' will pause the game\nand take you to www.shop.example.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectTroubleshoot = new Rect (ox+(pw-bw)/2, by1y+bh+0, bw, 200);
		GUI.Label (rectTroubleshoot, "Register the upgrade\nafter you\'ve purchased it.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton = new Rect (by0x, by0y, bw0, bh);
		if (GUI.Button (rectButton, "Purchase Upgrade", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton2 = new Rect (by1x, by1y, bw1, bh);
		if (GUI.Button (rectButton2, "Register Upgrade", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}
		
		return returnCode;
	}
	
	// Draw the OK/Cancel screen
	protected int DrawScreen_2(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 40;
		int bw1 = 70;
		int margin1 = 20;
		int bw = bw0+margin1+bw1;
		int bh = 30;
		
		// Centers the pair as one 130-wide row, (352-130)/2 = 111, and Cancel starts 60 pixels
		// after OK.
		int by0x = ox+(pw-bw)/2;
		int by0y = oy+205;
		int by1x = by0x+bw0+margin1;
		int by1y = by0y;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+20, bw_rect, 200);
		GUI.Label (rectUpToDate, "The game will now launch a browser\nand take you to www.shop.example\nto purchase an upgrade.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectTroubleshoot = new Rect (ox+(pw-bw_rect)/2, oy+115, bw_rect, 200);
		GUI.Label (rectTroubleshoot, "When finished purchasing,\nreturn to the game and press\nthe \'Register Upgrade\' button.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton1 = new Rect (by0x, by0y, bw0, bh);
		if (GUI.Button (rectButton1, "OK", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton2 = new Rect (by1x, by1y, bw1, bh);
		if (GUI.Button (rectButton2, "Cancel", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}	

		return returnCode;
	}
	
	protected int DrawScreen_3(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 160;
		int bw1 = 70;
		int margin1 = 20;
		int bw = bw0+margin1+bw1;
		int bh = 30;
		
		int by0x = ox+(pw-bw)/2;
		int by0y = oy+160;
		int by1x = by0x+bw0+margin1;
		int by1y = by0y;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+60, bw_rect, 200);
		GUI.Label (rectUpToDate, "When you have finished\npurchasing your upgrade,\nclick here to register:", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton = new Rect (by0x, by0y, bw0, bh);
		if (GUI.Button (rectButton, "Register Upgrade", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton2 = new Rect (by1x, by1y, bw1, bh);
		if (GUI.Button (rectButton2, "Cancel", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}	

		return returnCode;
	}
	
	protected void DrawScreen_4(int ox, int oy, int pw, int ph)
	{
		// Window extents
		int xpos = 100;
		int ypos = 100;
		// Buttons and text
		
		string statusText = "Registering";
		float statusSpeed = 7.0f;
		// Cycles through 0 to 6 dots once per second. At Time.time = 0.5, (int)(3.5) % 7 = 3 dots.
		int statusState = (int)(Time.time*statusSpeed)%7;
		if(statusState > 0) statusText += " .";
		if(statusState > 1) statusText += " .";
		if(statusState > 2) statusText += " .";
		if(statusState > 3) statusText += " .";
		if(statusState > 4) statusText += " .";
		if(statusState > 5) statusText += " .";
		
		Rect rectStatus4 = new Rect (ox+xpos, oy+ypos, 200, 100);
		GUI.Label (rectStatus4, statusText, GUIStyleList.guiStyle_TextLabel_Messages);
	}
	
	protected int DrawScreen_5(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw = 40;
		int bh = 30;
		
		int byx = ox+(pw-bw)/2;
		int byy = oy+160;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+80, bw_rect, 200);
		GUI.Label (rectUpToDate, "Your upgrade was\nregistered successfully!", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx, byy, bw, bh);
		if (GUI.Button (rectButton0, "OK", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		return returnCode;
	}
	
	protected int DrawScreen_6(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 100;
		int bw1 = 160;
		int bw2 = 80;
		int bh = 30;
		
		int byx0 = ox+(pw-bw0)/2;
		int byx1 = ox+(pw-bw1)/2;
		int byx2 = ox+(pw-bw2)/2;
		
		int byy = oy+120;
		int margin1 = 10;
		
		int byy0 = byy;
		// Stacks three buttons 40 pixels apart (30 tall plus a 10 margin), each centered on its
		// own width.
		int byy1 = byy0+bh+margin1;
		int byy2 = byy1+bh+margin1;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+40, bw_rect, 200);
		GUI.Label (rectUpToDate, "We could not connect to the Internet\nto register your upgrade.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx0, byy0, bw0, bh);
		if (GUI.Button (rectButton0, "Try Again", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton1 = new Rect (byx1, byy1, bw1, bh);
		if (GUI.Button (rectButton1, "Register Manually", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}

		Rect rectButton2 = new Rect (byx2, byy2, bw2, bh);
		if (GUI.Button (rectButton2, "Cancel", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 3;
		}	

		return returnCode;
	}
	
	protected int DrawScreen_7(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw = 40;
		int bh = 30;
		
		int byx = ox+(pw-bw)/2;
		int byy = oy+170;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+40, bw_rect, 200);
		GUI.Label (rectUpToDate, "The order ID and email originally\nregistered no longer match\ncurrent records.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectTroubleshoot = new Rect (ox+(pw-bw_rect)/2, oy+130, bw_rect, 200);
		GUI.Label (rectTroubleshoot, "You will need to restart Timez Attack.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx, byy, bw, bh);
		if (GUI.Button (rectButton0, "OK", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		return returnCode;
	}
	
	protected int DrawScreen_8(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 120;
		int bw1 = 120;
		int bw2 = 80;
		int bh = 30;
		
		int byx0 = ox+(pw-bw0)/2;
		int byx1 = ox+(pw-bw1)/2;
		int byx2 = ox+(pw-bw2)/2;
		
		int byy = oy+130;
		int margin1 = 10;
		
		int byy0 = byy;
		int byy1 = byy0+bh+margin1;
		int byy2 = byy1+bh+margin1;
		
		// Buttons and text
		int bw_rect = 300;
		
		Rect rectTitle3d = new Rect (ox+(pw-bw_rect)/2, oy+10, bw_rect, 200);
		GUI.Label (rectTitle3d, "Browser Registration", GUIStyleList.guiStyle_TextLabel_Title);
		
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+70, bw_rect, 200);
		GUI.Label (rectUpToDate, "Click here to open a browser to\nregister your upgrade:", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx0, byy0, bw0, bh);
		if (GUI.Button (rectButton0, "Use Browser", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton1 = new Rect (byx1, byy1, bw1, bh);
		if (GUI.Button (rectButton1, "No Internet", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}

		Rect rectButton2 = new Rect (byx2, byy2, bw2, bh);
		if (GUI.Button (rectButton2, "Cancel", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 3;
		}	

		return returnCode;
	}
	
	protected int DrawScreen_9(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw = 40;
		int bh = 30;
		
		int byx = ox+(pw-bw)/2;
		int byy = oy+180;
		
		// Buttons and text
		int bw_rect = 300;
		
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+40, bw_rect, 200);
		GUI.Label (rectUpToDate,
		           "A browser web page will now open\ncontaining your registration code.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectTroubleshoot = new Rect (ox+(pw-bw_rect)/2, oy+110, bw_rect, 200);
		GUI.Label (rectTroubleshoot, "Copy that code, and then\nreturn to this screen.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx, byy, bw, bh);
		if (GUI.Button (rectButton0, "OK", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		return returnCode;
	}
	
	protected int DrawScreen_10(int ox, int oy, int pw, int ph, ref string _registrationCode, out bool changed)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw = 100;
		// bh equals bw and is used only for horizontal centering, (352-100)/2 = 126. The button's
		// real height is bh2.
		int bh = bw;
		int bh2 = 30;
		
		int byx = ox+(pw-bh)/2;
		int byy = oy+180;
		
		// Buttons and text
		int bw_rect = 300;
		
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+50, bw_rect, 200);
		GUI.Label (rectUpToDate,
		           "Copy your registration code\nand paste it below:", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		int wx = ox+110;
		int wy = oy+120;
		int ww = 150;
		changed = false;
		
		Rect rectField = new Rect (wx, wy, ww, bh2);
		// GUI.TextField returns the edited text. It is compared before the assignment so changed
		// reflects this frame's edit, and writing it back through ref keeps the typing across
		// frames.
		string res = GUI.TextField (rectField, _registrationCode, GUIStyleList.guiStyle_TextField);
		if(_registrationCode != res) changed = true;
		_registrationCode = res;
		
		// The label sits directly left of the field, spanning wx-ww to wx.
		Rect rectLabel2 = new Rect (wx-ww, wy-6, ww, bh2);
		GUI.Label (rectLabel2, "Code: ", GUIStyleList.guiStyle_RightJustifiedLabel_Bigger);
		
		Rect rectButton0 = new Rect (byx, byy, bw, bh2);
		if (GUI.Button (rectButton0, "Register", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		return returnCode;
	}
	
	protected int DrawScreen_11(int ox, int oy, int pw, int ph)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw0 = 100;
		int bw1 = 80;
		int bh = 30;
		
		int byx0 = ox+(pw-bw0)/2;
		int byx1 = ox+(pw-bw1)/2;
		
		int byy = oy+120;
		int margin1 = 10;
		
		int byy0 = byy;
		int byy1 = byy0+bh+margin1;
		
		// Buttons and text
		int bw_rect = 300;
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+40, bw_rect, 200);
		GUI.Label (rectUpToDate, "The registration code you entered\nwas not valid.", GUIStyleList.guiStyle_TextLabel_Body_Bigger);
		
		Rect rectButton0 = new Rect (byx0, byy0, bw0, bh);
		if (GUI.Button (rectButton0, "Try Again", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		Rect rectButton1 = new Rect (byx1, byy1, bw1, bh);
		if (GUI.Button (rectButton1, "Cancel", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 2;
		}	

		return returnCode;
	}
	
	protected int DrawScreen_12(int ox, int oy, int pw, int ph, string url)
	{
		// Return value
		int returnCode = 0;
		
		// Button sizes, margins
		int bw = 40;
		int bh = 30;
		
		int byx = ox+(pw-bw)/2;
		int byy = oy+200;
		
		// Buttons and text
		int bw_rect = 320;
		
		Rect rectTitle = new Rect (ox+(pw-bw_rect)/2, oy+10, bw_rect, 200);
		GUI.Label (rectTitle,
		           "Registering without Internet", GUIStyleList.guiStyle_TextLabel_Title);
		
		Rect rectUpToDate = new Rect (ox+(pw-bw_rect)/2, oy+50, bw_rect, 200);
		GUI.Label (rectUpToDate,
		           "1. Copy or save the Internet link below.\n2. Paste link into browser on connected computer.\n3. Copy or save resulting code, and click OK below.", GUIStyleList.guiStyle_TextLabel_Body);
		
		int wx = 250;
		int wy = 80;
		int wox = ox+(pw-wx)/2;
		int woy = oy+120;
		
		Rect rectUrl = new Rect (wox, woy, wx, wy);
		// The return value is dropped and url is rebuilt on every call, so the field only shows
		// the link for copying and never keeps edits.
		GUI.TextField (rectUrl, url, GUIStyleList.guiStyle_TextField2);
		
		Rect rectButton0 = new Rect (byx, byy, bw, bh);
		if (GUI.Button (rectButton0, "OK", GUIStyleList.guiStyle_LargeButtons)){
			returnCode = 1;
		}

		return returnCode;
	}
	
	protected string GetMD5Hash(string input)
	{
		System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
		bs = x.ComputeHash(bs);
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		foreach (byte b in bs) {
			// "x2" gives two lowercase hex digits per byte, so the result is always 32 characters,
			// the form state 10 compares against.
			s.Append(b.ToString("x2").ToLower());
		}
		string password = s.ToString();
		return password;
	}

}
