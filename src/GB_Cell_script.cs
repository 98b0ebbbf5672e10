/*
 * Sets up and runs the "Cell" level. A static setup pass finds scene objects by name, gives meshes
 * colliders, places the player wrapper at the start marker, applies the brightness option and
 * caches the falling-block lists. Update then drives sound, FPS tallies, the checkpoint and two
 * collapsing block sequences. Most state lives in static fields, so SynchronousAwake must run
 * before Update, TurnOnLoLOD or RemoveFallingBlocks, and it resets the counters each time it runs.
 * Trigger flags read from TriggerTest_Cell_script start the growl, the checkpoint and both
 * collapses, and the stair collapse waits on BlockCollision_Cell_script before dropping each next
 * block.
 */
using UnityEngine;

public class GB_Cell_script : MonoBehaviour {

	public AudioClip doorSecretClip;
	public AudioClip growlClip;
	public AudioClip ambiance1Clip;
	public AudioClip ambiance2Clip;
	public AudioClip checkPointClip;
	public GameObject steam;
	/// <summary>
	/// Static copies of the inspector values, filled in Awake so that the static SynchronousAwake
	/// can hand doorSecretClip_s to the door script it adds.
	/// </summary>
	public static AudioClip doorSecretClip_s;
	public static AudioClip growlClip_s;
	public static AudioClip ambiance1Clip_s;
	public static AudioClip ambiance2Clip_s;
	public static AudioClip checkPointClip_s;
	public static GameObject steam_s;

	static int fallingBlockStairsIdx = 0;
	/// <summary>
	/// Holds the nine stair blocks indexed by the number in their names; blockOrderStairs gives the
	/// drop order, so step 0 drops block0, step 1 drops block6, and so on, while
	/// fallingBlockStairsIdx counts the steps done.
	/// </summary>
	static GameObject[] rbListStairs = new GameObject[9];
	static int[] blockOrderStairs = new int[]{0,6,2,8,7,1,3,4,5};
	/// <summary>
	/// canRunStairPhysics gates both collapses; beginStairPhysics latches true the first time the
	/// stair trigger is entered.
	/// </summary>
	public static bool canRunStairPhysics = false;
	public static bool beginStairPhysics = false;

	static int fallingBlockFloorIdx = 0;
	static GameObject[] rbListFloor = new GameObject[19];
	/// <summary>
	/// Drop order for the 19 upper-floor blocks: step 0 drops block18, step 1 drops block8.
	/// </summary>
	static int[] blockOrderFloor = new int[]{18,8,0,15,9,10,14,6,17,11,7,16,5,13,1,2,3,12,4};
	/// <summary>
	/// Seconds accumulated while inside the upper-floor trigger; only SynchronousAwake resets it,
	/// so leaving and re-entering the trigger keeps the total.
	/// </summary>
	static float timeInUpperFloorTrigger = 0.0f;
	static float floorBlockStartTime = 0.0f;
	static float stairBlockStartTime = 0.0f;

	/// <summary>
	/// Lowest smoothed FPS seen once Time.time passes 10 s; it is shown only in debug builds.
	/// </summary>
	float minfps = 1000.0f;

	/// <summary>
	/// Starting at -1000 lets the first growl and the first ambiance play without waiting.
	/// </summary>
	protected float timeOfLastGrowl = -1000.0f;
	protected float timeOfLastAmbiance = -1000.0f;
	protected float timeOfTextCheckpointReached;
	
	public static bool canTriggerCheckpoint = false;

	static GameObject objLOD;
	public static GameObject scratchWrapper;
	static GameObject objSceneRoot;
	public static GameObject blocksTopLight_Stairs;
	public static GameObject blocksTopLight_UpperFloor;
	public static BlockTopShadow_script blocksTopLight_Stairs_script;
	public static BlockTopShadow_script blocksTopLight_UpperFloor_script;
	protected static Transform scratchForUnityTransform;



	static GameObject objCell;
	static GameObject objTorchBarriers;


	public static GameObject ramp1;
	public static GameObject ramp2;


	protected static bool adjustBrightnessRaised = false;
	
	public static bool tallyCellStartFPS = false;
	public static float totalCellStartFPSFrames = 0.0f;
	public static float startTimeCellStartFPS = 0.0f;
	
	
	
	/// <summary>
	/// Collision script of the most recently dropped stair block; null means nothing has dropped
	/// yet, so the first block falls without waiting for a collision.
	/// </summary>
	protected static BlockCollision_Cell_script prevColliderScript = null;
	
	public void Awake() {
		// Until initialization has happened, this loads "Cell" through Explorer_script and skips
		// all of the setup below.
		if (!GB.isInitialized) {
			Explorer_script.Load("Cell");
			return;
		}
		
		// These copies must be made before SynchronousAwake, which reads them.
		doorSecretClip_s = doorSecretClip;
		growlClip_s = growlClip;
		ambiance1Clip_s = ambiance1Clip;
		ambiance2Clip_s = ambiance2Clip;
		checkPointClip_s = checkPointClip;
		steam_s = steam;
		
		fallingBlockStairsIdx = 0;
		fallingBlockFloorIdx = 0;

		SynchronousAwake();
		
		// In the editor this runs after SynchronousAwake, so it overrides the brightness that was
		// derived from the saved options.
		if (Application.isEditor) {
			Shader.SetGlobalFloat("_BrightnessOption", 1.0f);
			Shader.SetGlobalFloat("_NewShadowFactor", 1.0f);
		}
	}

	//
	// SynchronousAwake
	//
	public static void SynchronousAwake() {
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.FINALBOSSPREP;
		
		// GameObject.Find returns null when no active object has the name, and the accesses that
		// follow would then throw, so every name looked up here must exist in the scene.
		scratchWrapper = GameObject.Find("ScratchWrapper");
		
		GameObject scratchStartLocation = GameObject.Find("ScratchStartLocation");
		Vector3 pos = scratchStartLocation.transform.position;
		Quaternion rot = scratchStartLocation.transform.rotation;
		
		// Warps the start to the other cell start location
		scratchWrapper.transform.localPosition = new Vector3(pos.x,pos.y,pos.z);
		scratchWrapper.transform.localRotation = new Quaternion(rot.x,rot.y,rot.z,rot.w);
		scratchWrapper.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		scratchForUnityTransform = scratchWrapper.transform.FindChild("Scratch");
		// Only logged here; LateUpdate checks the transform before using it.
		if (scratchForUnityTransform == null) {
			GB.SSDebug("scratchForUnityTransform == null");
		}
		
		AttenuateScratch_script.SynchronousAwake();
		PlaceTorchLights_script.SynchronousAwake();
		
		GB.noUpdate = false;

		if (GB.ND) GB.SSDebug("16");

		TAWindowBase.SetHints(0);
		if (!GB.debugBuild) GB.ToggleHints(true); else GB.ToggleHints(false);
		
		objSceneRoot = GameObject.Find("SceneRoot");
		if (objSceneRoot != null) {
			// Must run before the GetComponent(MeshCollider) calls below, because the colliders on
			// Floor1_c_, RoomLower_c_ and RoomLowerLo_c_ may exist only because this pass added
			// them.
			RecursivelyAddColliders(objSceneRoot.transform);
		}
		
		fallingBlockStairsIdx = 0;
		GameObject halfPyramid = GameObject.Find("stairs");		
		for (int i=0; i<rbListStairs.Length; i++) {
			// Resolves block0_rc_ through block8_rc_; the array length fixes the count, and these
			// blocks also received MeshColliders from the name scan.
			rbListStairs[i] = halfPyramid.transform.FindChild("Stairblocks/block"+i+"_rc_").gameObject;
		}
		GameObject StairsSubMesh = GameObject.Find("Stairs_c_");
		StairsSubMesh.layer = 14;
		GameObject Floor1 = GameObject.Find("Floor1_c_");		
		MeshCollider Floor1Col = (MeshCollider)Floor1.GetComponent(typeof(MeshCollider));
		// Zero bounciness on the floor colliders; each falling block's box collider is given the
		// same value when it drops.
		Floor1Col.material.bouncyness = 0.0f;
		
		canRunStairPhysics = true;
		beginStairPhysics = false;
		
		fallingBlockFloorIdx = 0;
		GameObject upperFloor = GameObject.Find("Floorup");		
		for (int i=0; i<rbListFloor.Length; i++) {
			rbListFloor[i] = upperFloor.transform.FindChild("BlocksFloor/block"+i+"_c_").gameObject;
		}
		GameObject Floor = GameObject.Find("RoomLower_c_");		
		MeshCollider FloorCol = (MeshCollider)Floor.GetComponent(typeof(MeshCollider));
		FloorCol.material.bouncyness = 0.0f;
		GameObject LoLoFloor = GameObject.Find("RoomLowerLo_c_");		
		MeshCollider LoLoFloorCol = (MeshCollider)LoLoFloor.GetComponent(typeof(MeshCollider));
		LoLoFloorCol.material.bouncyness = 0.0f;
		timeInUpperFloorTrigger = 0.0f;
		
		GameObject Dirt = GameObject.Find("Dirt");
		Dirt.layer = 11;
		
		GameObject WallsOut = GameObject.Find("wallsOut_c_");
		WallsOut.layer = 11;
		GameObject WallsOutLo = GameObject.Find("wallsOutLo_c_");
		WallsOutLo.layer = 11;

		
		GameObject cellDoor = GameObject.Find("CellDoor");
		cellDoor.layer = 11;
		
		// The door gets a MeshCollider regardless of its name, and then a Door_script carrying the
		// secret-door clip.
		cellDoor.AddComponent(typeof(MeshCollider));
		
		Door_script door_script = (Door_script)cellDoor.AddComponent(typeof(Door_script));
		door_script.doorSecretClip = doorSecretClip_s;
		
		GameOptions gameOptions = FileIO_script.GetCurrentOptions();
		Color brightnessOffset = new Color(gameOptions.brightness, gameOptions.brightness, gameOptions.brightness, 1.0f);
		RenderSettings.ambientLight = brightnessOffset;
		// Ambient light uses the raw brightness, while the shader value maps it to b/2 + 0.25: 0
		// gives 0.25, 0.5 gives 0.5, and 1 gives 0.75.
		Shader.SetGlobalFloat("_BrightnessOption",(gameOptions.brightness*1f/2f)+0.25f);
		Shader.SetGlobalFloat("_NewShadowFactor", 1.0f);
		Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f);

		floorBlockStartTime = 0.0f;
		stairBlockStartTime = 0.0f;

		prevColliderScript = null;
				
		canTriggerCheckpoint = true;
		
		blocksTopLight_Stairs = GameObject.Find("BlocksTopLight_Stairs");
		blocksTopLight_UpperFloor = GameObject.Find("BlocksTopLight_UpperFloor");
		blocksTopLight_Stairs_script = (BlockTopShadow_script)blocksTopLight_Stairs.GetComponent(typeof(BlockTopShadow_script));
		blocksTopLight_UpperFloor_script = (BlockTopShadow_script)blocksTopLight_UpperFloor.GetComponent(typeof(BlockTopShadow_script));

		objCell = GameObject.Find("Cell");
		objLOD  = GameObject.Find("LOD");
		objTorchBarriers = GameObject.Find("InvisiableBarriers");
		// The low-detail model starts hidden; TurnOnLoLOD swaps it in.
		objLOD.SetActiveRecursively(false);


		ramp1 = GameObject.Find("InvisibleRamp0_c_");
		ramp2 = GameObject.Find("InvisibleRamp1_c_");
		
		Mirror_script.DisableMirror();
		
		adjustBrightnessRaised = false;
		
		tallyCellStartFPS = false;
		totalCellStartFPSFrames = 0.0f;
		startTimeCellStartFPS = 0.0f;
	}

	//
	// RecursivelyAddColliders
	//
	protected static void RecursivelyAddColliders(Transform node) {
		GameObject nodeGameObject = node.gameObject;
		string name = nodeGameObject.name;

		//
		// Add "collidable" meshes
		//
		bool foundColliderAbbrev = false;
		// Checks every three-character window, so a name shorter than three runs no iterations;
		// "Floor1_c_" (length 9) checks i = 0 to 6 and matches at 6.
		for (int i=0; i<name.Length-2; i++) {
			if (name.Substring(i,3).Equals("_c_")) {
				foundColliderAbbrev = true;
			}
		}
		// A "_rc_" marker also qualifies, checked over every four-character window.
		for (int i=0; i<name.Length-3; i++) {
			if (name.Substring(i,4).Equals("_rc_")) {
				foundColliderAbbrev = true;
			}
		}
		
		if (foundColliderAbbrev) {
			// An existing MeshCollider is kept, so running the pass again adds no duplicates.
			if (nodeGameObject.GetComponent(typeof(MeshCollider)) == null) {
				nodeGameObject.AddComponent(typeof(MeshCollider));
			}
		}
				
		// Depth-first: all children are handled before this node's special-case offsets below.
		foreach (Transform subnode in node) {
			RecursivelyAddColliders(subnode);
		}
				
		
		//
		// Special Cases
		//
		if (name == "Frame1_c_") {
			Vector3 nodePosition = nodeGameObject.transform.localPosition;
			// The nudge is applied on every call, so a second SynchronousAwake shifts the node
			// again; its children move with it.
			nodePosition.y -= 0.001f;
			nodeGameObject.transform.localPosition = nodePosition;
		}
		if (name == "Frame2_c_") {
			Vector3 nodePosition = nodeGameObject.transform.localPosition;
			nodePosition.x -= 0.001f;
			nodeGameObject.transform.localPosition = nodePosition;
		}
	}

	//
	// Update
	//
	public void Update() {
		// Once the checkpoint sets noUpdate, everything below stops, including the FPS tallies and
		// the block drops.
		if (GB.noUpdate) {
			return;
		}
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.FINALBOSSPREP;

		// Track FPS
		float fps = 1.0f/Time.smoothDeltaTime;
		if (fps < GB.fpsMin) {GB.fpsMin = fps;}
		if (fps > GB.fpsMax && fps < 10000) {GB.fpsMax=fps;}
		if (fps < 10000) {GB.fpsTotal += fps;}
		GB.framesTotal++;
		
		// Time.time counts from game start, not from this level's load.
		if (Time.time > 10.0f) {
			if (fps < minfps) {
				minfps = fps;
			}
		}
		
		if (GB.debugBuild) {
			// Shows the current and the minimum FPS, for example "59.8 : 42.1".
			guiText.text = ""+fps.ToString("#,##0.0 : ")+minfps.ToString("#,##0.0");
		} else {
			guiText.text = "";
		}
		
		if (TriggerTest_Cell_script.inTrigger_Growl) {
			// At most one growl every 10 s while the player is in the growl trigger.
			if (Time.time - timeOfLastGrowl > 10.0f) {
				Vector3 pos = scratchWrapper.transform.position;
				AudioSource.PlayClipAtPoint(growlClip, pos, 1.0f);
				timeOfLastGrowl = Time.time;
			}
		}
		// Plays one of the two clips at random every 60 s plus a random extra delay.
		if (Time.time - timeOfLastAmbiance > 60.0f) {
			if (UnityEngine.Random.value < 0.5f) {
				audio.clip = ambiance1Clip;
			} else {
				audio.clip = ambiance2Clip;
			}
			audio.volume = 0.75f;
			audio.Play();
				
			// The integer Random.Range excludes its maximum, so 0 to 29 s is added; for example,
			// playing at t=100 with 12 stores 112, so the next clip starts after t=172.
			timeOfLastAmbiance = Time.time + UnityEngine.Random.Range(0,30);
		}
		
		if (TriggerTest_Cell_script.inTrigger_Checkpoint) {
			// The rest of this frame still runs, but later frames return at the top, so the
			// checkpoint is raised once.
			GB.noUpdate = true;
			TAWindowBase.RaiseCheckpoint();
			GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
			FileIO_script.SetWhichCheckpointReached(1);			
		}
		if (TriggerTest_Cell_script.inTrigger_StairBlocks && !beginStairPhysics) {
			beginStairPhysics = true;
		}
		if (canRunStairPhysics && beginStairPhysics &&
		    fallingBlockStairsIdx < rbListStairs.Length) {

			// Chains the stair collapse: a new block falls only after the previous one's collision
			// script reports a collision.
			if (prevColliderScript == null || prevColliderScript.collided==true) {
 				// The random part is drawn again each frame, so the threshold varies between 0.05
 				// and 0.1 s.
 				if (Time.time-stairBlockStartTime > 0.05f+UnityEngine.Random.Range(0.0f,0.05f)) {
					
					//
					// make it a little bit smaller
					//
					Vector3 scale = rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].transform.localScale;
					// Shrunk to 90% before physics is added.
					rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].transform.localScale = scale*0.9f;

					blocksTopLight_Stairs_script.AddGO(rbListStairs[blockOrderStairs[fallingBlockStairsIdx]]);
					
					rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].layer = 13;

					// Random torque of up to 50 about x and z, with a mass of 10.
					Rigidbody rb = (Rigidbody)rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].AddComponent(typeof(Rigidbody));
					rb.AddTorque(new Vector3(UnityEngine.Random.value*50.0f,0.0f,UnityEngine.Random.value*50.0f));
					rb.mass = 10f;


					BoxCollider blockCollider = (BoxCollider)rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].AddComponent(typeof(BoxCollider));
					blockCollider.material.bouncyness = 0.0f;

					
					// Kept so that the next frame can wait on this block's collision.
					prevColliderScript = (BlockCollision_Cell_script)rbListStairs[blockOrderStairs[fallingBlockStairsIdx]].AddComponent(typeof(BlockCollision_Cell_script));
					
					fallingBlockStairsIdx++;
					stairBlockStartTime = Time.time;
				}
			}			
		}
		
		if (canRunStairPhysics) {
			if (TriggerTest_Cell_script.inTrigger_UpperFloor) {
				timeInUpperFloorTrigger += Time.deltaTime;
			}
			// Floor blocks do not wait for collisions: after more than 1 s in the trigger, one
			// falls every 0.1 to 0.2 s, so all 19 take at least about 1.9 s.
			if (fallingBlockFloorIdx < rbListFloor.Length &&
				timeInUpperFloorTrigger > 1.0f &&
				Time.time-floorBlockStartTime > 0.1f+UnityEngine.Random.Range(0.0f,0.1f)) {
				
				blocksTopLight_UpperFloor_script.AddGO(rbListFloor[blockOrderFloor[fallingBlockFloorIdx]]);

				
				rbListFloor[blockOrderFloor[fallingBlockFloorIdx]].layer = 13;
				

				Rigidbody rb = (Rigidbody)rbListFloor[blockOrderFloor[fallingBlockFloorIdx]].AddComponent(typeof(Rigidbody));
				// With zero angular drag, the torque of up to 500 keeps the block spinning.
				rb.angularDrag = 0f;
				rb.AddTorque(new Vector3(UnityEngine.Random.value*500.0f,0.0f,UnityEngine.Random.value*500.0f));
				
				rb.mass = 10f;


				BoxCollider blockCollider = (BoxCollider)rbListFloor[blockOrderFloor[fallingBlockFloorIdx]].AddComponent(typeof(BoxCollider));
				blockCollider.material.bouncyness = 0.0f;
				
				rbListFloor[blockOrderFloor[fallingBlockFloorIdx]].AddComponent(typeof(BlockCollision_Cell_script));
				
				
				fallingBlockFloorIdx++;
				floorBlockStartTime = Time.time;
			}
		}
		
		// Starts a one-second frame count once, 3 s after the level loads; the same frame
		// increments the count to 1, so this condition never fires again.
		if (Time.timeSinceLevelLoad > 3f
			&& totalCellStartFPSFrames == 0f)
			{
			tallyCellStartFPS = true;
			startTimeCellStartFPS = Time.time;
		}
		if (tallyCellStartFPS)
			{
			totalCellStartFPSFrames++;
			if (Time.time - startTimeCellStartFPS >= 1f)
				{
				tallyCellStartFPS = false;
				// Stores the number of frames rendered in that second; for example, 45 frames
				// stores 45.
				GB.fpsCellStart = totalCellStartFPSFrames;
			}
		}
	}
	
	//
	// LateUpdate
	//
	public void LateUpdate() {
		if (scratchForUnityTransform) {
			// Reapplied every LateUpdate, after Update, which keeps the Scratch model at 1/16
			// scale.
			scratchForUnityTransform.localScale = new Vector3(0.0625f, 0.0625f, 0.0625f);			
		}
	}

	//
	// TurnOnLoLOD
	//
	public static void TurnOnLoLOD() {
		// Needs SynchronousAwake to have filled objCell, objLOD and the ramps.
		objCell.SetActiveRecursively(false);
		objLOD.SetActiveRecursively(true);
		
		ramp1.active = true;
		ramp2.active = true;
				
		if (objTorchBarriers != null) {
			objTorchBarriers.SetActiveRecursively(true);
		}
		
		// Stair blocks are switched on again after the Cell hierarchy goes off, and floor blocks
		// are hidden.
		for (int i=0; i<rbListStairs.Length; i++) {
			rbListStairs[i].active = true;
		}
		for (int i=0; i<rbListFloor.Length; i++) {
			rbListFloor[i].active = false;
		}
	}

	//
	// RemoveFallingBlocks
	//
	public static void RemoveFallingBlocks() {
		// Hides all 19 upper-floor blocks and leaves the stair blocks as they are.
		for (int i=0; i<rbListFloor.Length; i++) {
			rbListFloor[i].active = false;
		}
	}
}
