/*
 * Sets up a boss encounter in which a shield, three bolts, a lock and a floor each move between
 * two recorded poses. Constructing MiniBossC switches the game music to the boss battle setting.
 * Once the public fields are assigned, InitAfterSettingPublicVariables builds a Transform01
 * animator for each moving part and adds an AudioSource to the bolts, floor and shield. A
 * Transform01 snaps its object to the start pose when built. StartForward or StartBackward begins
 * a timed move, and the move only advances while the owner calls DoFrame each frame.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MiniBossC_script
{

	public MiniBossC_script()
	{
	}
}

public partial class MiniBossC
{
    // ASSET FIELDS
	public int         timeser;
	public int         timesee;
	public int         battleIdx;
	public GameObject  shield;
	/// <summary>
	/// These are raw vectors for the shield, while the bolts, lock and floor take their start and
	/// end poses from marker objects.
	/// </summary>
	public Vector3     shieldStartPosition;
	public Vector3     shieldEndPosition;
	public GameObject  horizontalBattleCardRoot;
	public Texture2D   answerGreen;
	public Texture2D   answerBlue;
	public Texture2D   answerRed;
	public GameObject  floor;
	public GameObject  floorStart;
	public GameObject  floorEnd;
	public GameObject  bolt0;
	public GameObject  bolt1;
	public GameObject  bolt2;
	public GameObject  boltStart0;
	public GameObject  boltStart1;
	public GameObject  boltStart2;
	public GameObject  boltEnd0;
	public GameObject  boltEnd1;
	public GameObject  boltEnd2;
	public GameObject  lockk;
	public GameObject  lockStart;
	public GameObject  lockEnd;
	
	protected int mode;
	
	// GEOMERTRY
	protected Transform01 translateShield;
	protected Transform01 translateBolt0;
	protected Transform01 translateBolt1;
	protected Transform01 translateBolt2;
	protected Transform01 rotateLock;
	/// <summary>
	/// These are durations in seconds for the Transform01 animators built from them.
	/// </summary>
	protected float openBoltDuration  =  0.5f;
	protected float raiseShieldDuration  =  1f;
	
	// FLOOR
	protected Transform01 rotateFloor;
	protected float lowerFloorDuration = 3.15f;
	protected float lowerLockDuration = 1f;
	
	// BATTLE VARIABLES
	protected int targetIdx;
	protected HorizontalFact factCard;
	protected GameObject factCardTransform;
	protected bool waitingForScratchToAnswer;
	protected Vector3 shieldTransformOffset;
	protected int currTimesee;
	protected int currTimeser;
	protected float waitTime;
	
	// cardRetVal == -1 means it has to be refreshed
	protected int cardRetVal = -1;

	public MiniBossC(){_MiniBossC();}

	/// <summary>
	/// It must run after every public field is set, because it reads the markers, shield, bolts,
	/// lock and floor.
	/// </summary>
	public void InitAfterSettingPublicVariables() {_InitAfterSettingPublicVariables();}
	
	public int  DoFrame(){return _DoFrame();}
	
	protected void _MiniBossC()
	{
	    GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
	}

	protected void _InitAfterSettingPublicVariables()
	{
		// Building each animator moves its object to the start pose straight away.
		translateShield = new Transform01(shield.transform, shieldStartPosition, shieldEndPosition, raiseShieldDuration);
		translateBolt0  = new Transform01(bolt0.transform,  boltStart0.transform.position, boltEnd0.transform.position, openBoltDuration);
		translateBolt1  = new Transform01(bolt1.transform,  boltStart1.transform.position, boltEnd1.transform.position, openBoltDuration);
		translateBolt2  = new Transform01(bolt2.transform,  boltStart2.transform.position, boltEnd2.transform.position, openBoltDuration);
		// The lock and the floor turn rather than move, so they use the rotation-only overload.
		rotateLock  = new Transform01(lockk.transform,  lockStart.transform.rotation, lockEnd.transform.rotation, lowerLockDuration);
				
		rotateFloor = new Transform01(floor.transform, floorStart.transform.rotation, floorEnd.transform.rotation, lowerFloorDuration);

		mode        = 0; // -1 no battle, 0 battle to begin with fact, 1 battle
		
		// The AudioSource added here is what .audio returns below.
		bolt0.AddComponent(typeof(AudioSource));
		bolt1.AddComponent(typeof(AudioSource));
		bolt2.AddComponent(typeof(AudioSource));
		
	    // playOnAwake is false, so nothing sounds when the sources are created.
	    bolt0.audio.loop       = false;
	    bolt1.audio.loop       = false;
	    bolt2.audio.loop       = false;
		
	    bolt0.audio.playOnAwake = false;
	    bolt1.audio.playOnAwake = false;
	    bolt2.audio.playOnAwake = false;
		
		bolt0.audio.clip = SndR.R.miniBossCLock;
		bolt1.audio.clip = SndR.R.miniBossCLock;
		bolt2.audio.clip = SndR.R.miniBossCLock;
		
		
		floor.AddComponent(typeof(AudioSource));
	    // The floor sound loops, unlike the bolt and shield sounds.
	    floor.audio.loop       = true;
	    floor.audio.playOnAwake = false;
		floor.audio.clip = SndR.R.miniBossCPlatform;
		
		
		shield.AddComponent(typeof(AudioSource));
	    shield.audio.loop       = false;
	    shield.audio.playOnAwake = false;
		shield.audio.clip = SndR.R.shieldSlide;
	}
}

/// <summary>
/// Tweens a transform between two positions and/or rotations over duration seconds. atBeginning and
/// atEnd change only when a run completes.
/// </summary>
public class Transform01
{
	public Transform transform;
	public Vector3    startVector3;
	public Vector3    stopVector3;
	protected Quaternion startQuaternion;
	protected Quaternion stopQuaternion;
	protected float      duration;
	protected bool       doTranslation;
	protected bool       doRotation;
	
	/// <summary>
	/// This is set by StartForward or StartBackward. Before either is called it stays 0, and
	/// DoFrame moves nothing.
	/// </summary>
	protected float      startTime;
	
	protected bool       atBeginning;
	protected bool       atEnd;
	protected bool       goingForward;
	protected bool       goingBackward;
    
    public Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, float _duration)
    {
        _Transform01(_transform, _startVector3, _stopVector3, _duration);
    }
	
    public Transform01(Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
    {
        _Transform01(_transform, _startQuaternion, _stopQuaternion, _duration);
    }
	
	public Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, 
		Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
	{
        _Transform01(_transform, _startVector3, _stopVector3, _startQuaternion, _stopQuaternion, _duration);
	}
	
	public void  StartForward(){_StartForward();}
	public void  StartBackward(){_StartBackward();}
	public bool  IsAtBeginning(){return this.atBeginning;}
	public bool  IsAtEnd(){return this.atEnd;}
	public float DoFrame(){return _DoFrame();}
	
	protected void _Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, float _duration)
	{
		this.transform     = _transform;
		this.startVector3  = _startVector3;
		this.stopVector3   = _stopVector3;
		this.duration      = _duration;
		
		this.doTranslation = true;
		this.doRotation    = false;
		
		// A position-only animator leaves the rotation untouched.
		this.transform.position = this.startVector3;
		
		this.atBeginning = true;
		this.atEnd = false;
		this.goingForward = false;
		this.goingBackward = false;
	}
	
	protected void _Transform01(Transform _transform, Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
	{
		this.transform       = _transform;
		this.startQuaternion = _startQuaternion;
		this.stopQuaternion  = _stopQuaternion;
		this.duration        = _duration;
		
		this.doTranslation = false;
		this.doRotation    = true;
		
		this.transform.rotation = this.startQuaternion;
		
		this.atBeginning = true;
		this.atEnd = false;
		this.goingForward = false;
		this.goingBackward = false;
	}

	protected void _Transform01(Transform _transform, Vector3 _startVector3, Vector3 _stopVector3, 
		Quaternion _startQuaternion, Quaternion _stopQuaternion, float _duration)
	{
		this.transform       = _transform;
		this.startVector3    = _startVector3;
		this.stopVector3     = _stopVector3;
		this.startQuaternion = _startQuaternion;
		this.stopQuaternion  = _stopQuaternion;
		this.duration        = _duration;
		
		this.doTranslation = true;
		this.doRotation    = true;
		
		this.transform.position = this.startVector3;
		this.transform.rotation = this.startQuaternion;
		
		this.atBeginning = true;
		this.atEnd = false;
		this.goingForward = false;
		this.goingBackward = false;
	}
	
	protected void _StartForward()
	{
		this.startTime     = Time.time;
		
		this.goingForward  = true;
		this.goingBackward = false;
	}
	
	protected void _StartBackward()
	{
		// The backward run interpolates from the stop value, so starting it part way through a
		// forward run jumps the object to the stop pose first.
		this.startTime     = Time.time;
		
		this.goingForward  = false;
		this.goingBackward = true;
	}
	
	protected float _DoFrame()
	{
		// Example: with duration 0.5 and 0.2 seconds since start, amount is 0.4. From 0.5 seconds
		// on, it is clamped to 1.
		float amount = (Time.time - startTime) / this.duration;
	    if (amount < 0)
	        amount = 0;
	    if (amount > 1)
	        amount = 1;
	    
	    if (goingForward)
	    {
		    if (this.doTranslation)
		        this.transform.position   = Vector3.Lerp(this.startVector3, this.stopVector3, amount);
		    
		    if (this.doRotation)
		        this.transform.rotation   = Quaternion.Slerp(this.startQuaternion, this.stopQuaternion, amount);

	        // Only a completed run changes the end flags, so a run that is restarted part way
	        // leaves the flags as they were.
	        if (amount == 1)
	        {
		    	this.goingForward  = false;
				this.goingBackward = false;
				
				this.atBeginning   = false;
				this.atEnd         = true;
	        }
	    }
	    
	    if (goingBackward)
	    {
		    if (this.doTranslation)
		        this.transform.position   = Vector3.Lerp(this.stopVector3, this.startVector3, amount);
		    
		    if (this.doRotation)
		        this.transform.rotation   = Quaternion.Slerp(this.stopQuaternion, this.startQuaternion, amount);

	        if (amount == 1)
	        {
		    	this.goingForward  = false;
				this.goingBackward = false;
				
				this.atBeginning   = true;
				this.atEnd         = false;
	        }
	    }
	    
	    // The clamped fraction is returned whether or not a run is active.
	    return amount;
	}
}
