/*
 * Runs one fact-question boss battle, advanced by calling DoFrame once per frame until it returns
 * 1. DoFrame is a state machine on mode: -1 finds the boss parts, 0 decides what follows an
 * answer, 1 spends one second breaking off or restoring claw plates, 2 shows a HorizontalFact
 * card, and 4 and 5 open the claw and move the eye to its resting locator. While a card exists,
 * its result on each frame drives scoring and the next decision, and the boss hovers and spins on
 * every frame. Right answers break plates off one at a time, and a failed question restores them
 * all.
 */
using UnityEngine;

// constructed with values and the boss object to use, and the locations
// for the eye to be when not in battle
public class MiniBossBattle {
	
    // various times
    public int timeser, timesee, battleIdx;
    
    /// <summary>
    /// Parent handed to each new HorizontalFact.
    /// </summary>
    public GameObject horizontalBattleCardRoot;
    /// <summary>
    /// Non-null while a question is on screen; mode 0 waits for it to be null before asking the
    /// next question.
    /// </summary>
    protected HorizontalFact factCard;
    
    public Texture2D answerGreen, answerBlue, answerRed;
    
    /// <summary>
    /// Root of the boss hierarchy; it hovers around endLoc and spins on every frame.
    /// </summary>
    public GameObject boss;
    
    // modes
    protected int mode, endMode, decisionMode, targetIdx;
    
    // current times
    protected int currTimesee, currTimeser;
    
    // times for lerping
    protected float startTime;
    
    // boss component objects
    protected GameObject plateA, plateB, plateC, eye, top, topShadow;
    
    // need to wait for scratch to answer?
    protected bool waitingForScratchToAnswer;
    
    
    // 3 eye locations
    protected GameObject eyeLocatorA, eyeLocatorB, eyeLocatorC;
    /// <summary>
    /// currentEye is the locator position where the eye ends up; eyeStartLoc is where the eye was
    /// when the claw began to open.
    /// </summary>
    protected Vector3 currentEye, eyeStartLoc;
    
    // lerping for the claw opening
    protected Vector3 lidStartLoc, lidEndLoc;
    
    /// <summary>
    /// Exploded copies indexed 0 to 2 for plates A to C, kept so that RestorePlates can destroy
    /// them.
    /// </summary>
    protected GameObject[] explodedPlates;
    
    /// <summary>
    /// Start time of the hover sine wave.
    /// </summary>
    protected float hoverStartTime;
    
    /// <summary>
    /// Hover center, taken from the boss position at setup.
    /// </summary>
    protected Vector3 endLoc;

    ////////////////////////////////
    // test constructor
    public MiniBossBattle() {
    	// Starts at mode -1 so the first DoFrame runs setup. targetIdx 1 means the first right
    	// answer breaks plate B, because plate A is hidden at setup.
    	mode = -1;
    	decisionMode = 2;
    	targetIdx = 1;
    	endMode = 0;
    	waitingForScratchToAnswer = false;
    	
    	GB.CurrentGameModeMusic = GB.GameModeMusicEnum.BOSSBATTLE;
    	
    	SetEyeLocations();
    }
    
    
    // non-test constructor
    public MiniBossBattle( GameObject _boss, int idx ) {
		boss = _boss;
		
		SetEyeLocations();
		
		// Any idx other than 0 or 1 selects locator C; DoFrame's setup picks the locator again
		// from battleIdx.
		if ( idx == 0 )
			{ currentEye = eyeLocatorA.transform.position; }
		else if ( idx == 1 )
			{ currentEye = eyeLocatorB.transform.position; }
		else
			{ currentEye = eyeLocatorC.transform.position; }
		
		eye = FindChild( boss, "MetalEye_Final" );
		topShadow = FindChild( eye, "TopShadow" );
		
		
		// Hides the whole boss, then re-enables only the eye and hides its TopShadow, so the eye
		// alone rests at its locator.
		boss.SetActiveRecursively( false );
		
		eye.SetActiveRecursively(true);
		topShadow.SetActiveRecursively(false);
		
		
		eye.transform.position = currentEye;

    }
    
    ////////////////////////////////
    // frame update, main boss controller stuff
	// 0 - in progress
	// 1 - done

    public int DoFrame() {
    	
    	float pct;
        
        // Setup on the first call: activates the boss and finds its parts by path; a missing part
        // makes FindChild log and call Application.Quit.
        if ( mode == -1 ) {
            boss.SetActiveRecursively( true );
            
            plateA = FindChild( boss, "MetalClaw_Final/MetalEye_RefMaker_3:topClaw/MetalEye_RefMaker_3:plateA" );
            plateB = FindChild( boss, "MetalClaw_Final/MetalEye_RefMaker_3:topClaw/MetalEye_RefMaker_3:plateB" );
            plateC = FindChild( boss, "MetalClaw_Final/MetalEye_RefMaker_3:topClaw/MetalEye_RefMaker_3:plateC" );
            
            eye = FindChild( boss, "MetalEye_Final" );
            
            top = FindChild( boss, "MetalClaw_Final" );
            
            topShadow = FindChild( eye, "TopShadow" );
            
            
            // deal with plates
            plateA.SetActiveRecursively( false );
            
            explodedPlates = new GameObject[3];
            // Plate A starts broken off. The scene's exploded copy for this battle, named like
            // plateA_Explode_0, is recorded so that RestorePlates can remove it.
            explodedPlates[0] = GameObject.Find( "plateA_Explode_" + battleIdx );
            explodedPlates[1] = null;
            explodedPlates[2] = null;
            
            
            // choose correct eye location
            if ( battleIdx == 0 )
                { currentEye = eyeLocatorA.transform.position; }
            if ( battleIdx == 1 )
                { currentEye = eyeLocatorB.transform.position; }
            if ( battleIdx == 2 )
                { currentEye = eyeLocatorC.transform.position; }

            // keep track in scorecontrol
            ScoreControl_script.StartMiniBossBattle( battleIdx );


            // Question flow begins on the next frame, and endLoc fixes the hover center.
            mode = 0;
            
            hoverStartTime = Time.time;
            
            endLoc = boss.transform.position;
        }
        else if ( mode == 0 ) {
            
            // decisionMode 0, set after a right answer, moves on to the next plate.
            if ( decisionMode == 0 ) {
                decisionMode = 2;
                ++targetIdx;
                mode = 1;
                startTime = Time.time;
            }
            else if ( decisionMode == 1 ) {
                // decisionMode 1, set after a failed question, resets targetIdx to 0. If it was
                // already 0, nothing needs restoring and mode stays 0; otherwise mode 1 restores
                // all plates.
                decisionMode = 2;
                
                if ( targetIdx == 0 ) {
                	mode = 0;
                }
                else {
                	mode = 1;
                }
                
                targetIdx = 0;
                startTime = Time.time;
            }
            else if ( decisionMode == 2 && factCard == null ) {
            	// Asks the next question only after the previous card has been destroyed.
            	mode = 2;
            }

        }
        else if ( mode == 1 ) {
            
            // One-second step; the clamp lets pct reach exactly 1.
            pct = (Time.time - startTime) / 1;
            if ( pct < 0 ) { pct = 0; }
            if ( pct > 1 ) { pct = 1; }
            
            if ( targetIdx == 0 ) {
                // Restore and remove are called on every frame of the step but act only on the
                // first, because both skip plates that are already in the wanted state.
                RestorePlates();
            }
            else if ( targetIdx == 1 ) {
                RemovePlates( plateA );
            }
            else if ( targetIdx == 2 ) {
                RemovePlates( plateB );
            }
            else if ( targetIdx == 3 ) {
                RemovePlates( plateC );
            }
            else if ( targetIdx == 4 ) {
            }


            if ( pct == 1 ) {
                mode = 0;
                
                // targetIdx 4 means all three plates are gone, so the battle's scoring ends and
                // mode 4 opens the claw.
                if ( targetIdx == 4 ) {
                    mode = 4;
                
                    ScoreControl_script.EndMiniBossBattle();
                }
            }
        }
        else if ( mode == 2 ) {
            currTimesee = ScoreControl_script.GetMiniBossBattleTimesee();
            currTimeser = ScoreControl_script.GetMiniBossBattleTimeser();
            
            // Plays a random one of the first four question clips at the camera position.
            AudioUtils_script.PlayDelayedAtPoint( SndR.R.qMusic[ Random.Range( 0, 4 ) ], Time.time, 1f, Camera.main.transform.position );

            factCard = new HorizontalFact( currTimeser, currTimesee, horizontalBattleCardRoot );
            
            // important to do this first time, to create initial card
            FaceScratch();
            
            
            factCard.answerGreen = answerGreen;
            factCard.answerBlue = answerBlue;
            factCard.answerRed = answerRed;
            
            
            factCard.DoFrame();
  
            // Passes the product of the two factors; for example, 3 and 4 give 12.
            ScoreControl_script.StartFact( currTimeser * currTimesee );
  
            // yeah!
            WalkScratch_script.startThinking = true;
  
            // then wait for its results
            waitingForScratchToAnswer = true;
            
            
            // mode 3 has no branch of its own; the card handling below runs it.
            mode = 3;
        }
        
        
        // hover
        float hoverSpeed = 2;
            
        float t = Time.time - hoverStartTime;
        // One hover cycle every two seconds, with amplitude 0.1: at t = 0.5, b = 0.25 and the boss
        // sits 0.1 above endLoc.
        float b = t * hoverSpeed / 4;

        float y = Mathf.Sin( 2 * Mathf.PI * b ) * 0.1f;

        Vector3 loc = endLoc;
        loc.y += y;

        boss.transform.position = loc;

        // Spins 45 degrees per second.
        boss.transform.Rotate( 0, 45 * Time.deltaTime, 0 );
        
        
        if ( factCard != null ) {
            // Each result code gets its own handling. 1 scores a right answer and queues the next
            // plate, 2 scores a wrong one, 3 removes the card and resets progress, 4 shows the
            // green answer, and 5 removes the card without changing mode.
            int factRes = factCard.DoFrame();
            
            FaceScratch();
            
            // if answered correctly, continue
            if ( factRes == 1 ) {
                factCard.DisplayCorrectAnswerGreen( 1, true );
                ScoreControl_script.GotAnswerRight();
                
                // !
                WalkScratch_script.stopThinkingYeah = true;
                
                mode = 0;
                decisionMode = 0;
                
                waitingForScratchToAnswer = false;
            }
            // if answered incorrectly, die and restart
            if ( factRes == 2 ) {

                factCard.DisplayWrongAnswerRed( 2 );
                ScoreControl_script.GotAnswerWrong();
                
                // A wrong answer ends both battles and requests a restart only when GotBlasted
                // reports true; otherwise play continues with the card.
                bool gotBlasted = ScoreControl_script.GotBlasted();

                if ( gotBlasted == true )
                {
                	WalkScratch_script.lyingDownTime = 2f;
                	
	            	ScoreControl_script.EndFact();
	               	ScoreControl_script.EndMiniBossBattleDied();
	               	ScoreControl_script.EndBasketBossBattle();
                	
                	TAWindowBase.RaiseRestartDied( true, 2f );
            	}
                
                // !
                WalkScratch_script.sadThinking = true;

                // Clearing this keeps the timeout check below from scoring the same question
                // again.
                waitingForScratchToAnswer = false;

            }
            else if ( factRes == 3 ) {
                ScoreControl_script.EndFact();
                factCard.Destroy();
                factCard = null;
                
                mode = 0;
                decisionMode = 1;
            }
            if ( factRes == 4 ) {
                factCard.DisplayCorrectAnswerGreen( 2 );
            }
            if ( factRes == 5 ) {
               	ScoreControl_script.EndFact();
               	factCard.Destroy();
               	factCard = null;

            }
            
            // if time has run out and sstill waiting for an answer
            if ( ScoreControl_script.timeRanOut && waitingForScratchToAnswer ) {
                
                // A timeout counts as a wrong answer, then removes the card at once and resets
                // progress in the same way as result 3.
                ScoreControl_script.GotAnswerWrong();
                
                bool gotBlasted = ScoreControl_script.GotBlasted();

                if ( gotBlasted == true )
                {
                	WalkScratch_script.lyingDownTime = 2f;
                	
	            	ScoreControl_script.EndFact();
	               	ScoreControl_script.EndMiniBossBattleDied();
	               	ScoreControl_script.EndBasketBossBattle();
	            	
	            	TAWindowBase.RaiseRestartDied( true, 2f );
            	}
                
                
                // !
                WalkScratch_script.sadThinking = true;
                waitingForScratchToAnswer = false;

                ScoreControl_script.EndFact();
               	factCard.Destroy();
               	factCard = null;
                
                mode = 0;
                decisionMode = 1;
            }

        }
        ////////////////////////////////
        // boss complete, open to reveal eye, move eye, remove boss
        else if ( mode == 4 ) {
            
            // Closing sequence: endMode 0 plays the claw's idle clip, 1 waits for it to stop, and
            // 2 lifts the claw 50 units over two seconds while spinning it 360 degrees per second.
            if ( endMode == 0 ) {
                eyeStartLoc = eye.transform.position;
                
                top.animation.Play( "idle" );
                startTime = Time.time;
                
                endMode = 1;
            }
            else if ( endMode == 1 ) {
                if ( !top.animation.isPlaying ) {
                    
                    startTime = Time.time;
                    
                    lidStartLoc = top.transform.position;
                    lidEndLoc = lidStartLoc + Vector3.up * 50;
                    
                    endMode = 2;
                }
            }
            // raise claw on the vertical axis
            else if ( endMode == 2 ) {
                float lerpT = (Time.time - startTime) / 2;
                if ( lerpT > 1 ) { lerpT = 1; }
                
                if ( lerpT == 1 ) {
                    // Hides the whole boss, then re-enables the eye so that it alone remains for
                    // mode 5.
                    boss.SetActiveRecursively( false );
                    eye.SetActiveRecursively( true );
                    
                    mode = 5;
                    startTime = Time.time;
                }
                else {
                    top.transform.position = Vector3.Lerp( lidStartLoc, lidEndLoc, lerpT );
                    top.transform.rotation *= Quaternion.Euler( 0, 360 * Time.deltaTime, 0 );
                }
            }
        }
        ////////////////////////////////
        // tweener, eye removal
        else if ( mode == 5 ) {
            
            // Over 1.5 seconds, the eye moves to currentEye and shrinks from 1 to 0.9; for
            // example, at lerpT 0.5 the scale is 0.95. Its TopShadow is hidden after the halfway
            // point.
            float lerpT = (Time.time - startTime) / 1.5f;
            if ( lerpT > 1 ) { lerpT = 1; }

            // wait a moment to remove ring of death
            if ( topShadow.active && lerpT > 0.5f ) {
                topShadow.SetActiveRecursively( false );
            }

            if ( lerpT == 1 ) {
                
                GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
                
                eye.transform.position = currentEye;
                eye.transform.localScale = new Vector3( 0.9f, 0.9f, 0.9f );
                
                // The final position and scale are set exactly before the battle is reported done.
                return 1;
            } else {


                eye.transform.position = Vector3.Lerp( eyeStartLoc, currentEye, lerpT );

                float lerpedScale = 1f - 0.1f * lerpT;
                eye.transform.localScale = new Vector3( lerpedScale, lerpedScale, lerpedScale );
            }
        }
        
        
        return 0;
    }
    
	/////////////////////////////////
    
    // create my own gameobject that faces scratch, and use that to set rotation of card
    protected void FaceScratch() {
        // factCard must already exist. A temporary object 3 units above the boss looks at the
        // wrapper at its own height, so only its yaw changes. It is then tilted 90 degrees about
        // X, its transform is passed to the card, and the object is destroyed.
        GameObject faceObj = new GameObject();
        faceObj.transform.position = boss.transform.position + Vector3.up * 3;
        faceObj.transform.rotation = boss.transform.rotation;

        Vector3 lookAtPos = GB.scratchWrapper.transform.position;
        lookAtPos.y = faceObj.transform.position.y;
        faceObj.transform.LookAt( lookAtPos );

        faceObj.transform.rotation *= Quaternion.Euler( 90, 0, 0 );

        factCard.SetTransform( faceObj.transform );

        GameObject.Destroy( faceObj );
    }

	/////////////////////////////////
    // delete passed plate object, create new 'exploded' version in its place,
    // with added physics
    protected void RemovePlates( GameObject obj ) {
        
        // Plates that are already removed are skipped, so repeated calls do nothing.
        if ( !obj.active )
            { return; }
        
        
        // instantiate new exploded version
        GameObject explode = (GameObject) GameObject.Instantiate( obj, obj.transform.position, obj.transform.rotation );
        // Characters 20 to 25 of a name like MetalEye_RefMaker_3:plateA spell plateA, giving
        // plateA_Explode_0 in battle 0, the same form that setup looks up.
        explode.name = obj.name.Substring( 20, 6 ) + "_Explode_" + battleIdx;
        
        // remove orig
        obj.SetActiveRecursively( false );
        
        // targetIdx 1 to 3 maps to slots 0 to 2.
        explodedPlates[targetIdx - 1] = explode;
        
        
        float explosionForce = 2000;
        float explosionRadius = 10;
        
        // add colliders and rigidbodies to parts
        foreach ( Transform trans in explode.transform ) {
            // Each direct child of the copy gets a convex MeshCollider, which Unity requires for a
            // mesh collider on a non-kinematic rigidbody, and is pushed outward from the boss
            // center.
            MeshCollider newCol = trans.gameObject.AddComponent<MeshCollider>();
            newCol.convex = true;
            Rigidbody newRig = trans.gameObject.AddComponent<Rigidbody>();
            
            newRig.AddExplosionForce( explosionForce,
                boss.transform.position, explosionRadius );
        }
    }
    
    
    
    /////////////////////////////////
    // turn orig plates back on, remove old exploded versions
    protected void RestorePlates() {
        
        // plate A
        if ( !plateA.active ) {
            
            // Each inactive plate is turned back on and its exploded copy destroyed; active plates
            // are left alone, so calling this on every frame repeats nothing.
            plateA.SetActiveRecursively( true );
            GameObject.Destroy( explodedPlates[0] );
            explodedPlates[0] = null;
        }
        // plate B
        if ( !plateB.active ) {

            plateB.SetActiveRecursively( true );
            GameObject.Destroy( explodedPlates[1] );
            explodedPlates[1] = null;
        }
        // plate C
        if ( !plateC.active ) {

            plateC.SetActiveRecursively( true );
            GameObject.Destroy( explodedPlates[2] );
            explodedPlates[2] = null;
        }
    }
    
	/////////////////////////////////
    
    // pick which basket to look for locators in
    protected void SetEyeLocations() {
        // Baskets 1 to 4 select locators EyeA to EyeD with suffixes 0 to 2; any other basket
        // leaves the locators unassigned.
        if ( LevelControl_script.currentBasket == 1 ) {
            eyeLocatorA = GameObject.Find( "EyeA_0" );
            eyeLocatorB = GameObject.Find( "EyeA_1" );
            eyeLocatorC = GameObject.Find( "EyeA_2" );
        }
        else if ( LevelControl_script.currentBasket == 2 ) {
            eyeLocatorA = GameObject.Find( "EyeB_0" );
            eyeLocatorB = GameObject.Find( "EyeB_1" );
            eyeLocatorC = GameObject.Find( "EyeB_2" );
        }
        else if ( LevelControl_script.currentBasket == 3 ) {
            eyeLocatorA = GameObject.Find( "EyeC_0" );
            eyeLocatorB = GameObject.Find( "EyeC_1" );
            eyeLocatorC = GameObject.Find( "EyeC_2" );
        }
        else if ( LevelControl_script.currentBasket == 4 ) {
            eyeLocatorA = GameObject.Find( "EyeD_0" );
            eyeLocatorB = GameObject.Find( "EyeD_1" );
            eyeLocatorC = GameObject.Find( "EyeD_2" );
        }
    }
    
    /////////////////////////////////
	
	// - finds specified child
    // - logs error (b/c it really shouldn't be missing)
    // - quits (b/c it's an unrecoverable problem)
    protected GameObject FindChild( GameObject obj, string childName ) {
        // figure out name of thing doing the finding
        string objName = "obj(null)";
        if ( obj )
            { objName = obj.name; }
        
        // try to find child
        Transform child = null;
        if ( obj )
            { child = obj.transform.FindChild( childName ); }
        
        // error: child not found
        if ( !obj || !child ) {
            // Same lookup as GB_RockTower_script.FindChild, except that this log message says
            // RockTower where that one says Ruins.
            Debug.Log( objName + "/" + childName + " is null in RockTower" + LevelControl_script.currentBasket );
            Application.Quit();
        }
        
        return child.gameObject;
    }
}
