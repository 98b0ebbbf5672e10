/*
 * Holds the state for a mini boss encounter: a mode, timing values for a rotation and three doors,
 * target positions, shield and door objects, answer textures and a fact card. Building one sets
 * mode to -1 and switches the shared game mode music to the boss battle track. DoFrame passes each
 * frame on to _DoFrame and returns its result.
 */
using UnityEngine;

public partial class MiniBoss
{
	protected int mode;
    public int timeser;
    public int timesee;
    
    public int battleIdx;
    
    protected int decisionMode;
    protected float angle;
    protected float startTime;
    
    protected float startTime_Rotate;
    
    protected float startTime_Door0;
    protected float startTime_Door1;
    protected float startTime_Door2;
    
    protected Vector3[] positions;
    protected int targetIdx;
    protected Vector3 oldPosition;
    public GameObject shield;
    public GameObject shieldStart;
    public GameObject shieldEnd;
    protected HorizontalFact factCard;
    protected GameObject factCardTransform;
    public GameObject horizontalBattleCardRoot;
    
    public Texture2D answerGreen;
    public Texture2D answerBlue;
    public Texture2D answerRed;
    
    protected bool waitingForScratchToAnswer;
    protected Vector3 shieldTransformOffset;
    
    public GameObject barrier;
    
    protected GameObject door0;
    protected GameObject door1;
    protected GameObject door2;

    protected GameObject doorStart0;
    protected GameObject doorStart1;
    protected GameObject doorStart2;
    
    protected GameObject doorEnd0;
    protected GameObject doorEnd1;
    protected GameObject doorEnd2;
    
    protected int currTimesee;
    protected int currTimeser;
    
    public MiniBoss ()
    {
        _MiniBoss ();
    }
    
    public int DoFrame ()
    {
        return _DoFrame ();
    }
    
    protected void _MiniBoss ()
    {
        mode = -1;

        // The music is switched through a static on GB as soon as the object is constructed, so
        // creating a MiniBoss alone changes the current track.
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
    }
}
