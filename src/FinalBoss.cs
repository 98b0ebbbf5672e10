/*
 * Runs a boss encounter as a state machine that the caller advances once per frame through
 * DoFrame, which returns 1 when the encounter is over and 0 otherwise. State 0 gathers the boss
 * pieces and drops the head into place. State 1 runs repeated multiplication questions and plays a
 * hit animation on each correct answer. States 2 to 4 lower the fence and slide the door open.
 * DoPostRenderFrame draws the two factors, the times symbol and the thought cloud, but only while
 * state is 1. AddRockyPieces must have been called before a win, because the win path calls
 * rockyFall.InitiateFall.
 */
using UnityEngine;

public class FinalBoss {
  public GameObject 		bossBarrier;
  public GameObject  		rocky;
  public GameObject  		timeserCard;
  public GameObject  		timeseeCard;
  public GameObject			timesSymbol;
  public int		ruinsLevel;
  public Texture2D  answerGreen;
  public Texture2D  answerBlue;
  public Texture2D  answerRed;
  public RockyPiece [] gatherPieces;
  public GameObject  rockyRocks;
  public GameObject  ball;
  public GameObject  finalBossDoor;
  public GameObject  finalBossDoorStart;
  public GameObject  finalBossDoorEnd;
  public GameObject  rockyHead;
  public Vector3	 headLoc;

  protected BasketBossAnswer  basketBossAnswer;

  protected DrawDigits        drawDigitsTimeser;
  protected DrawDigits        drawDigitsTimesee;
  protected DrawThoughtCloud_PS   drawThoughtCloud;
  protected RockyFall         rockyFall;
  protected GameObject        rockyPieces;

  protected int       currTimesee;
  protected int       currTimeser;
  protected float     displayTime;

  protected int       state;
  protected int       subMode_Startup;
  protected int       subMode_Battle;
  protected int       subMode_Rocky;
  protected int       numAnswered;

  protected float     startTime_Door;

  protected GameObject fence;
  protected Vector3 	fenceStart;
  protected Vector3 	fenceEnd;
  protected GameObject	fenceMeshLocation;

  protected BallControl_script bcont;
  protected BossTopShadow_script    	bossTopShadow;

  protected bool			dropping;
  protected bool			dropped;
  protected float			dropTime;
  protected float			waitTime;	

  protected GameObject		assembleBkgd;

  // ********** PUBLIC METHODS **********
  // ************************************

  public FinalBoss ( ) 
  { 
    state            = 0;
    subMode_Startup  = 0;
    subMode_Battle   = 0;
    subMode_Rocky    = 0;
	numAnswered		 = 0;

    // The scene must contain an object named this way with this component, or the following
    // GetComponent and cast fail at construction.
    bossTopShadow = (BossTopShadow_script) GameObject.Find( "BossLight").GetComponent( typeof(BossTopShadow_script));
    ScoreControl_script.won = false;
	
	fence = GameObject.Find("FenceMiddle_c_");
	 if ( fence == null ) {
	 	Debug.Log( "Fence is Null");
	 } else {
	 	fenceStart = fence.transform.position;
		// State 3 lerps the fence from fenceStart down to this point, 1.5 units lower.
		fenceEnd   = fenceStart + Vector3.down*1.5f;
	 }
	
	 
	
	 timesSymbol  = GameObject.Find( "Times Symbol");
	 // Kept hidden here and switched on in post-render only while both digit drawers exist in
	 // state 1.
	 timesSymbol.active = false;
	 timesSymbol.layer = 11;
	 
	 fenceMeshLocation = GameObject.Find("FenceMiddle_c_ 1");
	 
	dropping = false;
	dropped = false;
	 
	 // State 1 compares against this timestamp before clearing each question.
	 displayTime = Time.time;
  }

  // ****************************************************
  
  public int DoFrame( ) 
  {
    return _DoFrame();
  }

  // ****************************************************
  public void AddRockyPieces( GameObject _rockyPieces)
  {
    _AddRockyPieces( _rockyPieces);
  }

  // ****************************************************
  public void DoPostRenderFrame( )
  {
    _DoPostRenderFrame();
  }


  // ********** PROTECTED METHODS **********
  // *****************************************
  protected void _AddRockyPieces( GameObject _rockyPieces)
  {
    rockyPieces = _rockyPieces;
    // An existing MeshCollider on the barrier is reused, and one is added only when absent.
    // RockyFall then receives a collider either way.
    MeshCollider  bossBarrierCollider = (MeshCollider) bossBarrier.GetComponent(typeof(MeshCollider));
    if ( bossBarrierCollider == null ) 	   	{
 	  	bossBarrierCollider = (MeshCollider) bossBarrier.AddComponent( typeof(MeshCollider));
	}
    rockyFall = new RockyFall( rockyPieces, bossBarrierCollider);
    rockyFall.factor        = 2.0f;
    rockyFall.meshMode      = 1;         // Debris Mesh
    rockyFall.finalBoss		= true;
  }

  // ****************************************************
  public  int _DoFrame( )
  {
    // Once pieces are added, the fall simulation ticks every frame whatever the state, so the
    // debris keeps moving through the door sequence.
    if ( rockyFall != null ) {
      rockyFall.DoFrame();
    }

    if ( state == 0 ) 
	{
		// Startup sub-mode 0 runs a single frame: it starts every piece gathering, caches the ball
		// controller and starts the looping assemble sound.
		if ( subMode_Startup == 0 ) 
		{
		    for ( int p = 0; p < gatherPieces.Length; p++) {
		      gatherPieces [p].InitiateGather();
		    }
		    subMode_Startup = 1;
   		  
   		    bcont = (BallControl_script) ball.GetComponent(typeof(BallControl_script));
			
			assembleBkgd = new GameObject("Background Assemble Sounds");
			assembleBkgd.AddComponent<AudioSource>();
			assembleBkgd.audio.clip = SndR.R.rockyAssemble;
			assembleBkgd.audio.loop = true;
			assembleBkgd.audio.Play();
		}
		if ( subMode_Startup == 1 ) 
		{
		    int t;
		    bool	assembled = true;
		    for ( int i = 0; i < gatherPieces.Length; i++) {
					// DoFrame returns 0 while a piece is still moving toward the boss position.
					// The head is forced to count as arrived so it never blocks assembly, because
					// DropHead moves it separately.
					t = gatherPieces[i].DoFrame( rocky.transform.position);
					if (gatherPieces[i].GetName() == "rock_Head1")
					  t = 1; //ignore head
				 	// The first piece reporting non-zero stops and destroys the assemble sound.
				 	if ( t == 0 ) 
						assembled = false;
					else if(assembleBkgd != null)
					{
						assembleBkgd.audio.Stop();
						GameObject.Destroy(assembleBkgd);
					}
	 
 		    }
		    // On the first assembled frame, the head is made kinematic with gravity off so only
		    // DropHead moves it. Later frames keep calling DropHead until it reports true.
		    if ( (assembled == true) && !dropped)
			{
				if(!dropping)
				{
		    		rockyHead.rigidbody.isKinematic = true;
					dropping = true;
					dropTime = Time.time;
					rockyHead.rigidbody.useGravity = false;
				} else {
					dropped = DropHead();
				}
			} else if ( (assembled == true) && ((Time.time - waitTime) > 1.5f)) {
		      	rockyRocks.SetActiveRecursively(false);
		      	rocky.SetActiveRecursively(true);
   		        bossTopShadow.radius = 7.0f;
		      	rocky.animation.wrapMode = WrapMode.Once;
		      	rocky.animation.Play("idle");
                state = 1;
                ScoreControl_script.StartFinalBossBattle();
			} else if(bossTopShadow.radius > 7.2f)
				bossTopShadow.radius -= Time.deltaTime*2;
		}
    }


    // ******************************************** 
    // BATTLE !!!!!!!!!!
    // ******************************************** 
    // ******************************************** 
    else if ( state == 1 )  //BATTLE !!!!!!!!!!!!!!
	{
      	// subMode_Battle 0 fetches the factors and 1 builds the drawers and input. 2 polls for an
      	// answer. 6 keeps the answer display ticking after a win. 7 waits until subMode_Rocky 1
      	// resets it to 0.
      	if (subMode_Battle == 0) {

          currTimesee = ScoreControl_script.GetFinalBossBattleTimesee();
          currTimeser = ScoreControl_script.GetFinalBossBattleTimeser();
	      subMode_Battle ++;
        } else if (subMode_Battle == 1) {
          // These were nulled when the last question was cleared, so they are rebuilt with the new
          // factors each round.
          if ( drawDigitsTimeser == null ) {
              drawDigitsTimeser = new DrawDigits(answerRed,answerGreen,answerBlue);
              drawDigitsTimeser.number = currTimeser;
          }
          if ( drawDigitsTimesee == null ) {
              drawDigitsTimesee = new DrawDigits(answerRed,answerGreen,answerBlue);
              drawDigitsTimesee.number = currTimesee;
          }
          if ( drawThoughtCloud == null ) {
              drawThoughtCloud = new DrawThoughtCloud_PS( ball);
              drawThoughtCloud.upFactor      =  9.16f;
              drawThoughtCloud.sideFactor    =  0.833f;
          }
          if ( basketBossAnswer == null ) {
              basketBossAnswer = new BasketBossAnswer( currTimeser, currTimesee, drawThoughtCloud, ball);
              basketBossAnswer.finalBoss = true;
              basketBossAnswer.EnableInput();
          }
	      drawDigitsTimeser.alignment = 1;
	      drawDigitsTimesee.alignment = 1;
          drawDigitsTimeser.height = 1.62f;
          drawDigitsTimesee.height = 1.8f;
          // The fact starts with the product, for example 7 and 8 give 56.
          ScoreControl_script.StartFact( currTimeser * currTimesee);
			WalkScratch_script.startThinking = true;
          subMode_Battle++;
        } else if (subMode_Battle == 2) {
          // Answer codes: 0 means still waiting, 1 correct, 2 wrong and 3 discard and refetch
          // without counting. 4 ends the fact without counting.
          int t = basketBossAnswer.DoFrame();
          if ( t == 1 ) {
		       basketBossAnswer.DisplayCorrectAnswerGreen( 1.0f);
               ScoreControl_script.GotFinalAnswerRight(currTimesee);
			   WalkScratch_script.stopThinkingYeah = true;
    	       // The subMode_Rocky block below runs in this same frame, so the swing starts at
    	       // once.
    	       subMode_Rocky = 3; // swing
       	       numAnswered++;
          }
	      else if(t == 2)
		  {
		       ScoreControl_script.GotFinalAnswerWrong( currTimesee);
               ScoreControl_script.EndFact();
	     	   subMode_Rocky = 1; // don't swing
        	   numAnswered++;	
		       // The 0.3 s clear delay in subMode_Rocky 1 counts from this moment.
		       displayTime = Time.time;
		       subMode_Battle = 7;
			   
		   // A wrong answer can still end the battle when the score says it is won. DoFrame then
		   // reports completion at once.
		   if (ScoreControl_script.won)
		     {
		           ScoreControl_script.EndFinalBossBattle();
			       timesSymbol.active = false;
		           return 1;
      	      }
		  }
		  if(t == 3)
		  {

               ScoreControl_script.EndFact();
		       basketBossAnswer = null;
		       drawThoughtCloud.CleanUp();
		       drawThoughtCloud = null;
		       drawDigitsTimeser = null;
		       drawDigitsTimesee = null;
	     	   // Going straight back to sub-mode 0 makes the next frame fetch fresh factors.
	     	   subMode_Battle = 0;
			   
		  }
		  if(t == 4)
		  {
		       ScoreControl_script.EndFact();		  
		       subMode_Battle = 7;
	     	   // displayTime is not refreshed here, so the 0.3 s delay counts from its last value.
	     	   subMode_Rocky = 1; // don't swing
		  }
		  
		
          // An unanswered question whose timer has run out is scored exactly like a wrong answer.
          if ( (t == 0) && ScoreControl_script.timeRanOut ) {
                 ScoreControl_script.GotFinalAnswerWrong( currTimesee);
		         WalkScratch_script.sadThinking = true;
                 ScoreControl_script.EndFact();
             subMode_Battle = 7;
	         subMode_Rocky = 1; // don't swing
       	     numAnswered++;
                 if (ScoreControl_script.won)
                 {
                     ScoreControl_script.EndFinalBossBattle();
				     timesSymbol.active = false;
                     return 1;
          }
		 }
       }
	   else if ( subMode_Battle == 6 )
	   {
	     if(basketBossAnswer != null) basketBossAnswer.DoFrame();
		}
	   





		// The boss animation sub-mode is evaluated every battle frame after the question logic.
		if ( subMode_Rocky == 0 ) 
		{
	     if ( ! rocky.animation.isPlaying ) {
	       rocky.animation.wrapMode = WrapMode.Loop;
		   rocky.animation.CrossFade("idle");
		 }


		} else if ( subMode_Rocky == 1 ) 
		{
	      // Once 0.3 s have passed since displayTime, all per-question objects are dropped and
	      // battle sub-mode 0 starts the next question.
	      if ( (Time.time - displayTime) > 0.3f ) {
		 	subMode_Battle = 0;
		 	subMode_Rocky = 0;
		 	basketBossAnswer = null;
		 	drawThoughtCloud.CleanUp();
		 	drawThoughtCloud = null;
		 	drawDigitsTimeser = null;
		 	drawDigitsTimesee = null;
	     	timesSymbol.active = false;
		    }	        
	    } else if ( subMode_Rocky == 2 ) {
	      // After a hit animation finishes, the boss returns to looping idle through sub-mode 0.
	      if ( ! rocky.animation.isPlaying ) {
	        subMode_Rocky = 0;
	      }
		} else if (subMode_Rocky == 3) {
          // SWING ROCKY
          rocky.animation.wrapMode = WrapMode.Once;
          // decide randomly which hit animation we want to use
          if(Random.value > 0.5f)
            rocky.animation.CrossFade("left hit");
          else
            rocky.animation.CrossFade("right hit");
          // Sub-mode 2 then waits for the hit animation to finish before returning to idle.
          subMode_Rocky = 2;
          drawDigitsTimeser = null;
          drawDigitsTimesee = null;
          timesSymbol.active = false;
		  // On a win, the boss moves to step-back. Battle sub-mode 6 keeps the answer object
		  // updating, and the door timer starts.
		  if( ScoreControl_script.won)
		     {
		       subMode_Rocky = 8;
			   subMode_Battle = 6;
			   startTime_Door = Time.time;
	      	}
		} else if ( subMode_Rocky == 4 ) { // Hit still
          subMode_Rocky = 2;
          timesSymbol.active = false;

	    } else if ( subMode_Rocky == 7 ) { // Display Walls
          // Two seconds after startTime_Door, the boss hands off to the door sequence and switches
          // the fence hover off.
          if ((Time.time - startTime_Door) > 2.0f) {
            state = 2;       // start open door
            subMode_Rocky = 9;
            startTime_Door = Time.time;
            Hover_script fenceScript = (Hover_script) fence.GetComponent( typeof(Hover_script));
            fenceScript.Off();
           }

       } else if ( subMode_Rocky == 8 ) { // Rocky Step Back	
     	 // The battle result is settled only after the current animation ends. A loss returns 1
     	 // while still in state 1. A win shakes the boss and starts the debris fall.
     	 if ( ! rocky.animation.isPlaying ) {
		   ScoreControl_script.EndFinalBossBattle();
		   if(ScoreControl_script.DidWeWinFinalBattle())
		   {
		 		subMode_Rocky = 7;
		    	rocky.animation.CrossFade("shake");
		  		rockyFall.InitiateFall();		  
		   } else return 1;
	    } 
	  

	  }
	} else if ( state == 2 ) 
	{ 
	  // pause before open
	  if ((Time.time - startTime_Door) > 3.0f) {
		// After a 3 s pause, the fence-movement loop starts on the fence mesh object.
		state = 3;
		startTime_Door = Time.time;
		fenceMeshLocation.AddComponent(typeof(AudioSource));
		fenceMeshLocation.audio.loop = true;
		fenceMeshLocation.audio.playOnAwake = false;
		fenceMeshLocation.audio.clip = SndR.R.fenceMovement;
		fenceMeshLocation.audio.Play();
	  }
	} else if ( state == 3 )
	{
	  // move walls down
	  float t = (Time.time - startTime_Door)/2.0f;
	  // t normalises 2 s of motion, so 1 s gives 0.5 and the fence sits 0.75 units down. At t = 1
	  // the barrier is disabled and the door sound starts.
	  if ( t > 1.0f ) {
		t = 1.0f;
		fenceMeshLocation.audio.Stop();
		state = 4;
		startTime_Door = Time.time;
		bossBarrier.active = false;
		finalBossDoor.AddComponent(typeof(AudioSource));
		finalBossDoor.audio.loop = true;
		finalBossDoor.audio.playOnAwake = false;
	    finalBossDoor.audio.clip = SndR.R.doorOpening;
		finalBossDoor.audio.Play();
	  }
	  fence.transform.position = Vector3.Lerp( fenceStart, fenceEnd, t);
	} else if ( state == 4 ) 
	{
	  // open door location.
	  float t = (Time.time - startTime_Door)/5.0f;
	  if ( t < 0.0f ) t = 0.0f;
	  if ( t > 1.0f ) t = 1.0f;
	  finalBossDoor.transform.position = Vector3.Lerp( finalBossDoorStart.transform.position, finalBossDoorEnd.transform.position, t);
	  // DoFrame returns 1 once the door reaches its end.
	  if ( t == 1.0f ) {
	    finalBossDoor.audio.Stop(); 
		AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone, finalBossDoor.transform.position);
	    return 1;
	  }
	}

	return 0;
  }
  
  // ****************************************************
  protected void _DoPostRenderFrame()
    {
	  // Outside battle, the times symbol is kept hidden and nothing is drawn.
	  if ( state != 1 ) {
	    timesSymbol.active = false;
	    return;
	  }
	
      if ( (drawDigitsTimeser != null) && (drawDigitsTimesee != null) ) {
        // The positions are reassigned from the cards every frame, so the += offsets below do not
        // build up across frames.
        drawDigitsTimeser.position = timeserCard.transform.position;
        drawDigitsTimesee.position = timeseeCard.transform.position;
        drawDigitsTimeser.forward = timeserCard.transform.TransformDirection(Vector3.forward);
        drawDigitsTimesee.forward = timeseeCard.transform.TransformDirection(Vector3.forward);
        drawDigitsTimeser.up = timeserCard.transform.TransformDirection(Vector3.up);
        drawDigitsTimesee.up = timeseeCard.transform.TransformDirection(Vector3.up);
        
        // Each card's right axis is the cross product of its up and forward axes, and the offsets
        // below are measured along it.
        Vector3 righttimeser 	= Vector3.Cross( drawDigitsTimeser.up, drawDigitsTimeser.forward);
        Vector3 righttimesee 		= Vector3.Cross( drawDigitsTimesee.up, drawDigitsTimesee.forward);
		
		// The symbol sits at the midpoint of the two cards, raised 0.9 along the timeser card's up
		// and moved 1.45 against the timesee card's right.
		Vector3  timesPosition = (timeseeCard.transform.position + timeserCard.transform.position);
		timesPosition /= 2f;
		timesSymbol.transform.position = timesPosition + timeserCard.transform.TransformDirection(Vector3.up)*0.9f + righttimesee*(-1.45f);
		timesSymbol.transform.rotation = rocky.transform.rotation;
		timesSymbol.transform.Rotate(90, 0, 0);
		timesSymbol.active = true;
		
		// Single-digit numbers use alignment 1 and a larger sideways shift, for example 2.33
		// instead of 1.45, to keep them centred on the card.
		if(drawDigitsTimeser.number < 10)
		{
			drawDigitsTimeser.alignment = 1;
			drawDigitsTimeser.position +=  righttimeser*(-2.33f) + drawDigitsTimeser.up*(-0.2f) + drawDigitsTimeser.forward*(0.0f);
		}
		else
		{
			drawDigitsTimeser.alignment = 0;
			drawDigitsTimeser.position +=  righttimeser*(-1.45f) + drawDigitsTimeser.up*(-0.2f) + drawDigitsTimeser.forward*(0.0f);
		}
		
		if(drawDigitsTimesee.number < 10)
		{
			drawDigitsTimesee.alignment = 1;
			drawDigitsTimesee.position += righttimesee*(-3.0f) + drawDigitsTimesee.up*(0.45f)  + drawDigitsTimesee.forward*(0.166f);
			 }
		else
		{
			drawDigitsTimesee.alignment = 0;
			drawDigitsTimesee.position += righttimesee*(-1.9f) + drawDigitsTimesee.up*(0.45f)  + drawDigitsTimesee.forward*(0.166f);
		}

        drawDigitsTimeser.DoPostRenderFrame(); 
        drawDigitsTimesee.DoPostRenderFrame(); 
      }
      if ( drawThoughtCloud != null ) {
        drawThoughtCloud.position = GB.scratchWrapper.transform.position + Vector3.up*3f;
        drawThoughtCloud.drawNumber = true;
        drawThoughtCloud.height     = 0.65f;
        drawThoughtCloud.width      = 2.0f;
        // Cloud width follows the product's digit count. For example, 12×9=108 keeps 2.0, 6×7=42
        // gives 1.5 and 3×3=9 gives 1.0.
        if ( (currTimesee * currTimeser) < 100 ) {
          drawThoughtCloud.width      = 1.5f;
        }
        if ( (currTimesee * currTimeser) < 10 ) {
          drawThoughtCloud.width      = 1.0f;
        }
        drawThoughtCloud.DoPostRenderFrame();
      }
  
    }
	

	protected bool DropHead()
	{
		// t reaches 1 after one second from dropTime.
		float t = (Time.time - dropTime)/1.0f;
		if ( t > 1.0f ) t = 1.0f;
		
		// Within a squared distance of 0.5 (about 0.71 units), the head snaps to headLoc and
		// records waitTime for the startup delay.
		float delta = (rockyHead.transform.position - headLoc).sqrMagnitude;
		if (delta < 0.5f) {
			rockyHead.transform.position = headLoc;
		  	waitTime = Time.time;
			t = 1.0f;
		} else {	
			// The lerp starts from the head's current position, so each frame covers a growing
			// fraction of the remaining gap and the motion eases in.
			rockyHead.transform.position = Vector3.Lerp( rockyHead.transform.position, headLoc, t);
		}
		
		// The hit sound plays and true is returned on the frame t reaches 1, either by snapping or
		// by the one-second limit.
		if(t == 1.0f)
		{
			AudioSource.PlayClipAtPoint(SndR.R.rockyAssembleHit, headLoc, 1.0f);
			return true;
		}
		return false;
	}
}
