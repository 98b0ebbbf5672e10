/*
 * Runs the rock tower level each frame: it records frame-rate statistics and minutes played,
 * samples the lightmap under the scratch wrapper to set a global shadow tint, and steps the mini
 * boss, the basket boss, the rock movers and the level's triggers. A true result from the mini
 * boss's Update starts the basket battle. That battle's BasketBossRT is built once, stepped in
 * Update and late-stepped in LateUpdate through the static s_basketBoss until its DoFrame returns
 * 1. Tint sampling flows from GenerateTintList through MedianFilter to SmoothShadows, which share
 * the tints list and the smoothing ring buffer. Update uses miniBoss, bossDoor, topShadow and the
 * triggers without null checks, so they must be assigned before the first frame.
 */
using UnityEngine;
using System.Collections;

public class GB_RockTower_script : MonoBehaviour {
    
    public GameObject sceneRoot;
    
    /// <summary>
    /// Handed to other code through getAmmo; Unity lets public arrays like this be resized in the
    /// Inspector, which overrides the size given here.
    /// </summary>
    public Texture2D[] mentalAmmo = new Texture2D[ 10 ];
    public Texture2D[] cardTextures = new Texture2D[ 12 ];
    /// <summary>
    /// Copied into each new BasketBossRT when the basket battle starts, and also returned by the
    /// get methods below.
    /// </summary>
    public Texture2D answerGreen, answerBlue, answerRed;
    
    public Material[] materials = new Material[ 4 ];
    
    
    protected GameObject mainCamera;
    protected GameObject scratchWrapper;
    protected CharacterController characterController;
    
    protected GameObject scratch;
    protected GameObject battleCardRoot;
    protected GameObject horizontalBattleCardRoot;
    protected GameObject sphereOrig;
    protected GameObject cardGameObject;
    protected GameObject flashCard;
    protected GameObject keyWrapper;
    protected Trigger dropTrigger;
    protected Trigger triggerEnd;
    protected Trigger triggerOpen;
    
    protected GameObject basketGreen;
    protected GameObject basketBlue;
    protected GameObject basketRed;
    protected GameObject basketYellow;
    
    /// <summary>
    /// Non-null only while the basket battle runs; LateUpdate tests it, and it is cleared when the
    /// battle's DoFrame returns 1.
    /// </summary>
    public static BasketBossRT s_basketBoss;
    /// <summary>
    /// Reassigned from miniBoss at the start of the mini boss step in every Update.
    /// </summary>
    public static MiniBossController s_miniBoss;
    protected GameObject rightFoot;
    protected GameObject leftFoot;
    protected GameObject timesSymbol;
    protected GameObject timeseeCard;
    protected GameObject timeserCard;
    protected GameObject attackBall;
    protected Texture2D flash;
    
    
    // ~~~~ Rock tower barriers ~~~~
    protected GameObject doorBarrierA;
    protected GameObject doorBarrierB;
    protected GameObject doorBarrierC;
    protected GameObject doorBarrierD;
    /// <summary>
    /// Barrier deactivated when the basket battle finishes.
    /// </summary>
    protected GameObject doorBarrierCurrent;
    protected GameObject barrierDoorA;
    
    /// <summary>
    /// Shared with the basket boss; its Update is polled each frame while basketFinished or
    /// openingBossDoor is set.
    /// </summary>
    protected DoorOpen bossDoor;
    protected float doorStartTime;
    
    protected GameObject currBasket;
    /// <summary>
    /// barrierDoorAStart is written back to barrierDoorA when the debug toggle closes barrier A
    /// again.
    /// </summary>
    protected Quaternion barrierDoorAStart, barrierDoorAEnd;

    /// <summary>
    /// rockMoverNext is updated every frame and started once by triggerOpen; rockMover is handed to
    /// the basket boss.
    /// </summary>
    protected RockMover rockMover, rockMoverNext;
    protected MiniBossController miniBoss;
    
    /// <summary>
    /// Set while the debug toggle is opening bossDoor, and cleared once bossDoor.Update reports
    /// true.
    /// </summary>
    protected bool basketFinished;
    
    protected bool entranceDoorMoving;
    protected float startTime_EntranceDoor;
    
    protected bool basketBossStarted;
    protected float basketBossStartTime;
    
    /// <summary>
    /// Lowest frame rate seen after the first ten seconds; it starts high so that the first real
    /// reading replaces it.
    /// </summary>
    private float minfps = 1000;
    
    // tint stuff
    protected float scratchTint;
    /// <summary>
    /// A value of -1 makes Update fetch it from LevelControl_script on the next frame.
    /// </summary>
    public int GB_Timeser;
    /// <summary>
    /// Start of the current unrecorded minute of play, in Time.time seconds; it moves on by 60 each
    /// time a minute is recorded.
    /// </summary>
    public float GB_Timeser_time;
    
    public int scratchCanUnlockIdx;
    
    protected bool firstFrame;
    
    /// <summary>
    /// Number of the 13 sample points that GenerateTintList raycasts; it must be at most 13, the
    /// size of posArray.
    /// </summary>
    protected int tintCount;
    
    /// <summary>
    /// Holds boxed float alpha values and is refilled on every frame by GenerateTintList.
    /// </summary>
    protected ArrayList tints;
    
    /// <summary>
    /// Ring buffer of the last ten smoothed inputs; SmoothShadows needs at least ten entries, keeps
    /// currentSmoothAvg as their mean, and uses smoothIndex to point at the oldest entry.
    /// </summary>
    protected float[] smoothList;
    protected int smoothIndex;
    protected float currentSmoothAvg;
    protected CharacterTopShadow_script topShadow;
    
    protected bool shrinking;
    /// <summary>
    /// Scale written back to scratch in every LateUpdate.
    /// </summary>
    protected Vector3 oldScale;
    
    protected GameObject[] respawnLocs;
    
    /// <summary>
    /// Makes the fall sound and the restart request fire only once.
    /// </summary>
    protected bool playedWaaah = false;
    
    
    /// <summary>
    /// Basket battle flags: startedBasket begins the battle, basketBossInitialized makes its setup
    /// run once, and finishedBasket stops it from being stepped.
    /// </summary>
    protected	bool startedA, startedB, startedC, startedBasket, finishedBasket, basketBossInitialized ;
    protected bool openingBossDoor;
    
    /// <summary>
    /// Once-only guards for triggerOpen and for triggerEnd.
    /// </summary>
    protected bool movingEndRocks;
    
    protected bool trigger_DoneDisarmed;
    
    protected float timeOfTextCheckpointReached;
    
    public static bool canTriggerCheckpoint;
    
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
            // Logs the parent name, the child name and the current basket index together, so the
            // message shows which lookup failed and in which basket.
            Debug.Log( objName + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket );
            Application.Quit();
        }
        
        return child.gameObject;
    }
	
	/// <summary>
	/// Plain accessors for the Inspector-assigned answer textures and ammo array; an array is a
	/// reference type, so getAmmo returns the same array this script holds.
	/// </summary>
	public Texture2D getRed()
   	{
	   return answerRed;
   	}
	
	public Texture2D getGreen()
   	{
	   return answerGreen;
   	}
	
	public Texture2D getBlue()
   	{
	   return answerBlue;
   	}
	
	public Texture2D[] getAmmo()
   	{
	   return mentalAmmo;
   	}

	/////////////////////////////////

    // create 'bounds' so that we can apply a transparent shader
    protected void CreateBoundingBoxesForAreas( GameObject area, out Bounds bounds ) {
        
        // Needs at least one Renderer under area, because the first renderer's bounds seed the
        // union; the result covers area and all of its descendants.
        Object[] rens = area.GetComponentsInChildren( typeof( Renderer ) );
        bounds = ((Renderer)rens[0]).bounds;
        
        for( int r = 1; r < rens.Length; ++r ) {
            bounds.Encapsulate( ((Renderer)rens[r]).bounds );
        }
        
        // Bounds.Expand grows the size by 2, so each face moves out by 1 unit; for example, a box
        // 4 units wide becomes 6 units wide.
        bounds.Expand( 2f );
    }
    
    
    protected void RecursivelyAddColliders( Transform node ) {
        GameObject child = node.gameObject;
        
        // if a 'c' type collision object
        string name = child.name;
        bool isColNode = false;
        // Slides a 3-character window over the name. Stopping at Length - 2 keeps Substring in
        // range, and names shorter than three characters never match. For example, rock_c_01
        // matches at index 4.
        for ( int j = 0; j < name.Length - 2; ++j ) {
            if ( name.Substring( j, 3 ).Equals( "_c_" ) )
                { isColNode = true; }
        }
        
        // if a 'rc' type collision object
        for ( int j = 0; j < name.Length - 3; ++j ) {
            // _rc_ is tested on its own because it does not contain _c_; a name such as ledge_rc_2
            // matches here.
            if ( name.Substring( j, 4 ).Equals( "_rc_" ) )
                { isColNode = true; }
        }
        
        // add the colliders, since this is a 'c' type object
        if ( isColNode && child.GetComponent( typeof( MeshCollider ) ) == null )
            { child.AddComponent( typeof( MeshCollider ) ); }
        
        // barriers have their own layer
        if ( name.Length >= 7 && name.Substring( 0,7 ).Equals( "barrier" ) )
            { child.layer = 11; }
        
        // Depth-first over every descendant, so the whole hierarchy below the first call gets
        // colliders and barrier layers; layer 11 is the layer that GenerateTintList's raycast mask
        // skips.
        foreach ( Transform grandchild in node ) {
                
            // recursive call, on child
            RecursivelyAddColliders( grandchild );
        }
    }


    /////////////////////////////////
    // FRAME UPDATE

    public void Update() {
        // Input is processed before the noUpdate check, so it keeps running after the end trigger
        // has frozen the rest of this method.
        TAInput.DoFrame();
        if ( GB.noUpdate )
            { return; }
        
        // Frame rate from Unity's smoothed delta. Readings of 10000 or more are left out of the
        // max and the total below, but the minimum takes every reading.
        float currentFPS = 1f / Time.smoothDeltaTime;
        
        // keep track of max
        if ( currentFPS < GB.fpsMin )
            { GB.fpsMin = currentFPS; }
        if ( currentFPS > GB.fpsMax && currentFPS < 10000 )
            { GB.fpsMax = currentFPS; }
        // keep track of ave
        if ( currentFPS < 10000 )
            { GB.fpsTotal += currentFPS; }
        // Frame counter paired with fpsTotal to give an average.
        ++GB.framesTotal;
        
        // if taken beyond initial loading process
        if ( Time.time > 10f && currentFPS < minfps ) {
            // The ten-second delay keeps slow loading frames from setting the minimum.
            minfps = currentFPS;
        }
        
        // display fps if needed
        if ( GB.debugBuild )
            { guiText.text = currentFPS.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0"); }
        else
            { guiText.text = ""; }
        
        
        // The value -1 marks the timeser as unknown and triggers a lookup.
        if ( GB_Timeser == -1 )
            { GB_Timeser = LevelControl_script.GetTimeser(); }
        
        // update completed minutes count
        if ( Time.time - GB_Timeser_time >= 60 ) {
            // A frame records at most one minute, and after a long gap the rest is recorded over
            // the next frames. For example, with GB_Timeser_time 0 and Time.time 125, one frame
            // records a minute and moves the time to 60, and the next frame records another and
            // moves it to 120.
            FileIO_script.IncrementTimeserStats_Minutes( GB_Timeser, 1 );
            
            GB_Timeser_time += 60;
        }
        
        // scratchTint becomes the smoothed, brightest lightmap alpha under the character. The
        // shadow's currTint is computed before the 0.333 clamp: a tint of 1 maps to 0.49 and 0.333
        // maps to about 0.82, so darker ground gives a larger currTint. Only the shader global
        // gets the clamped value.
        scratchTint = MedianFilter();
        
        // don't let it go below 0.333f, so that the tiles on the ground are still visible
        float cutOff = 0.333f;
        
        
        // determine which way the light dir is going, and adjust accordingly
        topShadow.currTint = (1f - scratchTint) / 2f + 0.49f;
        
        
        // if too dark, just set to cut off
        if ( scratchTint < cutOff )
            { scratchTint = cutOff; }
        
        // set shader global
        Shader.SetGlobalFloat( "_RuinsTint", scratchTint );
        
        
        // if ambient is not playing, start playing it
        if ( !audio.isPlaying ) {
            // Restarts the looping ambient track at low volume whenever the clip has stopped,
            // including on the first frame.
            audio.clip = SndR.R.ambient;
            audio.loop = true;
            audio.volume = 0.1f;
            audio.Play();
        }
        
        ////////////////////////////////////////////////////////////////
        // ~~~~ rock towers ~~~~
        ////////////////////////////////////////////////////////////////
        
        
        if ( rockMoverNext != null )
            { rockMoverNext.Update(); }

        if ( Input.GetKey( "left shift" ) ) {
            if ( Input.GetKeyDown( "u" ) ) {
                if ( doorBarrierA.active ) {
                    doorBarrierA.active = false;
                    basketFinished = true;
                    
                    bossDoor.Open();
                    doorStartTime = Time.time;
                }
                else {
                    doorBarrierA.active = true;
                    basketFinished = false;
                    
                    // Closing again also restores barrierDoorA's rotation and resets bossDoor, so
                    // U can be pressed repeatedly.
                    barrierDoorA.transform.rotation = barrierDoorAStart;
                    bossDoor.Reset();
                }
            }
            if ( Input.GetKeyDown( "i" ) ) {
                rockMoverNext.Start();
                doorBarrierB.active = false;
            }
            if ( Input.GetKeyDown( "o" ) ) {
                rockMoverNext.Reset();
                doorBarrierC.active = false;
            }
            if ( Input.GetKeyDown( "p" ) ) {
                doorBarrierD.active = false;
            }
        }
        
        // if the final door is opening, move it
        if ( basketFinished && bossDoor.Update() )
            { basketFinished = false; }
        
        
        
        // Fall check: the character counts as fallen when its bounds touch dropTrigger or its
        // center drops below the trigger's center height. playedWaaah limits the sound and the
        // restart request to one.
        if ( dropTrigger != null ) {
            if ( ( dropTrigger.IsBBoxInTrigger( characterController.bounds ) || characterController.bounds.center.y < dropTrigger.bounds.center.y ) && !playedWaaah ) {
                GB.ASObject2.audio.clip = SndM.M.waaah;
                GB.ASObject2.audio.loop = false;
                GB.ASObject2.audio.Play();
                
                GB.ASObject2.audio.volume = 1f;
                
                
                TAWindowBase.RaiseRestartDied( true, 2f ) ;
                playedWaaah = true;
            }
        }

        ////////////////////////////////////////////////////////////////
        // mini boss
        ////////////////////////////////////////////////////////////////
        
        s_miniBoss = miniBoss;
        // Steps the mini boss; a true result starts the basket battle on this frame.
        bool startBasket = miniBoss.Update();
        
        if (scratchCanUnlockIdx == 0)
          {
          }
        if (scratchCanUnlockIdx == 1)
          {
          }
        if (scratchCanUnlockIdx == 2)
          {
          }

        // start basket battle
        if ( startBasket && !startedBasket ) {
            startedBasket = true;
        }
        

        
        // When the boss door finishes opening, the basket battle starts.
        if ( openingBossDoor && bossDoor.Update() ) {
            openingBossDoor = false;
            startedBasket = true;
            
        }
        
        
        
        // boss controller, once battle has started
        if ( startedBasket && !finishedBasket ) {
            
            // One-time setup: activates the current basket hierarchy and hands the new
            // BasketBossRT every scene object and texture it uses before its first DoFrame call
            // below.
            if ( !basketBossInitialized ) {
                currBasket.SetActiveRecursively( true );
                
                s_basketBoss = new BasketBossRT();

                s_basketBoss.dogBoy = currBasket;
                
                s_basketBoss.answerGreen = answerGreen;
                s_basketBoss.answerBlue = answerBlue;
                s_basketBoss.answerRed = answerRed;
                
                s_basketBoss.ball = attackBall;
                s_basketBoss.timesSymbol = timesSymbol;

                s_basketBoss.dogBoyLftFoot = leftFoot;
                s_basketBoss.dogBoyRgtFoot = rightFoot;

                s_basketBoss.timeserCard = timeserCard;
                s_basketBoss.timeseeCard = timeseeCard;
                
                s_basketBoss.bossDoor = bossDoor;
                
                s_basketBoss.rockMover = rockMover;
                
                basketBossInitialized = true;
            }
            
            
            // A result of 1 ends the battle; any other value keeps it running.
            int s_basket_frame = s_basketBoss.DoFrame();
            
            // if boss controller indicates dogboy destroyed
            if ( s_basket_frame == 1 ) {
                doorBarrierCurrent.active = false;
                finishedBasket = true;
                
                // Clearing the static stops LateUpdate's late step, and finishedBasket keeps this
                // block from building the controller again.
                s_basketBoss = null;
            }
        }
        
        
        ////////////////////////////////////////////////////////////////
        // if scratch hits trigger, start moving the end rocks
        if ( triggerOpen.IsBBoxInTrigger( characterController.bounds ) && !movingEndRocks ) {
            // Set once, so the next rock mover starts only on the first overlap.
            movingEndRocks = true;
            
            if ( rockMoverNext != null )
                { rockMoverNext.Start(); }
        }
       
        
        if ( triggerEnd.IsBBoxInTrigger( characterController.bounds ) && !trigger_DoneDisarmed ) {
            trigger_DoneDisarmed = true;
            
            // Freezes every later Update after the input step, so the checkpoint, the music change
            // and the count happen only once.
            GB.noUpdate = true;
            TAWindowBase.RaiseCheckpoint();
            
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
                        
            FileIO_script.IncrementCheckpointReached();
            
        }
        
        firstFrame = false;
    }

    public void LateUpdate() {
        // The basket boss gets its late step only while the battle runs. Scratch's scale is then
        // forced back to oldScale on every frame, which overrides any scale change made during the
        // frame.
        if ( s_basketBoss != null )
            { s_basketBoss.DoLateUpdateFrame(); }
        
        // HACK, to get around the crouching bug
        if ( scratch )
            { scratch.transform.localScale = oldScale; }
    }

    /////////////////////////////////
    // filter



    protected float MedianFilter() {

        // Takes the largest sampled alpha, starting from 0.333 so that the result never falls
        // below it, and passes it to SmoothShadows; for example, samples 0.2, 0.5 and 0.4 give
        // 0.5. With no samples, the previous scratchTint is returned and the smoothing buffer does
        // not advance.
        GenerateTintList();
    
        if ( tints.Count == 0 ) {
            return scratchTint;
        }
    
        float max = 0.333f;
        for ( int i = 0; i < tints.Count; ++i ) {
            float tempTint = (float) tints[i];
            if ( max < tempTint )
                { max = tempTint; }
        }
        
    
        return SmoothShadows( max );
    }
    
    /////////////////////////////////
    
    protected void GenerateTintList() {
        
        // Refills tints with the lightmap alpha at up to tintCount points around the scratch
        // wrapper, for ground that the raycasts hit.
        tints.Clear();
        
        // keep track of the number added to the array
        int currSize = 0;
    
    
        // Uses the wrapper's forward direction and a perpendicular from its cross product with
        // world up, which is always horizontal; both are scaled to 0.6 units below.
        Vector3 wrapForward = GB.scratchWrapper.transform.TransformDirection( Vector3.forward );
        Vector3 wrapRight =  Vector3.Cross( wrapForward, Vector3.up );


        wrapForward *= 0.6f;
        wrapRight   *= 0.6f;
        
        // diagonals off of forward/right
        Vector3 wrap_FR = wrapForward + wrapRight;
        Vector3 wrap_FL = wrapForward - wrapRight;
        
        // Halving makes the diagonal offsets about 0.42 units long (0.6 times the square root of
        // two, halved), so points 9 to 12 sit inside the square formed by corners 5 to 8.
        wrap_FR /= 2;
        wrap_FL /= 2;
        
        
        // used to hold the '13' locations to sample the tint at
        Vector3[] posArray = new Vector3[13];
        
        // 0 - scratch pos, 1-2 - sideways, 3-4 - forward/back, 5-8 corners of 3-4
        posArray[0]        = GB.scratchWrapper.transform.position;
        posArray[1]        = posArray[0] - wrapRight;
        posArray[2]        = posArray[0] + wrapRight;
        posArray[3]       = posArray[0] + wrapForward;
        posArray[4]      = posArray[0] - wrapForward;
        posArray[5] = posArray[3] - wrapRight;
        posArray[6]  = posArray[3] + wrapRight;
        posArray[7] = posArray[4] - wrapRight;
        posArray[8]  = posArray[4] + wrapRight;
        
        // 'diagonals'
        posArray[9] = posArray[0] + wrap_FL;
        posArray[10] = posArray[0] + wrap_FR;
        posArray[11] = posArray[0] - wrap_FL;
        posArray[12] = posArray[0] - wrap_FR;
        

        
        // DEBUG, visualize the check points
        for ( int i = 0; i < 13; ++i ) {
            // Draws a downward ray at all 13 points in the Scene view, whatever tintCount is.
            Debug.DrawRay( posArray[i], Vector3.down, Color.blue );
        }
        
        // layer mask borrowed from scratch itself
        int layerMask = 1 << 11;
        // Includes every layer except 11, so barrier objects put on layer 11 by
        // RecursivelyAddColliders do not block a sample.
        layerMask = ~layerMask;
        
        for ( int i = 0; i < tintCount; ++i ) {
            
            RaycastHit hit;
            
            // Casts from one unit above each point straight down for up to 100 units, so ground
            // slightly above the wrapper's position is still found.
            if ( Physics.Raycast( posArray[i] + Vector3.up, - Vector3.up, out hit, 100f, layerMask ) ) {
                
                Renderer rend = hit.collider.renderer;
                // Only hits whose material has a _LightMap texture add a sample; other hits add
                // nothing.
                if ( rend != null && rend.material != null && rend.material.HasProperty( "_LightMap" ) ) {
                    
                    Texture2D tex = (Texture2D) rend.material.GetTexture( "_LightMap" );
                    
                    // The second UV set is scaled to pixel coordinates; for example, UV (0.5,
                    // 0.25) on a 512-pixel texture reads pixel (256, 128). GetPixel needs the
                    // texture to be readable.
                    Vector2 pixelUV = hit.textureCoord2;
                    int x = (int) (pixelUV.x * tex.width);
                    int y = (int) (pixelUV.y * tex.height);
                    
                    Color pxlVal = tex.GetPixel( x ,y );
                    
                    // The alpha channel is the tint value.
                    tints.Add( pxlVal.a );
                    
                    ++currSize;
                }
            }
        }
    }
    
    /////////////////////////////////
    
    protected float SmoothShadows( float num ) {
        
        // Moving average over the last ten values: multiplying by 10 recovers the sum, the oldest
        // entry is swapped for num, and the sum is divided back. For example, ten entries of 0.5
        // and a new value of 1.0 give (5 - 0.5 + 1) / 10 = 0.55.
        currentSmoothAvg *= 10;
        currentSmoothAvg -= smoothList[ smoothIndex ];
        smoothList[ smoothIndex ] = num;
        currentSmoothAvg += num;
        currentSmoothAvg *= 0.1f;
        
        ++smoothIndex;
        
        // Wraps the ring index at ten.
        if ( smoothIndex >= 10 )
            { smoothIndex = 0; }
            
        return currentSmoothAvg;
    }
}
