/*
 * Holds the state of a second boss battle, which uses a fact card, a shield and temple stairs.
 * Constructing MiniBossD switches the game music to the boss battle setting. Initialisation and
 * per-frame work go through InitAfterSettingPublicVariables and DoFrame.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MiniBossD_script
{

	public MiniBossD_script()
	{
	}
}

public partial class MiniBossD
{
    // ASSET FIELDS
	public int         timeser;
	public int         timesee;
	public int         battleIdx;
	public GameObject  shield;
	public GameObject  horizontalBattleCardRoot;
	public Texture2D   answerGreen;
	public Texture2D   answerBlue;
	public Texture2D   answerRed;
	public TempleStairs templeStairs;
	
	protected int mode;
	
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

	public MiniBossD(){_MiniBossD();}

	public void InitAfterSettingPublicVariables() {_InitAfterSettingPublicVariables();}
	
	public int  DoFrame(){return _DoFrame();}
	
	protected void _MiniBossD()
	{
	    GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
	}
}
