using UnityEngine;
using System;
using System.Collections;

/**
 * 
 * Last stage of Ruins, after thought wall is destroyed.
 * 
 */
public class GB_RockTowerFinal_script : MonoBehaviour  {

	public GameObject sceneRoot;
    public Texture2D[] mentalAmmo = new Texture2D[10];
    public Texture2D[] cardTextures = new Texture2D[12];
	public static BasketBossRT s_basketBoss = null;
	
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;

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
	protected Trigger elevatorTrigger;
	
	protected GameObject finalShip;
	
	protected GameObject basketGreen;
	protected GameObject basketBlue;
	protected GameObject basketRed;
	protected GameObject basketYellow;
	protected GameObject timesSymbol;
	
	// Ruins, add more as you go.
	protected GameObject timeseeCard;
	protected GameObject timeserCard;

	protected GameObject attackBall;

	protected Texture2D flash;
	
	protected GameObject elevator;
	protected Vector3 elevatorStart;
	protected Vector3 elevatorMiddle;
	protected Vector3 elevatorEnd;
	
	protected DoorOpen bossDoor;
	
	protected float doorStartTime;
	protected GameObject currBasket;
	protected bool basketFinished;
	
	protected bool 	entranceDoorMoving;
	protected float startTime_EntranceDoor;
	public int GB_Timeser;
	public float GB_Timeser_time;
	public int scratchCanUnlockIdx;
	
	protected bool basketBossStarted;
	protected float basketBossStartTime;
	
	protected float scratchTint;
	
	protected bool firstFrame;
	
	protected int tintCount;
	
	protected ArrayList tints;
	
	protected float[] smoothList;
	protected int smoothIndex;
	protected float currentSmoothAvg;
	
	protected CharacterTopShadow_script topShadow;
	
	protected bool shrinking;
	protected Vector3 oldScale;
	
	
	
	protected GameObject[] respawnLocs;
	
	protected bool playedWaaah;
	
	protected bool startedA;
	protected bool startedB;
	protected bool startedC;
	protected bool startedBasket;
	protected bool finishedBasket;
	protected bool basketBossInitialized;
	protected bool openingBossDoor;
	protected bool movingEndRocks;
	protected bool trigger_DoneDisarmed;
	
	protected bool onElevator;
	protected bool elevatorDone;
	protected float elevatorTime;
	protected Transform oldParent;
	protected GameObject platform;
	
	protected float awakeTime;
	protected float timeOfTextCheckpointReached;
	public static bool canTriggerCheckpoint;
	
	private float minfps = 1000f;
	
	/// <summary>
	/// A missing parent or child is logged and a quit is requested. tmp is still dereferenced after
	/// that, so this expects both to exist.
	/// </summary>
	protected GameObject FindChild ( GameObject obj, String childName ) {
		
		String objName = "obj(null)";
		if ( obj )
			objName = obj.name;
		Transform tmp = null;
		if ( obj )
			tmp = obj.transform.FindChild(childName);
		
		if ( obj == null || tmp == null ) {
			Debug.Log ( objName + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket );
			Application.Quit();
		}
		return tmp.gameObject;
	}

    /**
     * Public
     * 
     * This method returns the answer texture for denoted by the color, R
     */            
    public Texture2D getRed() { return answerRed; }
    
    /**
     * Public
     * 
     * This method returns the answer texture for denoted by the color, G
     */      
    public Texture2D getGreen() { return answerGreen; }
    
    /**
     * Public
     * 
     * This method returns the answer texture for denoted by the color, B
     */          
    public Texture2D getBlue() { return answerBlue; }
    
    /**
     * Public
     * 
     * This method returns the ten textures that are lightning for when the player
     * jumps or the ball bounces against a wall.
     */
    public Texture2D[] getAmmo() { return mentalAmmo; }
    
    
	/**
	 * Protected
	 * 
	 * This method creates a complete bounding box that will encompas all of the areas 
	 * in an individual array called area. This aides in not allowing the player to have access
	 * to something that should be hidden
	 */		
	protected void CreateBoundingBoxesForAreas(GameObject area, out Bounds bounds) {
		// The area needs at least one Renderer. Expand(2) grows the total size by 2, which is 1
		// unit on each side.
		Component[] renderers = area.GetComponentsInChildren(typeof(Renderer));
		bounds = ((Renderer)renderers[0]).bounds;

		for(int j = 1; j < renderers.Length; j++) {
			bounds.Encapsulate(((Renderer)renderers[j]).bounds);
		}
		// expand bounding box for less chance of grass floating over level
		bounds.Expand(2.0f);
	}    
	
	/**
	 * Protected
	 * 
	 * The recursive method adds MeshColliders to the pieces whose names mark them
	 * as colliders, and puts barriers on their own layer
	*/	    
	protected void RecursivelyAddColliders(Transform node) {
		GameObject gameObject = node.gameObject;
		String gameObjectName = gameObject.name;
		
		// has one underscore - entire piece uses colliders
		bool hasUnderscore = false;
		// Every 3-character window is checked, so "_c_" counts anywhere in the name. For example,
		// "wall_c_2" matches.
		for ( int i = 0; i < gameObjectName.Length -2; i++ ) {
			if ( gameObjectName.Substring ( i, 3 ).Equals ( "_c_" ) ) {
				hasUnderscore = true;
			}		
		}
		// rotated collider
		for ( int i = 0; i < gameObjectName.Length -3; i++ ) {
			if ( gameObjectName.Substring ( i, 4 ).Equals ( "_rc_" ) ) {
				hasUnderscore = true;
			}		
		}
		
		if ( hasUnderscore && gameObject.GetComponent(typeof (MeshCollider)) == null ) {
			gameObject.AddComponent( typeof(MeshCollider) );
		}
		
		// Names starting with "barrier" go to layer 11, which the tint raycasts in
		// GenerateTintList leave out.
		if ( gameObjectName.Length >= 7 && gameObjectName.Substring ( 0,7 ).Equals("barrier") ) {
			gameObject.layer=11;
		}
		
		foreach( Transform n in node )
		{
			RecursivelyAddColliders(n);
		}	
	}
	
    /**
	 * Update
	 * 
	 * This method updates the frame depending on what has happened within the last cycle. 
	 */
	public void Update()
	{
		TAInput.DoFrame ();
		
		if ( GB.noUpdate ) {
			return;
		}
		
		
		// A near-zero smoothDeltaTime gives a huge rate. The 10000 cap keeps such frames out of
		// the max and the total, but not out of the min.
		float xx = 1f / Time.smoothDeltaTime;
		if (xx < GB.fpsMin) GB.fpsMin = xx;
		if (xx > GB.fpsMax && xx < 10000) GB.fpsMax = xx;
		if (xx < 10000) GB.fpsTotal += xx;
		GB.framesTotal += 1;
		
		// The first 10 seconds are left out so loading hitches do not set the minimum.
		if ( Time.time > 10f && xx < minfps ) minfps = xx;
		
		
		if ( GB.debugBuild )
			this.guiText.text = xx.ToString ( "#,##0.0 : ") + minfps.ToString ( "#,##0.0" );
		else
			guiText.text = "";
			
		if ( GB_Timeser == -1 ) {
			GB_Timeser = LevelControl_script.GetTimeser();
		}
		// Adding 60 instead of resetting keeps the minute count from drifting. After a long stall
		// it catches up one minute per frame.
		if ( Time.time - GB_Timeser_time >= 60 ) {
			FileIO_script.IncrementTimeserStats_Minutes ( GB_Timeser, 1 );
			GB_Timeser_time += 60;
		}
		
		// MedianFiltering Only works on sunlight				
		scratchTint = MedianFilter();
		
		// Prevent shadows from being too dark.
		float tintCap = .333f;
		
		// The shadow uses the uncapped tint: tint 0 gives 0.99 and tint 1 gives 0.49.
		topShadow.currTint = ( 1f - scratchTint ) / 2 + .49f;
		
		if ( scratchTint < tintCap ) {
			scratchTint = tintCap;
		}

		// adjust the tint of the ruins
		Shader.SetGlobalFloat("_RuinsTint", scratchTint);
			
		// Restarts the ambient loop whenever the source is not playing, including after other code
		// changes its clip.
		if ( !audio.isPlaying ) {
			audio.clip = SndR.R.ambient;
			audio.loop = true;
			audio.volume = .1f;
			audio.Play();
		}
		
		if (openingBossDoor)
			bossDoor.Update();

		// open the boss door after 3 seconds of starting level
		if (!openingBossDoor && (Time.time - awakeTime) > 3.0f){
			bossDoor.Reset();
			bossDoor.Open();
			openingBossDoor = true;
		}

		// if player moves past drop trigger, then play waaah screen
		if ( dropTrigger != null ) {
			// Counts as a fall only when the player's bounds are fully outside the trigger and the
			// centre is below it.
			if ( ! dropTrigger.IsBBoxInTrigger ( characterController.bounds ) && characterController.bounds.center.y < dropTrigger.bounds.center.y ) {
				if ( ! playedWaaah ) {
					GB.ASObject2.audio.clip = SndM.M.waaah;
					GB.ASObject2.audio.loop = false;
					GB.ASObject2.audio.Play();
					GB.ASObject2.audio.volume = 1;
					
					TAWindowBase.RaiseRestartDied ( true, 2f );
				}
				// Once set, the cry and the restart are never raised again in this run.
				playedWaaah = true;
				
			}
		}
		
		// if player runs onto elevator, then elevator starts moving to end.
		if ( ! onElevator && elevatorTrigger.IsPointInTrigger ( GB.scratchWrapper.transform.position ) ) {
			onElevator = true;
			elevatorTime = Time.time;
			// Parenting the player to the elevator carries them along. The old parent is put back
			// when the ride ends.
			oldParent = GB.scratchWrapper.transform.parent;
			GB.scratchWrapper.transform.parent = elevator.transform;
		}
	
		// animate elevator transition.
		if ( onElevator && ! elevatorDone ) {
			// The ride takes 10 seconds. Clamping makes percent exactly 1, so the end branch
			// always runs.
			float percent = ( Time.time - elevatorTime ) / 10;
			if ( percent > 1 ) percent = 1;
			if ( percent == 1 ) {
				elevator.transform.position = elevatorMiddle;
				GB.scratchWrapper.transform.parent = oldParent;
				elevatorDone = true;
				platform.SetActiveRecursively ( false ); 
			}
			else {
				elevator.transform.position = Vector3.Lerp ( elevatorStart, elevatorMiddle, percent );
			}
		}

		firstFrame = false;		
	}
	
	
	public void LateUpdate() {
		if ( s_basketBoss != null ) s_basketBoss.DoLateUpdateFrame();
		
		if ( scratch ) {
			// oldScale is written back every LateUpdate, so any scale change made during the frame
			// does not last.
			scratch.transform.localScale = oldScale;
		}	
	
	
	}
	
	protected float MedianFilter() {
		
		GenerateTintList();
		// When no sample hits a lightmap, the last tint is kept and the smoothing buffer is left
		// as it is.
		if ( tints.Count == 0 ) {
			return scratchTint;
		}
		
		// Starting at .333 keeps the result from ever going below the shadow floor, even when
		// every sample is darker.
		float max = .333f;
		
		for ( int i = 0; i < tints.Count; i++ ) {
			if ( max < (float) tints[i] ) {
				max = (float) tints[i];	
			}
		}
		
		return SmoothShadows ( max );
		
	}
	
	protected void GenerateTintList() {
	
		tints.Clear();
		int count = 0;
		
		Vector3 forward = GB.scratchWrapper.transform.TransformDirection ( Vector3.forward );
		Vector3 right = Vector3.Cross ( forward, Vector3.up );
		forward = forward * .6f;
		right = right * .6f;
		
		Vector3 forwardRight = forward + right;
		Vector3 forwardLeft = forward - right;
		
		// The diagonal samples sit at half length, between the centre and the corners.
		forwardRight = forwardRight / 2;
		forwardLeft = forwardLeft / 2;
		
		
		
		//vertices
		Vector3[] vertices = new Vector3[13];
		vertices[0] = GB.scratchWrapper.transform.position;
		vertices[1] = vertices[0] - right;
		vertices[2] = vertices[0] + right;
		vertices[3] = vertices[0] + forward;
		vertices[4] = vertices[0] - forward;
		vertices[5] = vertices[3] - right;
		vertices[6] = vertices[3] + right;
		vertices[7] = vertices[4] - right;
		vertices[8] = vertices[4] + right;
		vertices[9] = vertices[0] + forwardLeft;
		vertices[10] = vertices[0] + forwardRight;
		vertices[11] = vertices[0] - forwardLeft;
		vertices[12] = vertices[0] - forwardRight;
		
		for ( int j = 0; j < 13; j++ ) {
			Debug.DrawRay( vertices[j], Vector3.down, Color.blue );
		}
		
		// Only the first tintCount of the 13 points are sampled, so tintCount must be 13 or less.
		for ( int i = 0; i < tintCount; i++ ) {
			RaycastHit hit;
			// Leaves out layer 11 (barriers) so invisible walls do not block the lightmap lookup.
			int layerMask = 1 << 11;
			layerMask = ~layerMask;

			// Each ray starts one unit above the sample point so it still hits the floor the
			// player stands on, and it reaches 100 units down.
			if (Physics.Raycast ( vertices[i] + Vector3.up, -Vector3.up, out hit, 100, layerMask ) ) {
				Renderer renderer = hit.collider.renderer;
				
				if ( renderer != null && renderer.material != null && renderer.material.HasProperty("_LightMap") ) {
					Texture2D lightMap = (Texture2D)renderer.material.GetTexture("_LightMap");
					// The lightmap is read with the second UV set. The hit needs a MeshCollider
					// for UVs and a readable texture for GetPixel.
					Vector2 pixelUV = hit.textureCoord2;
					int texPixX = (int)(pixelUV.x * lightMap.width);
					int texPixY = (int)(pixelUV.y * lightMap.height);
					Color lightMapTemp = lightMap.GetPixel(texPixX, texPixY);
					tints.Add ( lightMapTemp.a );
					count++;
				}
			}		
		}		
	}
	
	protected float SmoothShadows ( float num ) {
		// Old val = num
		currentSmoothAvg *= 10;
		currentSmoothAvg -= smoothList[smoothIndex];
		smoothList[smoothIndex] = num;
		currentSmoothAvg += num;
		
		currentSmoothAvg *= 1 / 10f;
		
		smoothIndex++;
		// Circular buffer of 10 slots, which must match the length of smoothList.
		if ( smoothIndex >= 10 ) {
			smoothIndex = 0;
		}
		
		return currentSmoothAvg;
	}
}
