/*
 * Drives the pre-splash registration check and the fade into the "Shell" level. Update runs an
 * integer state machine each frame. It reads registration files through RegistrationData and
 * RegistrationAccessLevel, ticks the upload and IP state machines, and picks which screen guiState
 * shows. OnGUI draws that screen, and its buttons write back into state, guiState and
 * smUpload.state, so the two methods steer each other through those shared fields. Screens with
 * nothing to ask jump straight to state 1000. From there DoFrame_SplashFadein fades in, holds,
 * fades out, sets the map access flags and loads "Shell".
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

public class PreSplash_script : MonoBehaviour
{
	public GUIStyle 		guiStyle_TextLabel_Title;
	public GUIStyle 		guiStyle_TextLabel_Body;
	public GUIStyle 		guiStyle_TextLabel_Body_Bigger;
	public GUIStyle 		guiStyle_TextLabel_Body_Blue;
	public GUIStyle 		guiStyle_TextLabel_Messages;
	public GUIStyle 		guiStyle_RightJustifiedLabel;
	public GUIStyle 		guiStyle_RightJustifiedLabel_Bigger;
	public GUIStyle 		guiStyle_TextField;
	public GUIStyle 		guiStyle_TextField2;
	public GUIStyle 		guiStyle_Buttons;
	public GUIStyle 		guiStyle_DisplayExpiration;
	public GUIStyle 		guiStyle_DisplayExpiration_Rgt;
	public GUIStyle 		guiStyle_DisplayExpiration_Red;
	public GUIStyle 		guiStyle_LargeButtons;

	public Texture2D		newMapTexture;

	/// <summary>
	/// Bound to the order ID text field and passed to smUpload.DoFrame on every frame. In state
	/// 1000 and later it is refilled from the stored registration.
	/// </summary>
	protected string		orderID;
	protected string		emailAddress;
	/// <summary>
	/// Text typed on the offline code screen (guiState 7). It is only checked when "Register
	/// Offline" is pressed.
	/// </summary>
	protected string		registrationCode;
	/// <summary>
	/// Error flags shown on the input screen. Editing either text field, or pressing any button
	/// there, clears both.
	/// </summary>
	protected bool			cantFindIDOrEmail;
	protected bool			badEntries;
	protected bool			registrationCodeNotValid;
	/// <summary>
	/// Allows only one IP lookup per run. State 0 clears it before entering state -1, so the next
	/// pass through state 0 goes straight to the input screen.
	/// </summary>
	protected bool			getIP;
	/// <summary>
	/// Update's step. -1 is the IP lookup, 0 checks the registration file, 100 to 104 handle
	/// registration input and writing, and 200 waits for Play. 1000 and 1001 fade to the game, 1100
	/// and 1101 re-register, and 1200 onward extend the subscription.
	/// </summary>
	protected int			state;
	/// <summary>
	/// Selects the OnGUI screen. 1 is input, 2 is waiting, 3 is success, 4 is too many activations,
	/// 5 is a connection problem, 6 confirms a temporary registration, 7 asks for the offline code,
	/// and 100 shows the expiration overlay.
	/// </summary>
	protected int			guiState;
	/// <summary>
	/// Phase of DoFrame_SplashFadein: 0 fade in, 1 hold, 2 fade out and load "Shell", 3 idle.
	/// </summary>
	protected int			fadeState;
	protected RegistrationStateMachine_Upload				smUpload;
	protected RegistrationStateMachine_IP					smIP;
	/// <summary>
	/// Chooses the intro text on the input screen. 1 means no registration file, 2 means a
	/// temporary registration that is now too late, and 3 means the stored machine value does not
	/// match.
	/// </summary>
	protected int			uploadReason;
	/// <summary>
	/// Reference time for the current fade phase. Every phase change resets it, so each phase
	/// measures time from its own start.
	/// </summary>
	protected float			startTime;
	/// <summary>
	/// Start of the current "Registering" dot cycle. OnGUI resets it about once a second.
	/// </summary>
	protected float			startTime_Waiting;
	protected GameObject	background;
	protected GameObject	preSplash;
	protected GameObject	mainCamera;
	/// <summary>
	/// True unless the first byte of UtilData.bin is 1. This choice switches between temporary
	/// registration and browser registration, and decides whether the expiration overlay is shown.
	/// </summary>
	protected bool			homeUser;
	/// <summary>
	/// Whole days from today to the stored registration date. Zero or a negative value counts as
	/// expired.
	/// </summary>
	protected int			daysUntilExpired;
	/// <summary>
	/// Set in state 1000 for non-home users with a registration file. It turns on guiState 100 and
	/// the longer hold times in the fade.
	/// </summary>
	protected bool			displayExpiration;

	/// <summary>
	/// The string this returns is stored with every registration, checked by CompareMACAddresses,
	/// and mixed into both registration hashes. It is called again at each use rather than cached.
	/// </summary>
	[DllImport ("GMA")]
	private static extern string _GetMACAddress();

	/// <summary>
	/// Resets all registration fields and decides whether the registration screens are skipped. It
	/// also reads the home-user flag and copies the inspector styles into GUIStyleList. If none of
	/// the skip conditions hold, state stays 0 and Update begins with the registration file check.
	/// </summary>
	public void Awake()
	{
		LM_HUDManager.Restart();

		//	find GameObjects
		this.background = GameObject.Find("Background");
		this.preSplash = GameObject.Find("PreSplash");
		this.mainCamera = GameObject.Find("Main Camera");

		//	remember the desktop resolution
		GameResolutions_script.initialDesktopResolution = Screen.currentResolution;

		//	switch to desktop for windowed mode
		Screen.fullScreen = false;
		// Screen.currentResolution is read before this call, so the recorded value is the
		// desktop's own resolution and not 640x480.
		Screen.SetResolution(640, 480, false);

		//	init
		this.orderID = "";
		this.emailAddress = "";
		this.registrationCode = "";
		this.cantFindIDOrEmail = false;
		this.badEntries = false;
		this.registrationCodeNotValid = false;
		this.fadeState = 0;
		this.smUpload = new RegistrationStateMachine_Upload();
		this.smIP = new RegistrationStateMachine_IP();
		this.uploadReason = 0;
		this.daysUntilExpired = 0;
		this.displayExpiration = false;

		this.getIP = true;
		// Each of the checks below can only move state to 1000. They are independent, so any one
		// of them is enough to skip the registration screens and go straight to the fade.
		this.state = 0;

		// don't show this screen when online
		if (GB.online)
		{
			this.state = 1000;
		}

		// don't show this screen when not using registration system
		if (!GB.useRegistration)
		{
			this.state = 1000;
		}

		//	don't show this screen for FREE version
		if (GB.gameVersion == GB.GameVersionEnum.FREE)
		{
			state = 1000;
		}

		//	don't show this screen in the Mac editor
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			state = 1000;
		}

		//	don't show this screen in the Windows editor
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			state = 1000;
		}

		this.guiState = 0;

		// The first fade phase measures time from here. State 1000 resets it again before the fade
		// is actually shown.
		this.startTime = Time.time;

		//	open registration file jic needed
		RegistrationData.SetFilename(Application.dataPath + "/../../TimezAttackData/tar.bin");
		// Both paths are relative to the data folder, two levels up. Later Exists, Get and Set
		// calls depend on these names being set first.
		RegistrationAccessLevel.SetFilename(Application.dataPath + "/../../TimezAttackData/acl.txt");

		//	is this a user's home computer? (set in Setup utility)
		this.homeUser = true;
		// Reads a single byte. A missing file, or one with no bytes, throws: ReadBytes returns an
		// empty array and buffer[0] is then out of range. The catch below handles both cases and
		// leaves homeUser true.
		try
		{
			byte[] buffer = new byte[1];
			FileStream fs = new FileStream(Application.dataPath + "/../../TimezAttackData/UtilData.bin", FileMode.Open);
			BinaryReader infile = new BinaryReader(fs);
			buffer = infile.ReadBytes(1);
			infile.Close();
			fs.Close();
			// Only the exact value 1 marks a non-home machine. Any other byte keeps the home-user
			// default.
			if (buffer[0] == 1)
			{
				this.homeUser = false;
			}
		}
		catch
		{
			// Reached on any read failure. The error is only logged and homeUser keeps its true
			// default.
			Debug.Log("could not load UtilData.bin file");
		}

		//	init GUIStyleList
		GUIStyleList.guiStyle_TextLabel_Title = this.guiStyle_TextLabel_Title;
		// Copies each inspector-assigned style into the static GUIStyleList fields, one by one, so
		// they are reachable without a reference to this component.
		GUIStyleList.guiStyle_TextLabel_Body = this.guiStyle_TextLabel_Body;
		GUIStyleList.guiStyle_TextLabel_Body_Bigger = this.guiStyle_TextLabel_Body_Bigger;
		GUIStyleList.guiStyle_TextLabel_Body_Blue = this.guiStyle_TextLabel_Body_Blue;
		GUIStyleList.guiStyle_TextLabel_Messages = this.guiStyle_TextLabel_Messages;
		GUIStyleList.guiStyle_RightJustifiedLabel = this.guiStyle_RightJustifiedLabel;
		GUIStyleList.guiStyle_RightJustifiedLabel_Bigger = this.guiStyle_RightJustifiedLabel_Bigger;
		GUIStyleList.guiStyle_TextField = this.guiStyle_TextField;
		GUIStyleList.guiStyle_TextField2 = this.guiStyle_TextField2;
		GUIStyleList.guiStyle_Buttons = this.guiStyle_Buttons;
		GUIStyleList.guiStyle_DisplayExpiration = this.guiStyle_DisplayExpiration;
		GUIStyleList.guiStyle_DisplayExpiration_Rgt = this.guiStyle_DisplayExpiration_Rgt;
		GUIStyleList.guiStyle_DisplayExpiration_Red = this.guiStyle_DisplayExpiration_Red;
		GUIStyleList.guiStyle_LargeButtons = this.guiStyle_LargeButtons;
	}

	/// <summary>
	/// Called every frame. It first advances both registration state machines, then runs exactly
	/// one branch of the state chain. Some branches only set guiState and wait for an OnGUI button
	/// to change state. Others poll smUpload or RegistrationScreen_Registering until a terminal
	/// result appears.
	/// </summary>
	public void Update()
	{
		// Once Time.time passes this threshold, NewMap1_script.Done is called again on every later
		// frame.
		if (Time.time > 10000)
		{
			NewMap1_script.Done();
		}

		// Both machines are ticked in every state, even while they are inactive. Their states are
		// set from here and from OnGUI.
		this.smUpload.DoFrame(orderID, emailAddress);

		this.smIP.DoFrame();
		// IP lookup step. It starts smIP only if it is idle and waits for DONE. It then returns to
		// state 0 with a fresh startTime, where getIP is now false.
		if (state == -1)
		{
			if (smIP.state == RegistrationStateMachine_IP.States.INACTIVE)
			{
				smIP.state = RegistrationStateMachine_IP.States.SEND;
			}
			if (smIP.state == RegistrationStateMachine_IP.States.DONE)
			{
				state = 0;
				startTime = Time.time;
			}
		}

		//	do something
		if (this.state == 0)
		{
			//	is there a pre-existing registration file?
			if (!RegistrationData.Exists())
			{
				//	try once to find out IP address, then proceed
				if ((!homeUser) && (getIP))
				{
					// Non-home machines with no registration file try the IP lookup first, so the
					// input screen can show the installation IP. The return keeps this frame from
					// going any further.
					getIP = false;
					state = -1;
				}
				else
				{
					// Home users, and the second pass after the IP lookup, go straight to the
					// input screen with the "no registration" intro.
					uploadReason = 1;
					this.state = 100;
				}
				return;
			}

			//	is it too late to temporarily register?
			if (RegistrationData.GetRegistrationType() == 0)
			{
				// Applies only to registration type 0, the temporary kind. It fails once the year
				// is past the one in the code or the month is 9 or later. The same check is
				// negated for beforeAugust in guiState 6.
				if ((System.DateTime.Today.Year > 2010) || (System.DateTime.Today.Month >= 9))
				{
					uploadReason = 2;
					this.state = 100;
					return;
				}
			}

			// is this a registered 'work' user running the game on a new work-station? 
			if ( ! RegistrationData.CompareMACAddresses(_GetMACAddress(), homeUser))
			{
				// Reason 3 is chosen when the stored machine value does not match _GetMACAddress
				// for this user type. Passing all three checks falls through to state 1000.
				uploadReason = 3;
				this.state = 100;
				return;
			}

			//	registration exists, so go play game
			this.state = 1000;
		}

		//	ask user for order ID and email address
		else if (this.state == 100)
		{
			//	put registration interface into the right state
			this.guiState = 1;
			// Runs for one frame only. It shows the input screen, arms the upload machine for
			// input, and moves to 101, which polls the result.
			this.smUpload.state = RegistrationStateMachine_Upload.States.USERINPUT;
			this.state += 1;
		}

		//	upload
		else if (this.state == 101)
		{
			// Polls smUpload each frame. Invalid input and no-match results reset the machine to
			// USERINPUT and set an error flag, so the user can retry on the same screen. A problem
			// or too-many result only changes the screen shown.
			if (this.smUpload.state == RegistrationStateMachine_Upload.States.INVALIDINPUT)
			{
				this.smUpload.state = RegistrationStateMachine_Upload.States.USERINPUT;
				this.guiState = 1;
				this.badEntries = true;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.LISTENING)
			{
				this.guiState = 2;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.PROBLEM)
			{
				this.guiState = 5;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.TOOMANY)
			{
				this.guiState = 4;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.NOMATCH)
			{
				// No-match is handled here exactly like invalid input, but sets cantFindIDOrEmail.
				// That message takes priority over badEntries in OnGUI.
				this.smUpload.state = RegistrationStateMachine_Upload.States.USERINPUT;
				this.guiState = 1;
				this.cantFindIDOrEmail = true;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.SUCCESS)
			{
				// All three success results write a type 1 registration with the typed order ID
				// and email. They then wait in state 200 for the Play button on guiState 3. This
				// one uses today as the registration date.
				RegistrationData.SetRegistration(1, System.DateTime.Today, _GetMACAddress(), this.orderID, this.emailAddress);
				this.state = 200;
				this.guiState = 3;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.SUCCESS_WITH_DATE)
			{
				// Uses the date supplied by the upload machine instead of today.
				RegistrationData.SetRegistration(1, this.smUpload.registrationDate, _GetMACAddress(), this.orderID, this.emailAddress);
				this.state = 200;
				this.guiState = 3;
			}

			if (this.smUpload.state == RegistrationStateMachine_Upload.States.SUCCESS_WITH_ACCESS_LEVEL)
			{
				RegistrationData.SetRegistration(1, System.DateTime.Today, _GetMACAddress(), this.orderID, this.emailAddress);
				// Also stores the access level, tied to the machine value. DoFrame_SplashFadein
				// reads it back when it unlocks maps.
				RegistrationAccessLevel.SetAccessLevel(this.smUpload.accessLevel, _GetMACAddress());
				this.state = 200;
				this.guiState = 3;
			}
		}

		//	write temp registration
		else if (this.state == 102)
		{
			// Reached from the "Register Temporarily" button. It writes a type 0 registration with
			// no order ID or email. State stays 102 until the Play button on guiState 6 sets 1000.
			RegistrationData.SetRegistration(0, System.DateTime.Today, _GetMACAddress());
			this.guiState = 6;
		}

		//	show Provide Reg Code screen
		else if (this.state == 103)
		{
			// Reached from "Register Via Browser". It keeps the offline code screen shown until
			// OnGUI accepts a code and sets 104.
			this.guiState = 7;
		}

		//	write offline registration
		else if (this.state == 104)
		{
			// registrationDate was just filled by OnGUI from the accepted offline code, so the
			// stored date comes from the code and not from today.
			RegistrationData.SetRegistration(1, this.smUpload.registrationDate, _GetMACAddress(), this.orderID, this.emailAddress);
			this.state = 200;
			this.guiState = 3;
		}

		// else goto next screen
		else if (this.state == 200)
		{
		}

		//	----------	Fade After Register	--------------------------

		// else fade up, then go straight to main splash screen
		else if (this.state == 1000)
		{
			// read orderID and emailAddress
			RegistrationData.GetOrderIDAndEmailAddress(out this.orderID, out this.emailAddress);
			Debug.Log("stored order ID: " + this.orderID);
			Debug.Log("stored email address: " + this.emailAddress);

			//	is the expiration value shown?
			if ((! homeUser) && (GB.useRegistration) && RegistrationData.Exists() && (GB.gameVersion != GB.GameVersionEnum.FREE))
			{
				// Example: a stored date 45 days ahead gives 45, and a date 3 days in the past
				// gives -3. Home users, and builds without registration, never compute this, so
				// displayExpiration stays false for them.
				daysUntilExpired = (RegistrationData.GetRegistrationDate() -  System.DateTime.Today).Days;
				displayExpiration = true;
			}

			//	init
			this.guiState = 0;
			this.fadeState = 0;
			this.startTime = Time.time;

			// next state
			this.state += 1;
			// An expired subscription skips the normal fade (1001) and starts the extension flow
			// at 1200 instead.
			if ((displayExpiration) && (daysUntilExpired <= 0))
			{
				state = 1200;
			}
		}

		else if (this.state == 1001)
		{
			// Runs the fade every frame. Once fadeState reaches 3 nothing else changes here.
			this.DoFrame_SplashFadein();
		}

		//	----------	Click to Re-register	--------------------------

		//	start re-registering
		else if (this.state == 1100)
		{
			// Alpha 0 hides the splash texture while the registering screen is up. It also starts
			// a new fadeState 0 fade from transparent on the return to 1000.
			this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);

			this.guiState = 0;

			// read orderID and emailAddress
			RegistrationData.GetOrderIDAndEmailAddress(out this.orderID, out this.emailAddress);

			// go re-register
			RegistrationScreen_Registering.orderID = this.orderID;
			RegistrationScreen_Registering.emailAddress = this.emailAddress;
			// Re-registers with the stored order ID and email. State 1101 polls
			// RegistrationScreen_Registering for the outcome.
			RegistrationScreen_Registering.Begin(true);

			Debug.Log("re-registering with orderID: " + this.orderID + " and email: " + this.emailAddress);

			// next state
			this.state += 1;
		}

		//	wait for re-registration to complete
		else if (this.state == 1101)
		{
			// Waits for any terminal upload result, successful or not. Every one of them ends the
			// screen and returns to 1000, which reloads the stored data and recomputes
			// daysUntilExpired.
			this.smUpload.DoFrame(orderID, emailAddress);
			RegistrationStateMachine_Upload.States uploadState = RegistrationScreen_Registering.GetUploadState();

			if (
					(uploadState == RegistrationStateMachine_Upload.States.INVALIDINPUT) || 
					(uploadState == RegistrationStateMachine_Upload.States.PROBLEM) || 
					(uploadState == RegistrationStateMachine_Upload.States.TOOMANY) || 
					(uploadState == RegistrationStateMachine_Upload.States.NOMATCH) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_DATE) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_ACCESS_LEVEL)
				)
			{
				Debug.Log("re-registration result: " + uploadState.ToString());

				// Only a result that carries a date changes the stored registration date. Other
				// results keep the old date.
				if (uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_DATE)
				{
					// get date
					System.DateTime newDate = RegistrationScreen_Registering.GetRegistrationDate();

					Debug.Log("new registration date: " + newDate.ToString());

					// otherwise use old date and do nothing
					RegistrationData.SetRegistrationDate(newDate);
				}

				// continue past registration screen
				RegistrationScreen_Registering.End();

				// next state
				this.state = 1000;
			}
		}

		//	----------	Display Register	--------------------------

		//	start subscription period extension
		else if (this.state == 1200)
		{
			// The splash keeps fading while the extension screen starts. This call leaves
			// fadeState at 1 because state is still 1201 when the hold completes.
			this.DoFrame_SplashFadein();

			// read orderID and emailAddress
			RegistrationData.GetOrderIDAndEmailAddress(out this.orderID, out this.emailAddress);

			// go re-register
			RegistrationScreen_Registering.orderID = this.orderID;
			RegistrationScreen_Registering.emailAddress = this.emailAddress;
			RegistrationScreen_Registering.Begin(false);

			Debug.Log("re-registering with orderID: " + this.orderID + " and email: " + this.emailAddress);

			// next state
			this.state += 1;
		}

		//	wait for subscription period extension to complete
		else if (this.state == 1201)
		{
			// The fade keeps running during the wait, but the hold check in DoFrame_SplashFadein
			// never ends while state is 1201.
			this.DoFrame_SplashFadein();

			this.smUpload.DoFrame(orderID, emailAddress);
			RegistrationStateMachine_Upload.States uploadState = RegistrationScreen_Registering.GetUploadState();

			if (
					(uploadState == RegistrationStateMachine_Upload.States.INVALIDINPUT) || 
					(uploadState == RegistrationStateMachine_Upload.States.PROBLEM) || 
					(uploadState == RegistrationStateMachine_Upload.States.TOOMANY) || 
					(uploadState == RegistrationStateMachine_Upload.States.NOMATCH) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_DATE) || 
					(uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_ACCESS_LEVEL)
				)
			{
				// Same terminal handling as 1101, except that daysUntilExpired is recomputed here
				// and state moves past 1201 instead of back to 1000.
				Debug.Log("re-registration result: " + uploadState.ToString());

				if (uploadState == RegistrationStateMachine_Upload.States.SUCCESS_WITH_DATE)
				{
					// get date
					System.DateTime newDate = RegistrationScreen_Registering.GetRegistrationDate();

					Debug.Log("new registration date: " + newDate.ToString());

					// otherwise use old date and do nothing
					RegistrationData.SetRegistrationDate(newDate);
				}

				// continue past registration screen
				RegistrationScreen_Registering.End();

				// calculate new expiration day count
				this.daysUntilExpired = (RegistrationData.GetRegistrationDate() -  System.DateTime.Today).Days;

				// next state
				this.state += 1;
			}
		}
	}

	/// <summary>
	/// Draws the screen chosen by guiState. The checks are independent ifs, but only one value can
	/// match at a time. Buttons change state, guiState and smUpload.state directly, and Update acts
	/// on those changes in the next frame.
	/// </summary>
	public void OnGUI()
	{
		//	properly place GUI elements:	DorveRix Order ID: ___, email address: ___, Register Button, Quit Button
		//	Start screen

		if (this.guiState == 0)
		{
		}

		//	ask user for order ID and email address
		if (this.guiState == 1)
		{
			// format
			int rightEdge = 250;
			int topEdge = 70;

			//	set text box color for this screen
			GUISettings settings = GUI.skin.settings;
			settings.cursorColor = new Color (0.0f, 0.0f, 0.0f);
			GUI.skin.settings.cursorFlashSpeed = 0.75f;

			//	introduction labels
			if (uploadReason == 2)
			{
				// Reasons 2 and 3 use longer text and add 50 extra pixels. Example: the order ID
				// field sits at y = 70 + 50 + 50 + 20 + 30 = 220 for those reasons, and at 170
				// otherwise.
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"Your registration needs to be re-activated.\n\nPlease enter your Order ID number and\nemail address, and click the 'Register' button." ,
							guiStyle_TextLabel_Body);
				topEdge += 50;
			}

			else if (uploadReason == 3)
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"This copy of Timez Attack was\noriginally registered on another computer.\n\nTo register Timez Attack on this computer,\nplease enter your Order ID number and\nemail address, and click the 'Register' button.",
							guiStyle_TextLabel_Body);
				topEdge += 50;
			}

			else
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,100),
							"To unlock the paid version of Timez Attack,\nplease register your upgrade." ,
							guiStyle_TextLabel_Body);
			}
			topEdge += 50;

			// The IP line appears only after smIP has produced an address, which only non-home
			// machines request. Its 20 pixels are reserved either way.
			if (smIP.ipAddress != "")
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"Installation IP Address: " + smIP.ipAddress ,
							guiStyle_TextLabel_Body_Blue);
			}
			topEdge += 20;

			if (this.cantFindIDOrEmail)
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"Order ID and Email combination not recognized.\nPlease enter again." ,
							guiStyle_TextLabel_Body_Blue);
			}
			else if (this.badEntries)
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"Order ID and Email must be entered correctly!" ,
							guiStyle_TextLabel_Body_Blue);
			}
			topEdge += 30;

			//	input fields
			bool changed = false;

			// GUI.TextField returns the edited text on every GUI pass. Comparing it with the old
			// value detects typing, and the result is written back into the shared field.
			string tempOrderID = GUI.TextField(new Rect(rightEdge,topEdge,200,30), orderID, guiStyle_TextField);
			if (orderID != tempOrderID)
				changed = true;
			orderID = tempOrderID;

			GUI.Label(new Rect(rightEdge-200,topEdge-3,200,30), "DorveRix Order ID: ", guiStyle_RightJustifiedLabel);

			topEdge += 30;

			string tempEmailAddress = GUI.TextField(new Rect(rightEdge,topEdge,200,30), emailAddress, guiStyle_TextField);
			if (emailAddress != tempEmailAddress)
				changed = true;
			emailAddress = tempEmailAddress;

			GUI.Label(new Rect(rightEdge-200,topEdge-3,200,30), "Email Address: ", guiStyle_RightJustifiedLabel);

			// Any edit hides the error message as soon as the user starts correcting the entry.
			if (changed == true)
			{
				cantFindIDOrEmail = false;
				badEntries = false;
			}


			topEdge += 50;
			rightEdge += 100;

			//	buttons
			int b1x = 70;
			int b2x = 160;
			int by = 20;
			int dx = 20;
			int totalWidth = b1x+dx+b2x;

			// The two buttons are centred as one block: 70 + 20 + 160 = 250 wide. On a
			// 640-pixel-wide screen, Register starts at x 195 and the second button at 285.
			// Register only sets VALIDATE, and smUpload's DoFrame carries the request from there.
			if (GUI.Button(new Rect((float)(Screen.width/2)-totalWidth/2,topEdge,b1x,by), "Register", guiStyle_Buttons))
			{
				cantFindIDOrEmail = false;
				badEntries = false;
				smUpload.state = RegistrationStateMachine_Upload.States.VALIDATE;
			}

			// Skips registration for this run. It forces the FREE version and sends Update to the
			// fade in state 1000.
			if (GUI.Button(new Rect((float)(Screen.width/2)-totalWidth/2+b1x+dx,topEdge,b2x,by), "Later  (Play Free Version)", guiStyle_Buttons))
			{
				cantFindIDOrEmail = false;
				badEntries = false;
				GB.gameVersion = GB.GameVersionEnum.FREE;
				smUpload.state = RegistrationStateMachine_Upload.States.INACTIVE;
				state = 1000;
			}
		}

		//	informational while waiting for the registration upload
		if (this.guiState == 2)
		{
			int rightEdge = 250;
			int topEdge = 200;

			// Adds one dot every 1/7 second, up to six. Example: 0.5 s into a cycle gives 3.5, so
			// three dots show. Past 7.0 (one second) the cycle restarts.
			string s = "Registering";
			float flashSpeed = 7.0f;
			if (((Time.time - startTime_Waiting) * flashSpeed) > 1.0f)
			{
				s += " .";
			}
			if (((Time.time - startTime_Waiting) * flashSpeed) > 2.0f)
			{
				s += " .";
			}
			if (((Time.time - startTime_Waiting) * flashSpeed) > 3.0f)
			{
				s += " .";
			}
			if (((Time.time - startTime_Waiting) * flashSpeed) > 4.0f)
			{
				s += " .";
			}
			if (((Time.time - startTime_Waiting) * flashSpeed) > 5.0f)
			{
				s += " .";
			}
			if (((Time.time - startTime_Waiting) * flashSpeed) > 6.0f)
			{
				s += " .";
			}

			GUI.Label(new Rect(rightEdge,topEdge,200,100), s, guiStyle_TextLabel_Messages);

			// Resets the cycle only after the label has been drawn, so the dots return to zero on
			// the next pass.
			if (((Time.time - startTime_Waiting) * flashSpeed) > 7.0f)
			{
				this.startTime_Waiting = Time.time;
			}
		}

		//	registration successful screen
		if (this.guiState == 3)
		{
			int rightEdge = Screen.width/2 - 200;
			int topEdge = 150;

			// success label
			GUI.Label(new Rect(rightEdge,topEdge,400,100), 
						"Registration Successful!\nClick the 'Play' button to continue.",
						guiStyle_TextLabel_Title);
			topEdge += 100;
			rightEdge += 100;

			//	continue button goes to click to play
			{
				int by = 70;
				int dy = 20;
				// Play treats the registration as complete. It sets the FULL version, stops the
				// upload machine and starts the fade.
				if (GUI.Button(new Rect((float)(Screen.width/2)-by/2,topEdge,by,dy), "Play", guiStyle_Buttons))
				{
					GB.gameVersion = GB.GameVersionEnum.FULL;
					smUpload.state = RegistrationStateMachine_Upload.States.INACTIVE;
					state = 1000;
				}
			}
		}

		//	maximum activation count screen
		if (this.guiState == 4)
		{
			int rightEdge = Screen.width/2 - 200;
			int topEdge = 150;

			// activation count label
			GUI.Label(new Rect(rightEdge,topEdge,400,100), 
						"Your registration of Timez Attack has already\nreached the maximum activation count.",
						guiStyle_TextLabel_Title);
			topEdge += 100;
			rightEdge += 100;

			//	continue button goes to click to play
			{
				int by = 120;
				int dy = 20;
				// With the activation limit reached, the only way forward is the FREE version.
				if (GUI.Button(new Rect((float)(Screen.width/2)-by/2,topEdge,by,dy), "Play Free Version", guiStyle_Buttons))
				{
					GB.gameVersion = GB.GameVersionEnum.FREE;
					smUpload.state = RegistrationStateMachine_Upload.States.INACTIVE;
					state = 1000;
				}
			}
		}

		//	upload problem screen
		if (this.guiState == 5)
		{
			int totalWidth = 550;
			int rightEdge = Screen.width/2 - totalWidth/2;
			int topEdge = 150;

			if (homeUser)
			{
				GUI.Label(new Rect(rightEdge,topEdge,totalWidth,100), 
							"Timez Attack could not connect to the Internet.\nWould you like to try again or use a temporary registration?",
							guiStyle_TextLabel_Title);
			}
			else
			{
				GUI.Label(new Rect(rightEdge,topEdge,totalWidth,100), 
							"Timez Attack could not connect to the Internet.\nWould you like to try again or register via a web browser?",
							guiStyle_TextLabel_Title);
			}
			topEdge += 120;
			rightEdge += 100;

			//	buttons
			int b1x = 80;
			int b2x = 140;
			int b3x = 70;
			int by = 20;
			int dx = 20;
			
			
			// The three buttons form one centred row, 80 + 20 + 140 + 20 + 70 = 330 wide. On a
			// 640-pixel-wide screen they start at x 155, 255 and 415.
			int totalNetWidth = b1x+dx+b2x+dx+b3x;
			int start1x = Screen.width/2 - totalNetWidth/2;
			int start2x = start1x + b1x + dx;
			int start3x = start2x + b2x + dx;

			if (GUI.Button(new Rect((float)(start1x),topEdge,b1x,by), "Try Again", guiStyle_Buttons))
			{
				cantFindIDOrEmail = false;
				badEntries = false;
				guiState = 1;
				smUpload.state = RegistrationStateMachine_Upload.States.USERINPUT;
			}

			string buttonLabel = "Register Temporarily";
			if (!homeUser)
			{
				buttonLabel = "Register Via Browser";
			}

			// The same button does different things. Home users go to state 102, a temporary
			// registration. Other users go to state 103, the offline code screen, and a browser
			// opens.
			if (GUI.Button(new Rect((float)(start2x),topEdge,b2x,by), buttonLabel, guiStyle_Buttons))
			{
				cantFindIDOrEmail = false;
				badEntries = false;
				if (homeUser)
				{
					this.state = 102;
				}
				else
				{
					state = 103;

					//	launch web browser with offline registration website
					string tempEmail = orderID + emailAddress + _GetMACAddress() + "REGISTRATION_SALT";
					// This hash is built from the same inputs as tempHash1 in the offline check. A
					// code issued for this request only validates for this order ID, email and
					// machine value.
					string tempHash = GetMD5Hash(tempEmail);
					string openUrl = "http://www.dorverix.example/GetRegistrationCode.php?OrderID=" + orderID + "&EmailAddress=" 
										+ WWW.EscapeURL(emailAddress) + "&RegistrationRequestCode=" + WWW.EscapeURL(tempHash);
					Application.OpenURL(openUrl);
				}
				// Runs for both branches. Update then replaces guiState with 6 or 7 on the next
				// frame, because of state 102 or 103.
				guiState = 1;
				smUpload.state = RegistrationStateMachine_Upload.States.USERINPUT;
			}

			if (GUI.Button(new Rect((float)(start3x),topEdge,b1x,by), "Quit", guiStyle_Buttons))
			{
				Application.Quit();
			}
		}

		//	temporary registration confirmation
		if (this.guiState == 6)
		{
			int rightEdge = Screen.width/2 - 250;
			int topEdge = 150;

			// success label
			bool beforeAugust = ((System.DateTime.Today.Year <= 2010) && (System.DateTime.Today.Month < 9));
			// Exactly the negation of state 0's "too late" test. It decides both the message shown
			// and whether Play grants FULL or FREE.
			if (beforeAugust)
			{
				GUI.Label(new Rect(rightEdge,topEdge,500,100), 
							"Timez Attack is temporarily registered until August 2010,\nafter which it will need to be permanently registered.\nClick the 'Play' button to continue.",
							guiStyle_TextLabel_Title);
			}
			else
			{
				GUI.Label(new Rect(rightEdge,topEdge,500,100), 
							"It's too late to temporarily register.\nTimez Attack can only be played in 'Free' mode.\nClick the 'Play' button to continue.",
							guiStyle_TextLabel_Title);
			}
			topEdge += 130;
			rightEdge += 100;

			//	continue button goes to click to play
			{
				int by = 70;
				int dy = 20;
				if (GUI.Button(new Rect((float)(Screen.width/2)-by/2,topEdge,by,dy), "Play", guiStyle_Buttons))
				{
					// FREE is the default and is upgraded to FULL only before the cutoff. The
					// registration itself was already written in state 102.
					GB.gameVersion = GB.GameVersionEnum.FREE;
					if (beforeAugust)
					{
						GB.gameVersion = GB.GameVersionEnum.FULL;
					}
					smUpload.state = RegistrationStateMachine_Upload.States.INACTIVE;
					state = 1000;
				}
			}
		}

		//	ask user for registration code
		if (this.guiState == 7)
		{
			// format
			int rightEdge = 250;
			int topEdge = 100;

			//	set text box color for this screen
			GUISettings settings = GUI.skin.settings;
			settings.cursorColor = new Color (0.0f, 0.0f, 0.0f);
			GUI.skin.settings.cursorFlashSpeed = 0.75f;

			//	introduction labels
			GUI.Label(new Rect((float)(Screen.width/2)-200,(float)topEdge,400,400),
						"Please call or email DorveRix to receive\nyour offline registration code." ,
						guiStyle_TextLabel_Title);

			topEdge += 100;

			if (this.registrationCodeNotValid)
			{
				GUI.Label(new Rect((float)(Screen.width/2)-150,(float)topEdge,300,400),
							"Registration code not recognized.\nPlease enter again." ,
							guiStyle_TextLabel_Body_Blue);
			}

			topEdge += 40;

			//	input fields
			bool changed = false;

			string tempRegistrationCode = GUI.TextField(new Rect(rightEdge,topEdge,200,30), registrationCode, guiStyle_TextField);
			if (registrationCode != tempRegistrationCode)
				changed = true;
			registrationCode = tempRegistrationCode;

			GUI.Label(new Rect(rightEdge-200,topEdge-3,200,30), "Registration Code: ", guiStyle_RightJustifiedLabel);

			if (changed == true)
			{
				registrationCodeNotValid = false;
			}


			topEdge += 50;
			rightEdge += 100;

			//	buttons
			int b1x = 140;
			int b2x = 70;
			int by = 20;
			int dx = 20;
			int totalWidth = b1x+dx+b2x;

			// start from email, offline registration need MAC address and order ID & email address
			if (GUI.Button(new Rect((float)(Screen.width/2)-totalWidth/2,topEdge,b1x,by), "Register Offline", guiStyle_Buttons))
			{
				registrationCodeNotValid = false;
				// Codes shorter than 16 characters are rejected before any hashing. The last 6
				// characters are the checksum, so a valid code has at least 10 leading characters.
				if (registrationCode.Length < 16)
				{
					registrationCodeNotValid = true;
				}
				else
				{
					//	generate registration code hash
					string tempEmail = orderID + emailAddress + _GetMACAddress() + "REGISTRATION_SALT";
					// Same request hash that was sent to the browser page, rebuilt from the
					// current order ID, email and machine value.
					string tempHash1 = GetMD5Hash(tempEmail);

					//	split the offline registration code into its two parts, a timestamp and a checksum
					string tempCode1 = registrationCode.Substring(0, registrationCode.Length-6);
					// Example: a 16-character code splits into its first 10 characters (tempCode1)
					// and its last 6 (tempCode2).
					string tempCode2 = registrationCode.Substring(tempCode1.Length, registrationCode.Length-tempCode1.Length);

					//	generate confirmation hash
					string tempEmail2 = tempHash1 + tempCode1 + "CONFIRMATION_SALT";
					// The first part is tied to the request hash. The comparison below is
					// case-sensitive against lowercase hex, so the checksum has to be entered in
					// lowercase.
					string tempHash2 = GetMD5Hash(tempEmail2);

					//	compare the first 6 chars of new confirmation hash to offline registration code's checksum 
					if (tempHash2.Substring(0, 6) == tempCode2)
					{
						//	calculate new registration date
						this.smUpload.registrationDate = System.DateTime.Today;
						// The first part is read as seconds after 1970-01-01 00:00. Example: 86400
						// gives one day after the epoch. Setting state 104 lets Update store this
						// date.
						double secondsOffEpoch = System.Convert.ToDouble(tempCode1);
						this.smUpload.registrationDate = (new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(secondsOffEpoch);

						//	success!  save registration
						state = 104;
					}
					else
					{
						registrationCodeNotValid = true;
					}
				}
			}

			if (GUI.Button(new Rect((float)(Screen.width/2)-totalWidth/2+b1x+dx,topEdge,b2x,by), "Quit", guiStyle_Buttons))
			{
				Application.Quit();
			}
		}

		//	----------	Display Register	--------------------------

		//	display register
		if (this.guiState == 100)
		{
			//	number of days expired indicator
			if (daysUntilExpired > 0)
			{
				// Layout is fixed in pixels, not tied to the screen size. The label ends 5 pixels
				// left of x 495, where the day count starts. Counts of 30 or fewer use the red
				// style.
				int textEdgeX = 495;
				int textTopY = 352;
				string s2 = "Subscription days left: ";
				{
					GUI.Label(new Rect((float)(textEdgeX-400-5),(float)textTopY,400,100), s2, guiStyle_DisplayExpiration);
				}

				if (daysUntilExpired > 30)
				{
					GUI.Label(new Rect((float)textEdgeX,(float)textTopY,400,100), daysUntilExpired.ToString(), guiStyle_DisplayExpiration_Rgt);
				}
				else
				{
					GUI.Label(new Rect((float)textEdgeX,(float)textTopY,400,100), daysUntilExpired.ToString(), guiStyle_DisplayExpiration_Red);
				}


				//	detect mouse click on 'register' hot-spot

				int px = 490;		// text left edge pixel
				int py = 349;		// text top edge pixel
				int mx = 30;		// button/text width
				int my = 15;

				// convert home relative py value to screen top relative value
				int havgy = Screen.height - py;

				//	is mouse over 'register' text?
				Vector3 mousePos = Input.mousePosition;
				// Input.mousePosition counts y from the bottom, so havgy flips py to that origin.
				// Example: on a screen 480 high, havgy is 131, and a hit needs x from 490 to 520
				// and y from 116 to 131.
				bool found = true;
				if (mousePos.x < px)
					found = false;

				if (mousePos.x > px + mx)
					found = false;

				if (mousePos.y < havgy - my)
					found = false;

				if (mousePos.y > havgy)
					found = false;

				// Only the frame when the button is pressed counts. State 1100 then starts
				// re-registration in Update.
				if ((found) && (Input.GetMouseButtonDown(0)))
					this.state = 1100;
			}


			//	subscription has expired
			else
			{
				int textEdgeX = 495;
				int textTopY = 352;
				string s2 = "Subscription expired";
				{
					GUI.Label(new Rect((float)(textEdgeX-65),(float)textTopY,400,100), s2, guiStyle_DisplayExpiration_Red);
				}
			}
		}
	}

	//	generate an md5 sum on a string and turn into hex
	protected string GetMD5Hash(string input)
	{
		// Hashes the UTF-8 bytes of the input. The 16-byte digest becomes 32 lowercase hex
		// characters, which the offline checksum and the browser request both rely on.
		MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
		bs = x.ComputeHash(bs);
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		foreach (byte b in bs)
		{
			// "x2" writes each byte as exactly two hex digits, including a leading zero, so the
			// output length stays fixed.
			s.Append(b.ToString("x2").ToLower());
		}
		string password = s.ToString();
		return password;
	}

	/// <summary>
	/// Called once per frame from states 1001, 1200 and 1201. It advances fadeState through fade in
	/// (0), hold (1), fade out (2) and done (3), timing each phase from startTime. It also fades
	/// the expiration text styles along with the splash texture. When the fade out ends, it sets
	/// the map flags and loads "Shell".
	/// </summary>
	protected void DoFrame_SplashFadein()
	{
		Color shadowColor = new Color(20.0f/255.0f, 35.0f/255.0f, 20.0f/255.0f, 1.0f);
		Color displayColor = new Color(192.0f/255.0f, 0.0f/255.0f, 0.0f/255.0f, 1.0f);

		// Reloads "Shell" on every call while GB.online is set, before any fade step runs.
		if (GB.online)
			Application.LoadLevel("Shell");

		// fade in
		if (fadeState == 0)
		{
			// Example: 0.375 s into the phase gives t = 0.5, so the texture alpha is 0.25 and the
			// text alpha 0.5. The clamp makes the next phase start exactly when t reaches 1.
			float t = (Time.time - startTime)/0.75f;
			if (t < 0.0f)
				t = 0.0f;
			if (t > 1.0f)
				t = 1.0f;

			this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, t*0.5f);
			shadowColor.a = t;
			displayColor.a = t;
			guiStyle_DisplayExpiration.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Rgt.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Red.normal.textColor = displayColor;

			if (t == 1.0f)
			{
				startTime = Time.time;
				fadeState = 1;
			}
		}

		// stay on this screen for a while
		if (fadeState == 1)
		{
			// The hold lasts 1 s. It lasts 2 s when the expiration is shown, and 4 s when 30 or
			// fewer days remain. The later assignments override the earlier ones.
			float t = (Time.time - startTime)/1.0f;
			if (displayExpiration)
			{
				t = (Time.time - startTime)/2.0f;
			}
			if ((displayExpiration) && (daysUntilExpired <= 30))
			{
				t = (Time.time - startTime)/4.0f;
			}
			if (t < 0.0f)
				t = 0.0f;
			if (t > 1.0f)
				t = 1.0f;

			this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			shadowColor.a = 1.0f;
			displayColor.a = 1.0f;
			guiStyle_DisplayExpiration.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Rgt.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Red.normal.textColor = displayColor;

			//	if we're in general re-reg mode, and continuing after registration success, then it's time to load the shell map
			if ((t == 1.0f) && (state != 1201))
			{
				// Waiting in state 1201 keeps the splash in this phase until the extension result
				// arrives.
				startTime = Time.time;
				fadeState = 2;
			}
		}

		// fade out
		if (fadeState == 2)
		{
			// Runs the fade-in backwards. t starts at 1 and reaches 0 after 0.75 s, and only then
			// are the map flags set.
			float t = 1.0f - (Time.time - startTime)/0.75f;
			if (t < 0.0f)
				t = 0.0f;
			if (t > 1.0f)
				t = 1.0f;

			this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, t*0.5f);
			shadowColor.a = t;
			displayColor.a = t;
			guiStyle_DisplayExpiration.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Rgt.normal.textColor = shadowColor;
			guiStyle_DisplayExpiration_Red.normal.textColor = displayColor;

			if (t == 0.0f)
			{
				// Default grants Machine, Lava and Ruins. FREE clears all four. An access level
				// file replaces both, and the debug flags override everything.
				GB.canPlay_Machine = true;
				GB.canPlay_Lava = true;
				GB.canPlay_Ruins = true;
				GB.canPlay_RockTower = false;
				
				if (GB.gameVersion == GB.GameVersionEnum.FREE)
				{
					GB.canPlay_Machine = false;
					GB.canPlay_Lava = false;
					GB.canPlay_Ruins = false;
					GB.canPlay_RockTower = false;
				}

				// When the file exists, every map starts locked, and only a well-formed access
				// string unlocks any of them.
				if (RegistrationAccessLevel.Exists())
				{
					GB.canPlay_Machine = false;
					GB.canPlay_Lava = false;
					GB.canPlay_Ruins = false;
					GB.canPlay_RockTower = false;


					string tempAL = RegistrationAccessLevel.GetAccessLevel(_GetMACAddress());

					// The string must be at least 6 characters and start with 'a'. Character 1 is
					// not read. Characters 2 to 5 unlock Machine, Lava, Ruins and RockTower in
					// that order. Example: "a01010" unlocks Lava and RockTower.
					if ((tempAL.Length >= 6) && (tempAL[0] == 'a'))
					{
						if (tempAL[2] == '1')
						{
							GB.canPlay_Machine = true;
						}
						if (tempAL[3] == '1')
						{
							GB.canPlay_Lava = true;
						}
						if (tempAL[4] == '1')
						{
							GB.canPlay_Ruins = true;
						}
						if (tempAL[5] == '1')
						{
							GB.canPlay_RockTower = true;
						}
					}
				}

				//	debug enable all maps!
				if ((GB.debugBuild) && (GB.enablePlayOnAllLevelsForDebugging))
				{
					// Applied last, so it overrides the FREE version and any access level.
					GB.canPlay_Machine = true;
					GB.canPlay_Lava = true;
					GB.canPlay_Ruins = true;
					GB.canPlay_RockTower = true;
				}

				Application.LoadLevel("Shell");
				fadeState = 3;
			}
		}

		if (fadeState == 3)
		{
			//	do nothing.  don't want to make any changes when reloading Shell map
		}

		// The overlay follows displayExpiration. Setting guiState here on every call replaces any
		// other screen while the fade runs.
		if ((displayExpiration) && (fadeState >= 0) && (fadeState <= 3))
		{
			guiState = 100;
		}
		else
		{
			guiState = 0;
		}
	}
}
