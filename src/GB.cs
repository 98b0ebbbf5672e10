using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

public class GB : MonoBehaviour
{
	public static bool debugBuild=false;					// prototype
	public static bool newRecycle=true;						// prototype
	public static bool levelWarping=false;					// prototype
	
	public static bool useRegistration=true;				// final
	public static bool enablePlayOnAllLevelsForDebugging=false;	// final
	public static bool useRuins=true;						// final
	public static bool skipToRuins=false;					// final
	public static bool skipToRockTower=false;				// final
	
	public static bool horizontalTimeserOnRight=true;	// final

	public static bool installBuild=false;					// final
	public static bool beta=true;							// final
	public static bool cellBeta=false;						// final
	public static bool callHome=true;						// final
	public static bool controlFPS=true;						// final
	public static bool testHardware=true;					// final

	public static ArrayList windowDestroy;

	//	Free/Pilot versions
	//	Non-Free <-> Free <-> Pilot controls found in ShellControl_script.InitiateShell.  
	//  Make sure that the appropriate title art gets "included in the build";
	//	Ensure that Free mode is fully functional regardless of expiration date
	//	Ensure that Free versions can only access Free worlds
	//	Ensure Free versions are separate from main upload folder
	//  Set onlineFree to = true
	//  Select From Available Levels to begin: /Scenes/Timesers/ from world Free
	public static bool onlineFree=true;				// reset 
	public static bool skipShell=true;				// reset 
	public static string startWorld							= "";							// reset 
		
	public static int GBCurrentBasket						= 0;					// do not reset -- stores the current basket the player has last entered.
	public static bool online								= false;
	public static bool updateFile							= true;					// do not reset 
	public static bool enableSkipping						= false;				// reset 
	public static bool pingHome								= true;					// do not reset 
	public static bool currentTimeserWasSkippedTo,ND;
	
	public static float prevRealTime						=0;						// do not reset 
	public static bool ruinsShrinking						=false; 				// reset 
	public static bool playedWaaah							=false; 				// do not reset
	public static bool ruinsBasketBoss						=false; 				// do not reset
	public static bool isInitialized						=false;
	public static bool newCell								=true;
	public static bool canPlay_Machine						=false;
	public static bool canPlay_Lava							=false;						
	public static bool canPlay_Ruins						=false;
	public static bool canPlay_RockTower					=false;

	// time 
	public static TATime Time;	
		
	// debug functions and variables
	private static GameObject              debugTextGameObject		= null;	
	private static int 					   numDebugStrings          = 24;
	private static string[]                debugStrings;
	public  static int 					   sdebugIdx 				= 0 ;
		
	public  static GameModeEnum            gameMode                 = GameModeEnum.GM_UNKNOWN;		
	public  static GameObject		       scratchWrapper			= null;

	// Scratch player retrace variables
	public  static Vector3				   retracePosition			= Vector3.zero;
	public  static Quaternion			   retraceRotation			= Quaternion.identity; 
		
	// materials
	public        Material                 torchCoverMaterial		= null; 

	// explosion prefab
	public GameObject explosionPrefab;
	public static GameObject explosionPrefab_s;
	
	// game state and mode
	public static bool                     noUpdate          	= true;

	// prefab for shell font scale
	public static Vector3				   shellFontScale   		= new Vector3(0.75f, 0.75f, 0.75f);

	// ui button size (same as used in teh xml files)
	public static int                      buttonW    				= 128;
	public static int                      buttonH					= 32;

	// cache the game object that you start up on, so it is easy to access all the main game controlls (from all around the code!)
	public static GameObject gameBrain;
	public static GB         gameBrainScript;
	
	public enum GameModeEnum
	{
		GM_UNKNOWN          = 0,
		GM_SHELL            = 1,
		GM_RUNNING_FWD      = 2,
		GM_RUNNING_BCK      = 3,
		GM_WALKING          = 4,
		GM_JUMPING          = 5,
		GM_COLLECTING       = 6,
		GM_STANDING         = 7,
		GM_QUITTING_CREDITS = 8
	};

	public enum  GameModeMusicEnum            { NONE=0, SHELL=1, WALKING=2, COLLECTING=3, BOSSBATTLE=4, FINALBOSSPREP=5, FINALBOSSBATTLE=6 };
	public static GameModeMusicEnum CurrentGameModeMusic = GameModeMusicEnum.NONE;
		
	// Audio Objects - These objects live throughout the game and play various functions :
	// ASObject1/2 play the ambience sound for a given level.
	public static GameObject ASObject1,ASObject2;	
	public static GameObject ASObjectM1,ASObjectM2,ASObjectM3,ASObjectM4,ASObjectM5;	
	public static GameObject ASObjectL1,ASObjectL2,ASObjectL3;	

	//////////////////////////////////////////////////////////////////////////////////////////

	// misc shell variables

	public static int pseudoUniqueID					=0;					// increments by 1/2 second each time it is accessed.

	protected int     screenCaptureMode					=0;					// for tracking input to control screen caputres.
	protected int     radeon7500Mode					=0;					// for tracking input to control turning on and off the radeon hack. 
	protected float	  radeon7500StartTime				= 0.0f;				// (cont) keeps track of either glut!=null or vendorRadeon7500OGL=true.
	protected float	  radeon7500Factor					= 0.0f;				// (cont) keeps track of either glut!=null or vendorRadeon7500OGL=true.
	protected float	  onlineMessageFileSaveStartTime	= 0.0f;

	[DllImport("HProfiler")] extern static float HProfile_VRAMInMB();
	[DllImport("HProfiler")] extern static float HProfile_CPUSpeedInGHz();
	[DllImport("HProfiler")] extern static string HProfile_MachineName();
	[DllImport("HProfiler")] extern static string HProfile_MachineModel();
	[DllImport("HProfiler")] extern static string HProfile_MachineArch();
	[DllImport("HProfiler")] extern static int HProfile_NumCPUs();
	[DllImport("HProfiler")] extern static float HProfile_MemoryInGB();
	[DllImport("HProfiler")] extern static string HProfile_OS();

	public static bool         writeAccessAbort=false;
	public static string	   writeAccessAbortString="";

	public static bool performHardwareTest		=false;				
	public static int  performIntroSplash		=0;		
	public static int  performExitSplash		=0;			
	public static bool performShell				=false;				
	public static bool performInGameLoop		=false;
	
	public static AudioClip escapeSound_s;

	public static bool escPressedThisFrame=false;
	public static bool deletePressedThisFrame=false;
	public static bool returnPressedThisFrame=false;
	public static bool spacePressedThisFrame=false;

	public static bool preShellHintState=false;
	
	public static int exitSplashHasBeenRaisedNFrames=0;
	
	//Initialize Bools for statistics recording.
	public static bool p1,p2,p3;
	public static bool d1,d2,d3,d4,d5;	public static bool m1,m2,m3,m4,m5;    public static bool l1,l2,l3,l4,l5;
	public static float fpsTotal,fpsMin,fpsMax,framesTotal,fpsCellStart,fpsDungeonFall;
	public static string resolutionAtDungeonFall;

	public static int lowestIncompleteTimeserForWindowsBetaUpload = -1;

	public static GameVersionEnum gameVersion = GameVersionEnum.FULL;

	public enum GameVersionEnum   
	{ 
		FULL    = 0,  //Includes Timesers 1-12
		PILOT   = 1,  //Includes Cell and timesers 1-3.
		FREE    = 2   //Includes Cell and timesers 1-2, plus that 20% level. 
	};
		
	public void Awake() 
	{
		isInitialized = true;
		
		windowDestroy = new ArrayList();
		// debug text
			debugTextGameObject                                 = GameObject.Find("DebugText");
			debugTextGameObject.transform.localPosition         = new Vector3(0, 0, 900);
			// The offset is scaled from a 480-pixel reference height. Example: at 960 pixels high,
			// (60,400) becomes (120,800). It is set again after the resolution request below,
			// because Screen.height may differ by then.
			debugTextGameObject.guiText.pixelOffset             = new Vector2(60,400) * (Screen.height / 480.0f);
			debugTextGameObject.guiText.text = "";
		
			debugStrings                                        = new string[numDebugStrings];
			for(int i=0; i<debugStrings.Length; i++) debugStrings[i]="";
			SDebugClear();
		
		noUpdate = true;
		
		Time = new TATime();
		Time.time = UnityEngine.Time.time;
		
		// initialize startup scripts 
		TAWindowBase.SynchronousAwake();
		ShellControl_script.SynchronousAwake();
		writeAccessAbort=false;
		FileIO_script.SynchronousAwake();
		ScoreControl_script.SynchronousAwake();
		
		// Pinging stays on only when the stored ping mode is exactly 1.
		pingHome=(FileIO_script.GetPingModeOnFile()!=1) ? false : true;
		
		GameResolutions_script.initialDesktopResolution = Screen.currentResolution;
		FileIO_script.GetCurrentOptions().aspect = GameResolutions_script.IsMonitorWidescreen() ? 1 : 0;
		// Set to best resolution.
		bool wideScreenMonitorStatus = GameResolutions_script.IsMonitorWidescreen();
		int resWidth = GameResolutions_script.GetResolution(0, wideScreenMonitorStatus).width;
		int resHeight = GameResolutions_script.GetResolution(0, wideScreenMonitorStatus).height;
		Screen.SetResolution(resWidth, resHeight, true);
		ShellControl_script.ResetShellTransform();
		FileIO_script.GetCurrentOptions().resX = resWidth;
		FileIO_script.GetCurrentOptions().resY = resHeight;
		FileIO_script.GetCurrentOptions().window = 0;
		
		// debug text
		debugTextGameObject.guiText.pixelOffset             = new Vector2(60,400) * (Screen.height / 480.0f);
		
		// store a static reference to ourself so all other scripts can access any state variables they need...
		gameBrain = this.gameObject;
		// Other scripts reach this controller through these statics, so Awake must run before they
		// use them.
		gameBrainScript = (GB)this.gameObject.GetComponent(typeof(GB));
			
		// make these objects persistent so there is only 1 in the scene when we return from the combat sequence
		//  also allows us access to all these objects from all other levels...
		DontDestroyOnLoad(this.gameObject);
		DontDestroyOnLoad(GameObject.Find("DebugText")); 
		
		DontDestroyOnLoad(GameObject.Find("TAWinPrototypes"));        

		DontDestroyOnLoad(GameObject.Find("Jukebox"));

		gameMode = GameModeEnum.GM_UNKNOWN;
		
		// Hide cursor
		if(!debugBuild)
		{
			Screen.showCursor=false;
		}
		
		ShellWindows_script.SynchronizedAwake();
		escapeSound_s    = WA.S.escapeAsset;

		// begin automatic startup sequence..
		performHardwareTest			= true;
		performIntroSplash			= 0;		
		performExitSplash			= 0;	
		performShell				= false;
		performInGameLoop			= false;
		ShellControl_script.LowerShell(false,true);
		currentTimeserWasSkippedTo = true;
		LoadExtraASObjects();
		Shader.SetGlobalFloat("_BossShadowFactor",1.0f);
		Shader.SetGlobalFloat("_Radeon7500Factor",0.0f);

		exitSplashHasBeenRaisedNFrames = 0;

		// In debug builds with skipShell set, the startup sequence is bypassed and the first saved
		// game starts at once.
		if( debugBuild && skipShell )                   
		{
			performHardwareTest  				= false;
			performIntroSplash  				= 0;
			performExitSplash  			        = 0;
			performShell						= false;
			performInGameLoop					= true;

			string text = ShellControl_script.SavedGamesFinalText[0].guiText.text;
			ShellControl_script.SelectedGameText.guiText.text = text;
			ShellControl_script.BeginHomeGame(ShellControl_script.SelectedGameText.guiText.text);
			ShellControl_script.TerminateShell(true);
		}

		explosionPrefab_s = explosionPrefab;
		AudioListener.volume = 1.0f;
		
		screenCaptureMode = 0;		
		radeon7500Mode = 0;
		radeon7500StartTime = 0.0f;
		radeon7500Factor	 = 0.0f;
		onlineMessageFileSaveStartTime = Time.time;
	}
		
		
	// Update is called once per frame
	public void Update () 
	{	
		// Time 
		if(!ShellControl_script.ShellFrame.active && !ShellControl_script.ShellTop.active)
		{
			Time.time += UnityEngine.Time.deltaTime;
		}
		
		for(int i=0; i<windowDestroy.Count; i++)
		{
			Destroy( ((TextureWindow)windowDestroy[i]).obj );
		}	
		
		if(!ShellControl_script.ShellFrame.active && !ShellControl_script.ShellTop.active)
		{
			ShellControl_script.ShellBase.active = false;
		}
		ShellControl_script.ShellBase.transform.localPosition = new Vector3(0,0,-50);
		
		// These flags are cleared and set once per frame so other scripts can read key presses
		// through this class for the rest of the frame. F1 counts as escape.
		escPressedThisFrame = false;
		deletePressedThisFrame = false;
		returnPressedThisFrame = false;
		spacePressedThisFrame = false;
		if(Input.GetKeyDown("escape"))  escPressedThisFrame = true;
		if(Input.GetKeyDown("f1"))      escPressedThisFrame = true;
		if(Input.GetKeyDown("space"))
		{
			spacePressedThisFrame = true;
		}
		if(Input.GetKeyDown("delete"))
		{
			deletePressedThisFrame = true;
		}
		if(Input.GetKeyDown("return"))
		{
			returnPressedThisFrame = true;
		}

		// If any object sets writeAbort, we currently just shutdown the shell with an error message.
		// We may need to expand this to a more robust shutdown or other recovery. 
		if(writeAccessAbort)
		{
			ShellControl_script.TerminateShell(true);
			TAWindowBase.RaiseWriteAccessAbort(writeAccessAbortString);
		}
		
		// IntroSplash
		if(performIntroSplash>0)
		{
			// The intro splash value is 0 when idle, 1 to raise the splash on this frame, and 2
			// while waiting for it to close. The value 2 stops the splash from being raised again
			// each frame.
			if(performIntroSplash==1)
			{
				TAWindowBase.RaiseIntroSplash();
				CurrentGameModeMusic = GameModeMusicEnum.SHELL;
			}
			performIntroSplash=2;
			if(!TAWindowBase.isActiveIntroSplash)
			{
				performIntroSplash=0;
				performShell=true;
			
				if(online)
				{
					ShellControl_script.RaiseShellCover();
				}
				else
				{
					ShellControl_script.InitiateShell(true);
					ShellControl_script.RaiseTutorial();
				}
			}
		}
		
		// ExitSplash
		if(performExitSplash>0)
		{
			// The exit splash uses the same 0/1/2 states as the intro splash. Keys dismiss it at
			// once, but a mouse click counts only after more than two frames. This keeps a click
			// made on the frame it opened from quitting straight away.
			if(performExitSplash==1)
			{
				TAWindowBase.RaiseExitSplash();
			}
			performExitSplash=2;
			exitSplashHasBeenRaisedNFrames++;
			if(!TAWindowBase.isActiveExitSplash || escPressedThisFrame || spacePressedThisFrame || returnPressedThisFrame
			  || (Input.GetMouseButtonDown(0) && (exitSplashHasBeenRaisedNFrames>2)))
			{
				performExitSplash=0;
				Application.Quit();
			}
		}
	  
	    // Any key press kills the intro splash
		if(performIntroSplash>0 && !performHardwareTest)
		{
			if(escPressedThisFrame || spacePressedThisFrame || returnPressedThisFrame || Input.GetMouseButtonDown(0))
			{
				
				audio.clip = WA.S.buttonPress3Asset; if(audio.isPlaying) audio.Stop(); audio.Play();		
				TAWindowBase.LowerIntroSplash();
				performIntroSplash=0;
				performShell=true;
				if(online)
				{
					ShellControl_script.RaiseShellCover();
				}
				else
				{
					ShellControl_script.InitiateShell(true);
					ShellControl_script.RaiseTutorial();
				}
			}
		}
		
		// Hardware Test
		if(performHardwareTest && !writeAccessAbort)
		{
			if(testHardware == true)
			{
				ShellControl_script.ShellHardwareTest.active = true;
				GameObject obj = ShellControl_script.Shell;
				// The 640x480 test image is offset against the shell's position so it lines up
				// with the shell's origin.
				Rect pixelInset = new Rect(-obj.transform.position.x, 
										   -obj.transform.position.y, 
										   640, 
										   480);
				GB.GUIT(ShellControl_script.ShellHardwareTest).pixelInset = pixelInset;
				ShellControl_script.ShellHardwareTestText1.active = true;
				ShellControl_script.ShellHardwareTestText2.active = true;
				ShellControl_script.ShellHardwareTestText1.guiText.text = "Testing Hardware Performance...";
				ShellControl_script.ShellHardwareTestText2.guiText.text = "(about 30 seconds)";
				ShellControl_script.ShellHardwareTestText1.guiText.pixelOffset  = new Vector2(320, 240);
				ShellControl_script.ShellHardwareTestText2.guiText.pixelOffset  = new Vector2(320, 205);
			}
			// The intro splash starts only after the hardware test reports done. When
			// writeAccessAbort is set, the startup sequence stops here.
			if(HardwareTest_script.doneWithHardwareTest)
			{
				performHardwareTest=false;
				ShellControl_script.ShellHardwareTest.active = false;
				ShellControl_script.ShellHardwareTestText1.active = false;
				ShellControl_script.ShellHardwareTestText2.active = false;
				performIntroSplash=1;
			}
		}
		 
		// upkeep of game object, matching position and rotation with camera
		if(Camera.main)
		{
			transform.position = Camera.main.transform.position;
			transform.rotation = Camera.main.transform.rotation;
		}
		
		
		// windowed mode toggle.
		if(Input.GetKeyDown("tab"))
		{
			if( Input.GetKey("left cmd") || Input.GetKey("right cmd") )
			{
				// We can toggle either by the checkbox in options or with this key.
				OptionsSlider_script.ForceWindowMode(false);
			}
		}
		
		// FPS Toggle
		if(Input.GetKeyDown("g"))
		{
			if(FileIO_script.GameInPlay())
			{		
				GameFPSCounter_script.ToggleFPSDisplay();
			}
		}		
		
		if(performShell || performInGameLoop)
		{
			// shell escape esc function
			if(escPressedThisFrame)
			{
				// Escape does nothing while a checkpoint window is up. Otherwise it toggles the
				// shell during play, saves the hint state when the shell opens, and restores that
				// state when the shell closes.
				if(!TAWindowBase.isActiveCheckpoint)
				{
					audio.clip = escapeSound_s; if(audio.isPlaying) audio.Stop(); audio.Play();				

					if(FileIO_script.GameInPlay()) 
					{
						if(ShellControl_script.ShellTop.active)
						{
							ShellControl_script.TerminateShell(false);
							ToggleHints(preShellHintState);
							noUpdate = false;
							if(ND) SSDebug("15");
						}
						else
						{
							TAWindowBase.LowerAdjustBrightness(false);						
							
							preShellHintState = TAWindowBase.isActiveHintsDlg;
							ToggleHints(false);
							ShellControl_script.InitiateShell(false);
							noUpdate = true;
						}
					}
				}
			}
		}
		
		// general event, hint toggle..
		if(Input.GetKeyDown("h"))
		{
			GB.ToggleHints();
			audio.clip = SndC.C.hint;
			audio.volume = 1.0f;
			audio.Play();
		}

		if( debugBuild )
		{
			// Update debug text
			debugTextGameObject.guiText.text = "";
			for(int i=0; i<debugStrings.Length; i++)
				debugTextGameObject.guiText.text += debugStrings[i]+"\n";
		}
		
		// left shift "Easter Egg" functions
		if( Input.GetKey("left shift") )
		{ 	

			// Three presses of P while left shift is held upload one screenshot. The count then
			// moves past 3 so it cannot fire again until shift is released and the count resets.
			if(Input.GetKeyDown("p")) screenCaptureMode++;
				
			if(screenCaptureMode==3)
			{
				InternetIO_script.UploadScreenShot();
				screenCaptureMode++;
				
				audio.clip = escapeSound_s;
				audio.volume = 1.0f;
				audio.loop = false;
				audio.Play();
			}
			
			// level warping method.
			if(levelWarping)
			{
				if(Input.GetKeyDown("d"))	FileIO_script.SetCurrentWorld(0);
				else if(Input.GetKeyDown("m"))	FileIO_script.SetCurrentWorld(1);
				else if(Input.GetKeyDown("l"))	FileIO_script.SetCurrentWorld(2);
				else if(Input.GetKeyDown("r"))	FileIO_script.SetCurrentWorld(3);
				else if(Input.GetKeyDown("t"))	FileIO_script.SetCurrentWorld(4);
				
				else if(Input.GetKeyDown("q"))	LevelControl_script.jumpToWorld = "";
				
				if(Input.GetKeyDown("1"))       LevelControl_script.jumpToLevel=1;
				else if(Input.GetKeyDown("2"))  LevelControl_script.jumpToLevel=2;
				else if(Input.GetKeyDown("3"))  LevelControl_script.jumpToLevel=3;
				else if(Input.GetKeyDown("4"))  LevelControl_script.jumpToLevel=4;
				else if(Input.GetKeyDown("5"))  LevelControl_script.jumpToLevel=5;
				else if(Input.GetKeyDown("0"))  LevelControl_script.jumpToLevel=0;	
			}			
		}
		else
		{
			screenCaptureMode = 0;
		}


		
		// The keep-resolution dialog is closed once 11 seconds pass from its start time.
		if(UnityEngine.Time.time - KeepResDlg.startTime >= 11.0f)
		{
			TAWindowBase.LowerKeepRes(false);
		}
		
		if(Input.GetKeyDown("f3"))
		{
			// Presses of F3 less than 0.25 s apart build a streak, and a slower press resets it to
			// 0. The third press of a quick streak (count 2) flips the factor, and each further
			// quick press flips it again.
			if(Time.time - radeon7500StartTime < 0.25f)
			{
				radeon7500Mode++;
			}
			else
			{
				radeon7500Mode = 0;
			}
			radeon7500StartTime = Time.time;
			
			if(radeon7500Mode >= 2)
			{
				// The factor is only ever 0 or 1, so the 0.5 test picks the other state. In the
				// Cell level the steam object is hidden while the factor is 1.
				if( radeon7500Factor < 0.5f ) 
				{	
					radeon7500Factor = 1.0f;
					if ( Application.loadedLevelName == "Cell" ) {
                        GB_Cell_script.steam_s.active = false;
                    }
				}
				else
				{	
					radeon7500Factor = 0.0f;
					if ( Application.loadedLevelName == "Cell" ) {
                        GB_Cell_script.steam_s.active = true;
                    }
				}
				Shader.SetGlobalFloat("_Radeon7500Factor",radeon7500Factor);
			}
		}
		
		if( debugBuild && Input.GetKeyDown("u") )
		{
		}
	}

	// fixed frame rate

	public void LateUpdate() 
	{
		if(!ShellControl_script.ShellFrame.active && !ShellControl_script.ShellTop.active)
		{
			ShellControl_script.ShellBase.active = false;
		}
		
		// Keep the desired frame rate
		float prefTargetFPS = 60;
		float targetFrameTime = 1.0f/prefTargetFPS;
		float frameTime = UnityEngine.Time.realtimeSinceStartup - prevRealTime;
		if (frameTime < targetFrameTime ) 
		{
			// Sleeps off the rest of a 1/60 s frame. Example: a 10 ms frame leaves 6.67 ms, which
			// truncates to a 6 ms sleep, so the cap sits slightly above 60 fps. Frames already
			// slower than the target are never slowed further.
			System.Threading.Thread.Sleep((int)(1000.0f*(targetFrameTime-frameTime)));
		}
		// The timestamp is taken after the sleep, so the next frame's measured time includes only
		// its own work, not this frame's sleep.
		prevRealTime = UnityEngine.Time.realtimeSinceStartup; ;
	}
	
	
	// Unlocked-up debug
	public void OnGUI()
	{
		// Press left shift and c to see the graphics device name
		if(Input.GetKey("left shift"))
		{
			if(Input.GetKey("c"))
			{
				GUIStyle myStyle = new GUIStyle();
				Rect r;
				
				myStyle.normal.textColor = Color.white;
				r = new Rect(100, 100, 640, 100);
				GUI.Label(r, SystemInfo.graphicsDeviceName, myStyle);
				
				myStyle.normal.textColor = Color.black;
				r = new Rect(100, 112, 640, 100);
				GUI.Label(r, SystemInfo.graphicsDeviceName, myStyle);
				
				myStyle.normal.textColor = Color.red;
				r = new Rect(100, 124, 640, 100);
				GUI.Label(r, SystemInfo.graphicsDeviceName, myStyle);
				
				myStyle.normal.textColor = Color.green;
				r = new Rect(100, 136, 640, 100);
				GUI.Label(r, SystemInfo.graphicsDeviceName, myStyle);
				
				myStyle.normal.textColor = Color.blue;
				r = new Rect(100, 148, 640, 100);
				GUI.Label(r, SystemInfo.graphicsDeviceName, myStyle);
			}
		}
	}

	public static void SDebugClear()
	{
		sdebugIdx = 0;
	}

	public static void SDebug( string s )
	{
		Debug(s, sdebugIdx++);
	}
		
	public static void SSDebug( string s, int idx )
	{
	   SSDebug(s);
	}
	
	public static void SSDebug( string s )
	{
		// Once the index reaches 20 of the 24 slots, lines 1..19 move up into 0..18, the oldest
		// line is dropped, and writing resumes at slot 19. SSDebug therefore never writes the last
		// four slots.
		if(sdebugIdx>=numDebugStrings-4)
		{	
			for(int i=0; i<numDebugStrings-5; i++)
				debugStrings[i]=debugStrings[i+1];
			sdebugIdx = numDebugStrings-5;
		}
		Debug( s, sdebugIdx++ );
	}
	
	public static void Debug( string s )
	{
		Debug(s,0);
	}
	
	public static void Debug( string s, int idx )
	{
		// Nothing is stored outside debug builds, so every debug helper does nothing in release.
		if( !debugBuild )
			return;
		
		// Out-of-range indices are dropped silently rather than throwing, so SDebug's unbounded
		// increment cannot fault once the array is full.
		if( idx < 0 || idx >= debugStrings.Length )
			return;
		
		debugStrings[idx] = s;
	}
		
	/// <summary>
	/// The checks are ordered by priority. The credits mode wins, then a visible shell, then
	/// running, then jumping. Standing is the fallback.
	/// </summary>
	public static GameModeEnum GetGameMode()
	{
		if(gameMode==GameModeEnum.GM_QUITTING_CREDITS) return GameModeEnum.GM_QUITTING_CREDITS;			
		if(ShellControl_script.ShellAndMouse && ShellControl_script.ShellAndMouse.active) return GameModeEnum.GM_SHELL;
		if(WalkScratch_script.isRunningForward) return GameModeEnum.GM_RUNNING_FWD;
		if(WalkScratch_script.isRunningBackward) return GameModeEnum.GM_RUNNING_BCK;
		if(WalkScratch_script.jumpState!=WalkScratch_script.JumpStateEnum.NOT) return GameModeEnum.GM_JUMPING;
		return GameModeEnum.GM_STANDING;
	}
	
	public static void Err( int severity, string message )
	{
		// Error message, written to the error output when not online
		if( online )
			return;
		
		FileIO_script.ErrOut(severity.ToString() + ": " + message);
	}
	
	public static GUITexture GUIT(GameObject obj)
	{
		return (GUITexture)obj.GetComponent(typeof(GUITexture));
	}
	
	public static void LoadExtraASObjects()
	{
		// Also do this for falloff speeds. (like muffled howling)
		ASObject1   = GameObject.Find("ASObject_.5Rolloff"); if(ASObject1==null) SSDebug("ASObject1 == null");         DontDestroyOnLoad(ASObject1);
		ASObject2   = GameObject.Find("ASObject_1Rolloff");  if(ASObject2==null) SSDebug("ASObject2 == null");  	    DontDestroyOnLoad(ASObject2);

		// Also do this for falloff speeds. (like muffled howling)
		ASObjectM1   = GameObject.Find("ASObject_.5Rolloff_Machine1"); if(ASObjectM1==null) SSDebug("ASObjectM1 == null");         DontDestroyOnLoad(ASObjectM1);
		ASObjectM2   = GameObject.Find("ASObject_Machine2");  if(ASObjectM2==null) SSDebug("ASObjectM2 == null");  	    DontDestroyOnLoad(ASObjectM2);
		ASObjectM3   = GameObject.Find("ASObject_Machine3");  if(ASObjectM3==null) SSDebug("ASObjectM3 == null");  	    DontDestroyOnLoad(ASObjectM3);
		ASObjectM4   = GameObject.Find("ASObject_.5Rolloff_Machine4");  if(ASObjectM4==null) SSDebug("ASObjectM4 == null");  	    DontDestroyOnLoad(ASObjectM4);
		ASObjectM5   = GameObject.Find("ASObject_.25Rolloff_Machine5");  if(ASObjectM5==null) SSDebug("ASObjectM5 == null");  	    DontDestroyOnLoad(ASObjectM5);

		// Also do this for falloff speeds. (like muffled howling)
		ASObjectL1   = GameObject.Find("ASObject_Lava1"); if(ASObjectL1==null) SSDebug("ASObjectL1 == null");         DontDestroyOnLoad(ASObjectL1);
		ASObjectL2   = GameObject.Find("ASObject_.5Rolloff_Lava2");  if(ASObjectL2==null) SSDebug("ASObjectL2 == null");  	    DontDestroyOnLoad(ASObjectL2);
		ASObjectL3   = GameObject.Find("ASObject_.5Rolloff_Lava3");  if(ASObjectL3==null) SSDebug("ASObjectL3 == null");  	    DontDestroyOnLoad(ASObjectL3);
	}
	
	// levelwasloaded
	public void OnLevelWasLoaded(int level)
	{
		// Lower hud frames.
		GameHUD_Pickups.lowerPickupFrame = true;
		GameHUD_Boss.lowerFrame = true;
		GameHUD_Health.lowerFrame = true;
	}
 	 				
	public static void QuitGameShowCredits()
	{
		FileIO_script.CloseGame( FileIO_script.GameInPlay() );
		
		// Setting the value to 1 makes Update raise the exit splash on the next frame.
		// Application.Quit runs only once that splash is dismissed.
		performExitSplash=1;
		CurrentGameModeMusic = GameModeMusicEnum.SHELL; 
		ShellControl_script.EnableGamePlayScripts(false);
		ShellControl_script.Button_Restart.active = false;
		ShellControl_script.Button_Home2.active = false;
		ShellControl_script.Button_ReallyQuit.active = false;
		ShellControl_script.ShellBase.active = true;
		// Centers the shell base over the whole screen relative to a 640x480 layout. Example: a
		// 1024x768 screen gives the inset (-192,-144,1024,768).
		GB.GUIT(ShellControl_script.ShellBase).pixelInset = new Rect(-(Screen.width-640)/2, -(Screen.height-480)/2, Screen.width, Screen.height);
		Application.LoadLevel(LevelControl_script.nameNull);
		ShellControl_script.TerminateShell(false);
	}
	
    public static void ToggleHints()
	{
		ToggleHints(!TAWindowBase.isActiveHintsDlg);
	}
	
	public static void ToggleHints(bool value)
	{
		if(value) TAWindowBase.RaiseHintsDlg();
		else	  TAWindowBase.LowerHintsDlg();
	}
	
	
	public static bool ExpiredVersion()
	{
		if ( FileIO_script.IsExpirationDatePassed() )	
		{
			return true; 
		}
		return false;
	}
		
		
	public static IEnumerator UploadOnlineRequest (string url, WWWForm form, OnlineGameIO onlineGameIO)
	{
		WWW www = new WWW(url, form);
		// Yields until the request finishes. On error the message is copied and the receiver is
		// marked ready. On success the text is passed to RawDataFromServer.
		while(!www.isDone)
			yield return www;
		if(www.error!=null)
		{
			// Not currently used in the game...
			onlineGameIO.error = string.Copy(www.error);
			onlineGameIO.ready = true;
		}
		else
		{
			onlineGameIO.RawDataFromServer(www.text);
		}
		
		yield return www;
	}
	
	//get the closest point to P on the line P1P2
	protected static Vector3 GetPointOnLine(Vector3 P, Vector3 P1, Vector3 P2)
	{
		Vector3 V = P2-P1; V.Normalize();
		
		// project P onto P1P2 and return it
		Vector3 PP = P - P1;
		float dot = Vector3.Dot(V, PP);
		
		return P1+ V*dot;
	}
	
	//Attempts to find the intersection of the infinite line p1->p2 with sphere(sc,r)
	protected static bool RaySphere(Vector3 p1,Vector3 p2,Vector3 sc,float r,out float mu1,out float mu2)
	{
		float a,b,c,bb4ac;
		Vector3 dp;
		   
		dp.x = p2.x - p1.x;
		dp.y = p2.y - p1.y;
		dp.z = p2.z - p1.z;
		
		a = dp.x*dp.x + dp.y*dp.y + dp.z*dp.z;
		b = 2 * (dp.x*(p1.x - sc.x) + dp.y*(p1.y - sc.y) + dp.z*(p1.z - sc.z));
		c = sc.x*sc.x + sc.y*sc.y + sc.z*sc.z;
		c += p1.x*p1.x + p1.y*p1.y + p1.z*p1.z;
		c -= 2 * (sc.x*p1.x + sc.y*p1.y + sc.z*p1.z);
		c -= r*r;
		bb4ac = b * b - 4 * a * c;
		
		if((Mathf.Abs(a) < 0.01) || (bb4ac < 0) ) 
		{
			mu1 = 0;
			mu2 = 0;
			return false;
		}
		
		mu1 = (float)((-b + Mathf.Sqrt(bb4ac)) / (2 * a));
		mu2 = (float)((-b - Mathf.Sqrt(bb4ac)) / (2 * a));
		
		return true;
	}
	
	//compute proper direction to return, given the 2 possible answers returned from the RaySphere function
	public static Vector3 FindBestBossLocation(Vector3 P,Vector3 LD,Vector3 P1,Vector3 P2,float radius)
	{   
		// init best points to closest approach on ogre line
		Vector3 bestL = GetPointOnLine(P,P1,P2);    
		Vector3 retVal = bestL;
		float theta1, theta2;
		float B;
		
		// get position along the ogre line
		B = (bestL-P1).magnitude/(P2-P1).magnitude;
		if( Vector3.Dot(bestL-P1,P2-P1) < 0.0f ) B = -B;
		
		// Clamps the candidate to the path's end points, so the boss is never placed beyond P1 or
		// P2.
		if(B<=0.0f) retVal=P1;
		if(B>=1.0f) retVal=P2;
		
		// P is far from ogre path, return best point on ogre line 
		if( (retVal-P).sqrMagnitude >= radius*radius ) return retVal;
		
		
		if(!RaySphere(P1,P2,P,radius,out theta1,out theta2))
		{
			SSDebug("RaySphere outside of ogre line");
		}
		
		Vector3 S1 = Vector3.zero, S2 = Vector3.zero;
		int numS = 0;
		if(theta1 >=0 && theta1<=1) {numS++;S1 = P1 + theta1*(P2-P1);}  
		if(theta2 >=0 && theta2<=1) {numS++; if(numS==1) S1 = P1 + theta2*(P2-P1); else S2 = P1 + theta2*(P2-P1);}  
		
		if(numS==0) SSDebug("numS == 0");
		
		// will never happen, but return bestL if this is the case
		if(numS==0) return retVal;
		retVal = S1;
		
		//if theres 2 intersects compute the one closer to direction
		if(numS>1)
		{
			Vector3 Dir = LD;
			Vector3 Dir1 =  S1 -P;
			Vector3 Dir2 = S2 - P;
			Dir1.Normalize(); Dir2.Normalize();
			if(Vector3.Dot(Dir,Dir2)>Vector3.Dot(Dir,Dir1)) retVal = S2;
		}
		
		return retVal;
	}

	// cleans up registration
	public void OnApplicationQuit()
	{	
		// When online, the end status is uploaded before the game is closed.
		if(online) FileIO_script.UploadBeginEndStatus(1);
		FileIO_script.CloseGame(); 	
		Screen.fullScreen = false;
	}

}  	
