/*
 * Runs a boss fight as a state machine that is stepped once per frame. Mode 0 plays Rocky's
 * breakout, walk-in, walk cycles and walk-out. Mode 1 runs a multiplication quiz through two
 * counters that read and set each other: subMode_Battle for the question and subMode_Rocky for
 * Rocky's reactions. Modes 2 to 4 slide the exit door open and then wait for RockyFall to finish.
 * The owner is expected to call DoFrame, DoLateUpdateFrame and DoPostRenderFrame every frame, and
 * to call AddRockyPieces before a win can happen, because the win step calls
 * rockyFall.InitiateFall.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// This class has no base class, so it runs only when its owner forwards frames to it. The public
/// fields are scene references assigned from outside, and the protected fields hold the state of
/// one encounter.
/// </summary>
public class BasketBoss
{
    // SUBMODE STARTUP
    // 0 - MAKE ROCKY BREAKOUT
    // 10 - WAIT FOR BREAKOUT TO END
    // 1 - WALK IN
    // 2 - WALK CYCLE. KEEP SCRATCH AT A DISTANCE.
    // 3 - WALK OUT AND START BATTLE
    // 4 - IDLE AND GO TO BATTLE

    // SUBMODE BATTLE
    // 0 - GET RANDOM NUMBERS FROM SCORE CONTROL
    // 1 - DISPLAY NUMBERS ABOVE CARDS
    // 2 - DO BATTLE
    // 3 - WRONG ANSWER, WAIT WHILE ROCKY SHOOTS
    // 4 - WAIT FOR ROCKY, THEN GET NEW NUMBERS

    // SUBMODE ROCKY
    // 0 - IDLE ROCKY
    // 1 - IDLE FROM 1 - 4 seconds THEN MANACE
    // 2 - GOTO 0 OR BACK TO BATTLE
    // 3 - WAIT FOR BALL TO HIT ROCKY, THEN GOTO 2
    // 4 - START SHOOT
    // 5 - WAIT BEFORE THROW
    // 6 - ROCK IS FLYING SO WAIT FOR PLAYER COLLISION

    public GameObject basketBossDoor;
    /// <summary>
    /// In mode 3 the door is lerped from this object's position to basketBossDoorEnd's position
    /// over two seconds.
    /// </summary>
    public GameObject basketBossDoorStart;
    public GameObject basketBossDoorEnd;
    public GameObject rocky;
    public GameObject rockyRgtHand;
    public GameObject rockyLftFoot;
    public GameObject rockyRgtFoot;
    public GameObject rockyLftFootMesh;
    public GameObject rockyRgtFootMesh;
    public GameObject rockyDoorChunks;
    /// <summary>
    /// In _DoPostRenderFrame these cards' transforms anchor the drawn digits for currTimeser and
    /// currTimesee, and they also fix where timesSymbol goes.
    /// </summary>
    public GameObject timeserCard;
    public GameObject timeseeCard;
    /// <summary>
    /// The collider is handed to RockyFall together with the pieces in _AddRockyPieces.
    /// </summary>
    public MeshCollider barrierCollider;
    public GameObject ball;
    /// <summary>
    /// The rock Rocky throws. It is parented to the right hand at 1.94 seconds into the shoot, then
    /// detached and moved by transAttack.
    /// </summary>
    public GameObject rockyAttack;
    /// <summary>
    /// Each post-render frame that has digits shows this symbol. Every path that nulls the digits
    /// also hides it.
    /// </summary>
    public GameObject timesSymbol;
    public int ruinsLevel;
    /// <summary>
    /// All three textures are passed to each new DrawDigits.
    /// </summary>
    public Texture2D answerGreen;
    public Texture2D answerBlue;
    public Texture2D answerRed;

    /// <summary>
    /// Mode 0 is startup, 1 is the battle, 2 starts the door for one frame, 3 slides the door, and
    /// 4 waits for the fall.
    /// </summary>
    protected int mode;
    protected int subMode_Startup;
    protected int subMode_Battle;
    protected int subMode_Rocky;
    protected int decisionMode;
    protected bool walkIn;
    protected bool walking;
    protected bool walkingOut;
    protected float startTime;
    protected float startTime_Door;
    protected float startTime_Walking;
    /// <summary>
    /// This is an absolute Time.time deadline for the next menace animation, not a start time.
    /// </summary>
    protected float startTime_NextMenace;
    protected float startTime_Shoot;
    protected DrawDigits drawDigitsTimeser;
    protected DrawDigits drawDigitsTimesee;
    protected DrawThoughtCloud_PS drawThoughtCloud;
    protected BasketBossAnswer basketBossAnswer;
    protected bool waitingForScratchToAnswer;
    protected Vector3 shieldTransformOffset;
    protected Vector3 rgtFootPos;
    protected Vector3 lftFootPos;
    /// <summary>
    /// These flags mark which foot is planted. _DoLateUpdateFrame keeps the planted foot fixed in
    /// the world by moving Rocky's root.
    /// </summary>
    protected bool usingLftFoot;
    protected bool usingRgtFoot;
    protected bool usedRgtFootThisCycle;
    protected float usedRgtFootThisCycle_StartTime;
    protected bool usedLftFootThisCycle;
    protected float usedLftFootThisCycle_StartTime;
    protected CharacterController controller;
    protected RockyFall rockyFall;
    protected GameObject rockyPieces;
    protected Vector3 startSlide;
    protected Vector3 stopSlide;
    /// <summary>
    /// These are the two factors of the current question, fetched in battle step 0. They are kept
    /// when the same question is shown again.
    /// </summary>
    protected int currTimesee;
    protected int currTimeser;
    protected bool modifyTimeser;
    /// <summary>
    /// Counts plays of walkCycle and is compared against walkCycles.
    /// </summary>
    protected int numSteps;
    protected float displayTime;
    protected int numTimes;
    protected Transform01 transAttack;
protected bool shooting;
/// <summary>
/// ShootScratch sets this value. The rock is hidden flightSeconds after launch, which is 2.18 +
/// flightSeconds after the shoot starts.
/// </summary>
protected float flightSeconds;
/// <summary>
/// Rocky state 3 polls the hit flag of this ball controller.
/// </summary>
protected BallControl_script bcont;
protected BossTopShadow_script bossTopShadow;
protected GameObject rightHand;
protected bool rockThrown;
/// <summary>
/// Holds the latest result of RockyFall.DoFrame. Mode 4 ends the encounter when it is 1.
/// </summary>
protected int rockyVal;
protected Vector3 offsetForward;
/// <summary>
/// Chosen at random on each correct answer, it selects the hit animation. A value of 2 also throws
/// the thought cloud to Rocky's left instead of his right.
/// </summary>
protected int hitType;

/// <summary>
/// Sets how many walkCycle plays happen before walkOut. With the default 1, a single cycle plays.
/// </summary>
public int walkCycles=1;
    
    
    
    public BasketBoss()
    {
        _BasketBoss();
    }
    /// <summary>
    /// These public methods only forward to their protected versions.
    /// </summary>
    public int DoFrame()
    {
    return(_DoFrame());
    }    
    public void AddRockyPieces(GameObject _rockyPieces)
    {
    _AddRockyPieces(_rockyPieces);
    }
    public void DoLateUpdateFrame()
    {
        _DoLateUpdateFrame();
    }
    public void DoPostRenderFrame()
    {
    _DoPostRenderFrame();
    }
    
    /// <summary>
    /// Resets every state counter. It also sets global flags: GB.ruinsBasketBoss and the boss music
    /// stay on until mode 2 switches them back.
    /// </summary>
    protected void _BasketBoss()
    {
        mode=0;
        subMode_Startup=0;
        subMode_Battle=0;
        subMode_Rocky=0;
        numSteps=0;
        numTimes=0;
    walkIn=false;
    walking=false;
    walkingOut=false;
    shooting=false;
    hitType=0;
    // Clearing the global win flag here keeps a win from an earlier run from sending the first
    // correct answer straight into the win branch.
    ScoreControl_script.won=false;
    drawDigitsTimeser=null;
    drawDigitsTimesee=null;
    drawThoughtCloud=null;
    basketBossAnswer=null;
    modifyTimeser=true;
    rockyFall=null;
    // Looks objects up by name. If "BossLight" is missing, GetComponent is called on null and
    // construction throws.
    bossTopShadow=(BossTopShadow_script)GameObject.Find("BossLight").GetComponent(typeof(BossTopShadow_script));
    rightHand=GameObject.Find("RuinsReference:Rt_hand");
    rockThrown=false;
    rockyVal=0;
    GB.ruinsBasketBoss=true;
    GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
    }
    
protected void _AddRockyPieces(GameObject _rockyPieces)
{
    // From here on, _DoFrame advances the RockyFall every frame in every mode.
    rockyPieces=_rockyPieces;
    rockyFall=new RockyFall(rockyPieces,barrierCollider);
}


    // returns 0 -> no changes
protected int _DoFrame()
{
    // RockyFall advances before the mode logic runs, so mode 4 reads this frame's result.
    if(rockyFall != null)
        rockyVal=rockyFall.DoFrame();
    // During walkCycle and walkOut, the player is pushed out of a 2.71 radius around Rocky.
    if(walking)
        CloseToScratch();
    if(mode==0)
    {
        if(subMode_Startup==0)// BREAK OUT
        {
            controller = (CharacterController)rocky.GetComponent(typeof(CharacterController));
            rocky.animation.wrapMode=WrapMode.Once;
            rocky.animation.Play("breakout");
            rockyDoorChunks.animation.wrapMode=WrapMode.Once;
            rockyDoorChunks.animation.Play("idle");
            subMode_Startup++;
            // Step 0 runs exactly once and moves to wait state 10. Step 1 is reached only after
            // the breakout clip stops playing.
            subMode_Startup=10;
            // calculate out slide
            startSlide=rocky.transform.position;
            // This point lies about 1.415 units (1.179 × 1.2) in front of Rocky along his forward
            // axis.
            stopSlide=startSlide+rocky.transform.TransformDirection(Vector3.forward)*1.179f*1.2f;
            bcont=(BallControl_script)ball.GetComponent(typeof(BallControl_script));
            // The AudioSource added here is reused later for footsteps, the menace shout and the
            // throw sound.
            rocky.AddComponent(typeof(AudioSource));
            rocky.audio.loop=false;
            rocky.audio.playOnAwake=false;
            rocky.audio.clip=SndR.R.rockyBreakout;
            rocky.audio.Play();
        }
        else if(subMode_Startup==10)// WAIT FOR END
        {
            if(rocky.animation.isPlaying)
            {
            }
            else
            {
                // Swapping in the step clip means every later rocky.audio.Play() in the late
                // update plays a footstep.
                subMode_Startup=1;
                rocky.audio.Stop();
                rocky.audio.clip=SndR.R.rockyStep;
                rocky.audio.loop=false;
            }       
        }       
        else if(subMode_Startup==1)
        {
            if(!rocky.animation.isPlaying)
            {
                rocky.animation.wrapMode=WrapMode.Once;
                rocky.animation.CrossFade("walkIn");
                walkIn=true;
                // These foot snapshots are the pinned positions _DoLateUpdateFrame uses during the
                // walk-in.
                rgtFootPos=rockyRgtFoot.transform.position;
                lftFootPos=rockyLftFoot.transform.position;
                usedRgtFootThisCycle=false;
                usedLftFootThisCycle=false;
                usingRgtFoot=false;
                usingLftFoot=false;
                startTime_Walking=Time.time;
                subMode_Startup++;  
            }
        }
        else if(subMode_Startup==2)
        {
            // Each time the one-shot walkCycle clip ends, it is restarted and counted. With
            // walkCycles 1, the first play already sets numSteps to 1, so step 3 simply waits for
            // that play to end.
            if(!rocky.animation.isPlaying)
            {
                walkIn=false;
                walking=true;
                rocky.animation.wrapMode=WrapMode.Once;
                rocky.animation.CrossFade("walkCycle");
                numSteps++;
                if(numSteps>=walkCycles)
                {
                    subMode_Startup++;
                }
            }
        }
        else if(subMode_Startup==3)
        {
            if(!rocky.animation.isPlaying)
            {
                ScoreControl_script.StartBasketBossBattle();
                rocky.animation.wrapMode=WrapMode.Once;
                rocky.animation.CrossFade("walkOut");
                walkingOut=true;
                subMode_Startup++;
                startTime_Walking=Time.time;
            }
        }
        else if(subMode_Startup==4)
        {
            if(!rocky.animation.isPlaying)
            {
                rocky.animation.wrapMode=WrapMode.Once;
                rocky.animation.Play("idle");
                walking=false;
                walkingOut=false;
                // Both sub-states are reset so the battle starts by fetching numbers while Rocky
                // idles.
                subMode_Battle=0;
                subMode_Rocky=0;
                mode=1;
            }
        }
    } 
    else if(mode==1)
    {
        // This step runs for one frame and then displays the question on the next.
        if(subMode_Battle==0)
        {
            currTimesee=ScoreControl_script.GetBasketBattleTimesee();
            currTimeser=ScoreControl_script.GetBasketBattleTimeser();
            subMode_Battle++;
        }
        else if(subMode_Battle==1)// DISPLAY NUMBERS    
        {
            // Each helper is built only if it is null. Every end-of-question path nulls them, so
            // each question, or each repeat of one, gets fresh objects.
            if(drawDigitsTimeser==null)
            {
                drawDigitsTimeser=new DrawDigits(answerRed,answerGreen,answerBlue);
                drawDigitsTimeser.number=currTimeser;
            }
            if(drawDigitsTimesee==null)
            {
                drawDigitsTimesee=new DrawDigits(answerRed,answerGreen,answerBlue);
                drawDigitsTimesee.number=currTimesee;
            }
            if(drawThoughtCloud==null)
            {
                drawThoughtCloud=new DrawThoughtCloud_PS(ball);
            }
            if(basketBossAnswer==null)
            {
                basketBossAnswer=new BasketBossAnswer(currTimeser,currTimesee,drawThoughtCloud,ball);
                basketBossAnswer.EnableInput();
            }
            drawDigitsTimeser.alignment=(int)DrawDigits.Alignment.CENTER;
            drawDigitsTimesee.alignment=(int)DrawDigits.Alignment.CENTER;
            drawDigitsTimeser.height=0.9f;
            drawDigitsTimesee.height=1;
            // ScoreControl receives the product; for example, factors 7 and 8 give 56.
            ScoreControl_script.StartFact(currTimeser*currTimesee);
            WalkScratch_script.startThinking=true;
            subMode_Battle++;
        }
        else if(subMode_Battle==2)//BATTLE 
        {
            int ret;
            ret=basketBossAnswer.DoFrame();
            if(ret==(int)BasketBossAnswer.RetCodes.CORRECT)
            {
                basketBossAnswer.DisplayCorrectAnswerGreen(1f);
                ScoreControl_script.GotAnswerRight();
                WalkScratch_script.stopThinkingYeah=true;
                // Rocky waits in state 3 until the thrown ball hits him.
                subMode_Rocky=3;
                float val;
                // Splits into rough thirds. For example, a value of 0.5 gives hitType 1, the "left
                // hit" animation and a rightward throw.
                val=Random.value;
                if(val<0.33f)
                {
                    hitType=0;
                } 
                else if(val<0.66f)
                {
                    hitType=1;
                }
                else
                {
                    hitType=2;
                }     
                if(hitType==2)
                {
                    drawThoughtCloud.Throw(rocky.transform.position,rocky.transform.TransformDirection(Vector3.left));
                } 
                else
                {
                    drawThoughtCloud.Throw(rocky.transform.position,rocky.transform.TransformDirection(Vector3.right));
                }
            }
            else if(ret==(int)BasketBossAnswer.RetCodes.WRONG)
            {
                // A wrong answer shows the correct answer in red for 2 seconds and costs a blast.
                // If that kills the player, the battle ends and a restart is scheduled 2 seconds
                // later. Either way, Rocky then shoots (state 4) while the battle waits in state
                // 3.
                basketBossAnswer.DisplayWrongAnswerRed(2f);
                ScoreControl_script.GotAnswerWrong();
                bool died;
                died=ScoreControl_script.GotBlasted();
                if(died)
                {
                    WalkScratch_script.lyingDownTime=2.0f;
                    ScoreControl_script.EndFact();
                    ScoreControl_script.EndMiniBossBattleDied();
                    ScoreControl_script.EndBasketBossBattle();
                    TAWindowBase.RaiseRestartDied(true,2f);
                }
                WalkScratch_script.sadThinking=true;
                subMode_Rocky=4;
                subMode_Battle=3;
                displayTime=Time.time;
            }
            
            // This is a separate if, but ret holds a single code, so only one of these branches
            // can match in a frame.
            if(ret==(int)BasketBossAnswer.RetCodes.CORRECT_SHUT)
            {
                ScoreControl_script.EndFact();
                basketBossAnswer=null;
                drawThoughtCloud=null;
                drawDigitsTimeser=null; 
                drawDigitsTimesee=null;
                timesSymbol.active=false;
                // When the whole level is won, both machines move to 7. Rocky state 7 starts the
                // shake and the fall.
                if(ScoreControl_script.won)// INTERRUPTION IF YOU HAVE WON THE ENTIRE RUINS LEVEL
                {
                    ScoreControl_script.EndBasketBossBattle();
                    subMode_Rocky=7;
                    subMode_Battle=7;
                }
                else
                {
                    // If Rocky is still waiting for the ball or playing a hit, battle state 4
                    // holds off the new numbers until state 2 sees his animation end. Otherwise
                    // the new numbers are fetched on the next frame.
                    if(subMode_Rocky==3 || subMode_Rocky==2)
                    {
                        
                        subMode_Battle=4;
                    }
                    else
                    {
                        subMode_Battle=0;
                    }
                }
            }
            else if (ret==(int)BasketBossAnswer.RetCodes.INCORRECT_SHUT)
            {
                // After an incorrect answer is closed, the battle returns to step 1 with the same
                // factors, so the same question is rebuilt and shown again.
                ScoreControl_script.EndFact();
                basketBossAnswer=null;
                drawThoughtCloud=null;
                drawDigitsTimeser=null; 
                drawDigitsTimesee=null;
                subMode_Battle=1;
                timesSymbol.active=false;
            }
            else if(ret==(int)BasketBossAnswer.RetCodes.CORRECT_SHOW)
            {
                // Calls the green display with an extra true argument.
                basketBossAnswer.DisplayCorrectAnswerGreen(2f,true);
            }   
            // A timeout is handled like a wrong answer, but the question visuals are cleared at
            // once and the battle jumps to 7. Because of that, Rocky state 5 goes straight to 6
            // without its 1.15 second wait.
            if(ret==(int)BasketBossAnswer.RetCodes.NONE)
            {
                if(ScoreControl_script.timeRanOut)
                {
                    ScoreControl_script.GotAnswerWrong();
                    bool died;
                    died=ScoreControl_script.GotBlasted();
                    if(died)
                    {
                        WalkScratch_script.lyingDownTime=2.0f;
                        ScoreControl_script.EndFact();
                        ScoreControl_script.EndMiniBossBattleDied();
                        ScoreControl_script.EndBasketBossBattle();
                        TAWindowBase.RaiseRestartDied(true,2f);
                    }
                    WalkScratch_script.sadThinking=true;
                    ScoreControl_script.EndFact();
                    basketBossAnswer=null;
                    drawThoughtCloud=null;
                    drawDigitsTimeser=null; 
                    drawDigitsTimesee=null;
                    timesSymbol.active=false;
                    subMode_Battle=7;
                    subMode_Rocky=4;
                }               
            }
        }
        else if(subMode_Battle==3)
        {
            // In battle state 3, the old answer keeps ticking until Rocky state 5 nulls it, which
            // is why the null check is needed.
            int ret=-1;
            if(basketBossAnswer!=null)
            {
                ret=basketBossAnswer.DoFrame();
            }
            if(ret==(int)BasketBossAnswer.RetCodes.CORRECT_SHOW)
            {
                basketBossAnswer.DisplayCorrectAnswerGreen(2f,true);
            }
        }

        // The Rocky machine runs after the battle machine in the same frame and reacts to whatever
        // state the battle machine just set.
        if(subMode_Rocky==0)
        {
            rocky.animation.wrapMode=WrapMode.Loop;
            rocky.animation.CrossFade("idle");
            // The integer overload of Random.Range excludes its maximum, so the next menace comes
            // 1, 2 or 3 whole seconds later.
            startTime_NextMenace=Time.time+Random.Range(1,4);
            subMode_Rocky=1;
        }
        else if(subMode_Rocky==1)
        {
            if(Time.time>=startTime_NextMenace)
            {
                rocky.animation.wrapMode=WrapMode.Once;
                rocky.animation.CrossFade("manace");
                rocky.audio.PlayOneShot(SndR.R.rockyMenace);
                subMode_Rocky=2;
            }
        }
        else if(subMode_Rocky==2)
        {
            // Normally this state waits for the current one-shot clip to finish, returns to idle
            // and releases battle state 4 to fetch new numbers. After a shot (battle 3 or 7), it
            // instead waits until the player is neither lying down nor blasted, then shows the
            // question again.
            if(subMode_Battle!=7 && subMode_Battle!=3)
            {
                
                if(!rocky.animation.isPlaying)
                {
                    subMode_Rocky=0;
                    if(subMode_Battle==4)
                    {
                        subMode_Battle=0; 
                    }
                }             
            }
            else
            {
                if(!WalkScratch_script.lyingDown && !WalkScratch_script.blasted)
                {
                    subMode_Battle=1;
                    subMode_Rocky=0;
                }
            }
        }
        else if(subMode_Rocky==3)
        {
            // The hit reacts once and hands over to state 2. While no hit has come, any one-shot
            // clip that finishes is replaced by the looping idle.
            if(bcont.hit)
            {
                rocky.animation.wrapMode=WrapMode.Once;
                if(hitType==0)
                {
                    rocky.animation.CrossFade("hit");
                }
                else if(hitType==1)
                {
                    rocky.animation.CrossFade("left hit");
                }
                else
                {
                    rocky.animation.CrossFade("right hit");
                }
                subMode_Rocky=2;
                AudioSource.PlayClipAtPoint(SndR.R.ammoHit,Camera.main.transform.position);
                drawDigitsTimeser=null; 
                drawDigitsTimesee=null;
                timesSymbol.active=false;
            }
            else
            {
                if(!rocky.animation.isPlaying)
                {
                    rocky.animation.wrapMode=WrapMode.Loop;
                    rocky.animation.CrossFade("idle");
                }
            }
        }
        else if(subMode_Rocky==4)
        {
            // Runs for one frame. startTime_Shoot is the zero point for the timings in states 5
            // and 6.
            rocky.animation.wrapMode=WrapMode.Once;
            rocky.animation.CrossFade("shoot");
            rocky.audio.PlayOneShot(SndR.R.rockyThrow);
            startTime_Shoot=Time.time;
            subMode_Rocky=5;
        }
        else if(subMode_Rocky==5)
        {
            // The question visuals are kept on screen for 1.15 seconds after the shoot starts, but
            // only when the battle is waiting in state 3.
            if(subMode_Battle!=3)// INTERRUPT IF WE'VE WON
            {
                subMode_Rocky=6;
            }
            else if(Time.time-startTime_Shoot>1.15f)
            {
                ScoreControl_script.EndFact();
                basketBossAnswer=null;
                drawThoughtCloud=null;
                drawDigitsTimeser=null; 
                drawDigitsTimesee=null;
                timesSymbol.active=false;
                subMode_Rocky=6;
            }
        }
        else if(subMode_Rocky==6)
        {
            float myTime;
            // The timeline is relative to the shoot start: after 1.94 s the rock appears in the
            // hand, at 2.18 s it launches, and at 2.18 + flightSeconds it vanishes. For example,
            // with flightSeconds of 0.5 the rock vanishes at 2.68 s.
            myTime=Time.time-startTime_Shoot;
            
            if(!rockThrown && myTime>1.94f)// PUT THE ROCK IN ROCKY'S HAND
            {
                rockThrown=true;
                // The rock is placed at the hand and parented to it, then given a fixed local pose
                // in hand space.
                rockyAttack.transform.position=rightHand.transform.position;
                        
                rockyAttack.transform.parent=rightHand.transform;
        rockyAttack.transform.localPosition=new Vector3(0.1859122f,-0.5033647f,0.01954403f);
        rockyAttack.transform.localRotation=Quaternion.Euler(10.81813f,241.1351f,268.6696f);
        
                // HURRY UP AND LAUNCH, ELSE YOU HAVE TO WAIT AT THE ARM TILL YOUR STOP ANIMATION
                rockyAttack.SetActiveRecursively(true);
        
            }
            else if(myTime>=2.18f && !shooting)// WAIT FOR END OF ANIMATION OF ROCKY, THEN LAUNCH ROCK
            {
                // Detaching the rock lets it move in world space. ShootScratch must build
                // transAttack before StartForward is called on it.
                shooting=true;

                rockyAttack.transform.parent=null;

                ShootScratch();
                transAttack.StartForward();
            }
            else if(myTime>=flightSeconds + 2.18f)// TURN OFF ROCK WHEN THE FLIGHT IS OVER
            {
    // Setting blasted makes Rocky state 2 wait until the player script clears the flag before the
    // question returns.
    WalkScratch_script.blasted=true;
                rockyAttack.SetActiveRecursively(false);
                subMode_Rocky=2;
                shooting=false;
                rockThrown=false;
            }
        }
        else if(subMode_Rocky==7)
        {
            // Leaving mode 1 stops the Rocky machine. State 9 has no handler and is never read
            // again.
            rocky.animation.CrossFade("shake");
            rockyFall.InitiateFall();
            mode=2;
            subMode_Rocky=9;
        }
        else if(subMode_Rocky==8)
        {
            if(!rocky.animation.isPlaying)
            {
                subMode_Rocky=9;
            }
        }
    }
    else if(mode==2)
    {
        // Mode 2 runs for one frame. It starts a looping door sound and returns the global flags
        // and music to walking.
        startTime_Door=Time.time;
        basketBossDoor.AddComponent(typeof(AudioSource));
        basketBossDoor.audio.loop=true;
        basketBossDoor.audio.playOnAwake=false;
        basketBossDoor.audio.clip=SndR.R.doorOpening;
        basketBossDoor.audio.Play();
        mode=3;
        GB.ruinsBasketBoss = false;
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
    }
    else if(mode==3)
    {
        float t;
        // The door takes two seconds to open. One second in, t is 0.5 and the door is halfway.
        t=(Time.time - startTime_Door)/2.0f;
        if(t<0.0f)
        {
            t=0.0f;
        }
        if(t>1.0f)
        {
            t=1.0f;
        }
        
        basketBossDoor.transform.position=Vector3.Lerp(basketBossDoorStart.transform.position,basketBossDoorEnd.transform.position,t);
        
        // Clamping guarantees that t reaches exactly 1, so this branch runs once and moves to mode
        // 4.
        if(t==1)
        {
            basketBossDoor.audio.Stop();
            AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone,basketBossDoor.transform.position);      
            mode=4;
        }
    }
    else if(mode==4)
    {
        // Returns 1 on every frame that RockyFall reports 1. All other frames fall through to 0.
        if(rockyVal==1)
        return(1);
    }
    
    // Adds a vertical arc on top of transAttack's movement while the rock is in flight.
    if(shooting)
    {
        
        // UPDATE THE UP/DOWN POSITION
        
        float n;
        n=transAttack.DoFrame();
        
        
        // These steps compute 0.25 − (n − 0.5)². For an input of 0 or 1 the result is 0, and for
        // 0.5 it is 0.25.
        n-=0.5f;
        n*=n;
        n=1.0f-n;
        n-=0.75f;
        
                
        float a;
        
        // The lift is n × distance × 0.5, so it peaks at one eighth of the start-to-stop distance;
        // for example, a 16-unit throw rises 2 units. Inputs outside 0..1 give a negative lift.
        a=(transAttack.startVector3-transAttack.stopVector3).magnitude;
        float lift;
    lift=n*a*0.5f;
        rockyAttack.transform.position = rockyAttack.transform.position + lift*Vector3.up;
    }   
    
    return(0);
}
/// <summary>
/// The rock is aimed 2.5 units above the player's wrapper and starts 0.4 units behind the hand
/// along Rocky's forward axis. At a speed of 30 units per second, a 15-unit throw sets
/// flightSeconds to 0.5.
/// </summary>
protected void ShootScratch()
{
    Vector3 scratchPos;
    scratchPos=GB.scratchWrapper.transform.position + Vector3.up*2.50f;// SHOOT SCRATCH GLASSES
    
    Vector3 forward;
    forward=rocky.transform.TransformDirection(Vector3.forward);
    Vector3 rockStart;
    rockStart=rightHand.transform.position - forward*0.4f;
    float v;
    v= 30.0f;// feet per second
    float flightDistance;
    flightDistance = (scratchPos-rockStart).magnitude;
    flightSeconds = flightDistance/v;
    rockyAttack.transform.position=rockStart;
    transAttack=new Transform01(rockyAttack.transform,rockStart,scratchPos,flightSeconds);
}

/// <summary>
/// Moves Rocky by the horizontal slip of his planted foot, so his root follows his steps instead of
/// the animation sliding. The walk-out branch takes priority over walking, and walking takes
/// priority over the walk-in. Each time a foot is planted, the camera shakes and the step sound
/// plays.
/// </summary>
protected void _DoLateUpdateFrame()
{
    if(walkingOut)
    {
        float f = rocky.animation["walkOut"].normalizedTime;
        // The fraction keeps the step thresholds valid after normalizedTime passes 1 in a repeated
        // clip.
        float fractionalCycle = f - Mathf.Floor(f);
        
        if(usingLftFoot==true)
        {
        
            Vector3 movementVec;
            movementVec = lftFootPos - rockyLftFoot.transform.position;
            movementVec.y = 0.0f;
            
            if(usingRgtFoot==false)
            {
                rocky.transform.position = rocky.transform.position + movementVec;
            }
            
                }
        // During the walk-out, only the right foot gets a new plant, at about 65.8% of the clip.
        // Before that, the left foot carried over from the walk cycle stays pinned.
        if(usingRgtFoot==false && fractionalCycle>0.65789473f)
        {
            usingLftFoot = false;
            usingRgtFoot = true;
            rgtFootPos = rockyRgtFoot.transform.position;
            
            FollowScratch_script.StartShake();
            rocky.audio.Play();
        }
        if(usingRgtFoot==true)
        {
            Vector3 movementVec;
            movementVec = rgtFootPos - rockyRgtFoot.transform.position;
            movementVec.y = 0.0f;
            
            if(usingLftFoot==false)
            {
                rocky.transform.position = rocky.transform.position + movementVec;
            }
        }
        }
    else if(walking)
    {
        float f = rocky.animation["walkCycle"].normalizedTime;
        
        
        float fractionalCycle = f - Mathf.Floor(f);
        // In each cycle the left foot is planted while the fraction is below about 0.511 and the
        // right foot above it. Because the flags swap, each plant triggers only once per
        // half-cycle.
        if(usingLftFoot==false && fractionalCycle<0.5106383f)
        {
            usingLftFoot = true;
            usingRgtFoot = false;
            lftFootPos = rockyLftFoot.transform.position;
            FollowScratch_script.StartShake();
            rocky.audio.Play();
        }
        
        if(usingLftFoot==true)
        {
            Vector3 movementVec;
            movementVec = lftFootPos - rockyLftFoot.transform.position;
            movementVec.y = 0.0f;
            
            if(usingRgtFoot==false)
            {
                rocky.transform.position = rocky.transform.position + movementVec;
            }
            
        }
        if(usingRgtFoot==false && fractionalCycle>0.5106383f)
        {
            usingRgtFoot = true;
            usingLftFoot =false;
            rgtFootPos = rockyRgtFoot.transform.position;
            FollowScratch_script.StartShake();
            rocky.audio.Play();
        }
        if(usingRgtFoot==true)
        {
            Vector3 movementVec;
            movementVec = rgtFootPos - rockyRgtFoot.transform.position;
            movementVec.y = 0.0f;
            if(usingLftFoot==false)
            {
                rocky.transform.position = rocky.transform.position + movementVec;
            }
            
        }
    }
    else if(walkIn)
    {
        // During the walk-in, only the right foot is pinned, and its position was captured once in
        // startup step 1.
        Vector3 movementVec;
        movementVec = rgtFootPos - rockyRgtFoot.transform.position;
        movementVec.y = 0.0f;
        rocky.transform.position = rocky.transform.position + movementVec;
    }
}   
/// <summary>
/// Draws only in mode 1. The digits are placed fresh each frame from the current card transforms.
/// </summary>
protected void _DoPostRenderFrame()
{
    if(mode!=1)
    {
        return;
    }
    if(drawDigitsTimeser!=null && drawDigitsTimesee!=null)
    {
        drawDigitsTimeser.position=timeserCard.transform.position;
        drawDigitsTimesee.position=timeseeCard.transform.position;
        drawDigitsTimeser.forward=timeserCard.transform.TransformDirection(Vector3.forward);
        drawDigitsTimesee.forward=timeseeCard.transform.TransformDirection(Vector3.forward);
        drawDigitsTimeser.up=timeserCard.transform.TransformDirection(Vector3.up);
        drawDigitsTimesee.up=timeseeCard.transform.TransformDirection(Vector3.up);
        
        Vector3 right;
        // These right vectors come from up × forward of each card and set the sideways offsets
        // used below.
        right=Vector3.Cross(drawDigitsTimeser.up,drawDigitsTimeser.forward);
        Vector3 right2;
        right2=Vector3.Cross(drawDigitsTimesee.up,drawDigitsTimesee.forward);
        timesSymbol.transform.localScale=Vector3.one*0.5f;
        Vector3 pos;
        // The symbol is placed at the midpoint of the two cards, raised 0.6 along the second
        // card's up and moved 0.85 against its right.
        pos=timeseeCard.transform.position + timeserCard.transform.position;
        pos/=2.0f;
        timesSymbol.transform.position = pos+timeseeCard.transform.TransformDirection(Vector3.up)*0.6f + right2*-0.85f;
        timesSymbol.transform.rotation=rocky.transform.rotation;
        timesSymbol.transform.Rotate(90,0,0);
        timesSymbol.layer=11;
        timesSymbol.active=true;
        

        // One-digit numbers are centred with a larger sideways shift than two-digit numbers, which
        // are left-aligned. For example, 7 shifts 1.3 and 12 shifts 0.78 on the first card.
        if(drawDigitsTimeser.number<10)
        {
            drawDigitsTimeser.alignment=(int)DrawDigits.Alignment.CENTER;
            drawDigitsTimeser.position=drawDigitsTimeser.position +
                                                                 right*-1.3f +
                                                                 drawDigitsTimeser.up*-0.05f +
                                                                 drawDigitsTimeser.forward*0f;
        
        } 
        else
        {
            drawDigitsTimeser.alignment=(int)DrawDigits.Alignment.LEFT;
            drawDigitsTimeser.position=drawDigitsTimeser.position +
                                                                 right*-0.78f +
                                                                 drawDigitsTimeser.up*-0.05f +
                                                                 drawDigitsTimeser.forward*0f;
        }       
        if(drawDigitsTimesee.number<10)
        {
            drawDigitsTimesee.alignment=(int)DrawDigits.Alignment.CENTER;
            drawDigitsTimesee.position=drawDigitsTimesee.position +
                                                                 right2*-1.65f +
                                                                 drawDigitsTimesee.up*0.4f +
                                                                 drawDigitsTimesee.forward*0.1f;
            
        }
        else
        {
            drawDigitsTimesee.alignment=(int)DrawDigits.Alignment.LEFT;
            drawDigitsTimesee.position=drawDigitsTimesee.position +
                                                                 right2*-1.00f +
                                                                 drawDigitsTimesee.up*0.4f +
                                                                 drawDigitsTimesee.forward*0.1f;
        }
        drawDigitsTimeser.DoPostRenderFrame();
        drawDigitsTimesee.DoPostRenderFrame();
    }   
    if(drawThoughtCloud!=null)
    {
        drawThoughtCloud.position=GB.scratchWrapper.transform.position+Vector3.up*3;
        drawThoughtCloud.drawNumber=true;
        drawThoughtCloud.height=0.65f;
        drawThoughtCloud.width=2f;      
        // The cloud width follows the number of digits in the product: 2 for three digits, 1.5 for
        // two (for example 6 × 7 = 42) and 1.0 for one.
        if(currTimesee*currTimeser<100)// two digits HACK
        drawThoughtCloud.width=1.5f;
        if(currTimesee*currTimeser<10)// one digit answer HACK
        drawThoughtCloud.width=1.0f;
        drawThoughtCloud.DoPostRenderFrame();
    }
}
/// <summary>
/// If the player wrapper is closer than 2.71 units to Rocky in 3D, it is placed exactly 2.71 units
/// away along the same direction.
/// </summary>
protected void CloseToScratch()
{
    Vector3 diffVec;
    diffVec= GB.scratchWrapper.transform.position -rocky.transform.position;
    float COMP;
    COMP=2.71f;
    COMP*=COMP;
    // Comparing squared lengths (7.3441) avoids a square root. If both positions coincide,
    // Normalize yields zero and the player is put at Rocky's position.
    if(diffVec.sqrMagnitude<COMP)
    {
    float d=2.71f;
        
        diffVec.Normalize();
        GB.scratchWrapper.transform.position = rocky.transform.position + diffVec*d;
    }
}
}
