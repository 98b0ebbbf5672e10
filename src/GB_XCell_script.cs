/*
 * Sets up and runs the "XCell" level along the same lines as the Cell script. A static setup pass
 * finds the player wrapper and start marker, adds colliders by name, prepares the key and
 * bonfires, applies brightness and hides the low-detail model. Update handles FPS tallies, the
 * growl and looping ambiance, a one-time hint arrow spawn, the mirror, a respawn from a drop
 * trigger, and a shrink sequence that starts once GB_Dungeon_script.scratchCanUnlockIdx leaves -1.
 * The shrink is split: Update moves the wrapper and computes shrinkSize and oldScale.y, while
 * LateUpdate applies the scale to the Scratch model. Finishing the shrink raises the checkpoint
 * and stops further Update work.
 */
using UnityEngine;
using System.Linq;

public class GB_XCell_script : MonoBehaviour {

	public AudioClip doorSecretClip;
	public AudioClip growlClip;
	public AudioClip ambiance1Clip;
	public AudioClip ambiance2Clip;
	public AudioClip checkPointClip;
	public GameObject steam;
	/// <summary>
	/// Target that the wrapper glides to and turns toward during the shrink.
	/// </summary>
	public GameObject shrinkLocation;
	public static AudioClip doorSecretClip_s;
	public static AudioClip growlClip_s;
	public static AudioClip ambiance1Clip_s;
	public static AudioClip ambiance2Clip_s;
	public static AudioClip checkPointClip_s;
	public static GameObject steam_s;
	
	public static bool canRunStairPhysics = false;
	public static bool beginStairPhysics = false;
	
	static float floorBlockStartTime = 0.0f;
	static float stairBlockStartTime = 0.0f;

	
	
	float minfps = 1000.0f;
	
	protected float timeOfLastGrowl = -1000.0f;
	protected float timeOfLastAmbiance = -1000.0f;
	protected float timeOfTextCheckpointReached;
	
	public static bool canTriggerCheckpoint = false;
	
	static GameObject objLOD;
	public static GameObject scratchWrapper;
	static GameObject objSceneRoot;
	/// <summary>
	/// Its bounds are tested against dropTrigger for the respawn.
	/// </summary>
	public static CharacterController characterController;
	public static GameObject keyWrapper;
	
	static GameObject objCell;
	static GameObject objTorchBarriers;
	
	/// <summary>
	/// Taken from the model's scale on the first LateUpdate, which then scales the model by it; only y
	/// is set, during the shrink.
	/// </summary>
	protected Vector3 oldScale;
	protected bool shrinking = false;
	/// <summary>
	/// shrinkSize runs from 0 to 1 over shrinkSpeed seconds.
	/// </summary>
	protected float shrinkSize = 0;
	protected float shrinkSizeAdd = 0;
	protected float shrinkSpeed = 2.0f;
	/// <summary>
	/// A zero vector here means the shrink has not recorded its start yet.
	/// </summary>
	protected Vector3 shrinkStartPos = new Vector3();
	protected float shrinkStartTime = 0;
	
	// Scratch collision and transform
	public static GameObject scratchLoc;
	/// <summary>
	/// The wrapper returns to scratchLoc whenever its bounds are inside this trigger.
	/// </summary>
	protected Trigger dropTrigger;
	
	// Hints
	protected float hintTimer = 0.0f;
	protected bool hintsOn = false;
	protected bool hintsOver = false;
	protected int hintIdx = 0;
	protected GameObject arrowPrefab;
	protected GameObject[] arrowLocs;
	
	protected static Transform scratchForUnityTransform;
	
	

	
	protected static bool adjustBrightnessRaised = false;
	
	public static bool tallyCellStartFPS = false;
	public static float totalCellStartFPSFrames = 0.0f;
	public static float startTimeCellStartFPS = 0.0f;
	
	
	public static GameObject blocksTopLight_Stairs;
	public static GameObject blocksTopLight_UpperFloor;
	public static BlockTopShadow_script blocksTopLight_Stairs_script;
	public static BlockTopShadow_script blocksTopLight_UpperFloor_script;
	
	
	public static GameObject ramp1;
	public static GameObject ramp2;
	
	
	
	protected static BlockCollision_Cell_script prevColliderScript = null;
	
	public void Awake() {
		if (!GB.isInitialized) {
			// Until initialization has happened, this loads "XCell" and skips setup.
			Explorer_script.Load("XCell");
			return;
		}
		SynchronousAwake();
	}
	
	//
	// SynchronousAwake
	//
	public static void SynchronousAwake() {
		GB.CurrentGameModeMusic = GB.GameModeMusicEnum.FINALBOSSPREP;
		
		scratchWrapper = GameObject.Find("ScratchWrapper");
		// Found on the wrapper and used by the drop-trigger bounds test in Update.
		characterController = scratchWrapper.GetComponent<CharacterController>();
		scratchLoc = GameObject.Find("ScratchStartLocation");
		Vector3 pos = scratchLoc.transform.position;
		Quaternion rot = scratchLoc.transform.rotation;
		
		// Warps the start to the other cell start location
		scratchWrapper.transform.localPosition = new Vector3(pos.x,pos.y,pos.z);
		scratchWrapper.transform.localRotation = new Quaternion(rot.x,rot.y,rot.z,rot.w);
		scratchWrapper.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		scratchForUnityTransform = scratchWrapper.transform.FindChild("Scratch");
		if (scratchForUnityTransform == null) {
			GB.SSDebug("scratchForUnityTransform == null");
		}
		
		AttenuateScratch_script.SynchronousAwake();
		PlaceBonfires_script.SynchronousAwake();
		
		/* Boss Key */
		Key_Dungeon_script.SynchronousAwake();
		Key_Dungeon_script.ActivateKey(0,0);
		
		GB.noUpdate = false;
		
		if (GB.ND) GB.SSDebug("16");
		
		GB.playedWaaah = false;
		
		TAWindowBase.SetHints(0);
		if (!GB.debugBuild) GB.ToggleHints(true); else GB.ToggleHints(false);
		
		objSceneRoot = GameObject.Find("SceneRoot");
		if (objSceneRoot != null) {
			RecursivelyAddColliders(objSceneRoot.transform);
		}
		
		
		
		
		/* Stairs Physics */
		canRunStairPhysics = true;
		beginStairPhysics = false;
		
		
		
		
		GameOptions gameOptions = FileIO_script.GetCurrentOptions();
		Color brightnessOffset = new Color(gameOptions.brightness, gameOptions.brightness, gameOptions.brightness, 1.0f);
		RenderSettings.ambientLight = brightnessOffset;
		Shader.SetGlobalFloat("_BrightnessOption",(gameOptions.brightness*1f/2f)+0.25f);
		Shader.SetGlobalFloat("_NewShadowFactor", 1.0f);
		Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f);
		
		Mirror_script.DisableMirror();
		
		// objTorchBarriers is not looked up here, so TurnOnLoLOD toggles barriers only if it is
		// already set.
		objCell = GameObject.Find("HiRez_Xcell");
		objLOD  = GameObject.Find("LoRez_Xcell");
		
		objLOD.SetActiveRecursively(false);
		
		/* Xcell Misc */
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
		// Same name scan as the Cell script: any "_c_" or "_rc_" in the name gives the node a
		// MeshCollider if it lacks one.
		for (int i=0; i<name.Length-2; i++) {
			if (name.Substring(i,3).Equals("_c_")) {
				foundColliderAbbrev = true;
			}
		}
		for (int i=0; i<name.Length-3; i++) {
			if (name.Substring(i,4).Equals("_rc_")) {
				foundColliderAbbrev = true;
			}
		}
		
		if (foundColliderAbbrev) {
			if (nodeGameObject.GetComponent(typeof(MeshCollider)) == null) {
				nodeGameObject.AddComponent(typeof(MeshCollider));
			}
		}
		
		foreach (Transform subnode in node) {
			RecursivelyAddColliders(subnode);
		}
		
		
		//
		// Special Cases
		//
		if (name == "Frame1_c_") {
			// Applied on every pass, after the children have been visited.
			Vector3 nodePosition = nodeGameObject.transform.localPosition;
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
		// Set when the shrink completes, which stops everything below.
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
		
		if (Time.time > 10.0f) {
			if (fps < minfps) {
				minfps = fps;
			}
		}
		
		if (GB.debugBuild) {
			guiText.text = ""+fps.ToString("#,##0.0 : ")+minfps.ToString("#,##0.0");
		} else {
			guiText.text = "";
		}
				
		// add hints at this point in xcell
		if (!hintsOn &&
			Time.time-hintTimer > 120.0f) {
				hintsOn = true;
				
				for (int i=0; arrowLocs != null && i<4; i++) {
					Instantiate(arrowPrefab, arrowLocs[i].transform.position, arrowLocs[i].transform.rotation);
				}
		}
		
		if (TriggerTest_Cell_script.inTrigger_Growl) {
			if (Time.time - timeOfLastGrowl > 10.0f) {
				Vector3 pos = scratchWrapper.transform.position;
				AudioSource.PlayClipAtPoint(growlClip, pos, 1.0f);
				timeOfLastGrowl = Time.time;
			}
		}
		// Whenever nothing is playing, restarts ambiance1 on loop at 0.75 volume.
		if (!audio.isPlaying){
			audio.clip = ambiance1Clip;
			audio.volume = 0.75f;
			audio.Play();
			audio.loop = true;
			
			timeOfLastAmbiance = Time.time + UnityEngine.Random.Range(0,30);
		}

		// reset when falling through gaps
		if (dropTrigger != null && dropTrigger.IsBBoxInTrigger(characterController.bounds)) {
			scratchWrapper.transform.position = scratchLoc.transform.position;
			scratchWrapper.transform.rotation = scratchLoc.transform.rotation;
		}
		
		// start body shrinking + camera move
		if (!shrinking && GB_Dungeon_script.scratchCanUnlockIdx != -1) {
			// Starts the shrink once, restricting movement and freezing the camera until it
			// finishes.
			WalkScratch_script.restrictMovementIdx = 1;
			shrinking = true;
			FollowScratch_script.FreezeCamera(true);
		}
		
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
				GB.fpsCellStart = totalCellStartFPSFrames;
			}
		}
		
		// The IsMirrorEnabled check keeps EnableMirror to one call while the player stays in the
		// trigger.
		if (TriggerTest_Cell_script.inTrigger_SecretDoor
			&& !Mirror_script.IsMirrorEnabled()
			)
			{
			Mirror_script.EnableMirror();
		}
		
		// XCell Shrink + Camera
		if (shrinking) {
			// The first shrinking frame records the start position and time.
			if (shrinkStartPos == Vector3.zero) {
				shrinkStartPos = scratchWrapper.transform.position;
				shrinkStartTime = Time.time;
			}
			
			// Progress from 0 to 1 over shrinkSpeed seconds.
			shrinkSize = (Time.time - shrinkStartTime) / shrinkSpeed;
			
			if (shrinkSize > 1)
				shrinkSize = 1;
			
			// y pos
			float yPos = shrinkLocation.transform.position.y - scratchWrapper.transform.position.y;
			// Height closes dt × 4 of the remaining gap each frame, so a 1.0 gap at dt 0.02 moves
			// 0.08, easing in, while x and z move linearly over the 2 s.
			yPos *= Time.deltaTime * 4f;
			yPos += scratchWrapper.transform.position.y;
			
			Vector3 xzPos = Vector3.Lerp(shrinkStartPos, shrinkLocation.transform.position, shrinkSize);
			scratchWrapper.transform.position = new Vector3(xzPos.x, yPos, xzPos.z);
			// Turns toward the target by a fraction of dt × 7 each frame.
			scratchWrapper.transform.rotation = Quaternion.Slerp(scratchWrapper.transform.rotation,
				shrinkLocation.transform.rotation,
				Time.deltaTime * 7f);
			
			
			// Y scale grows from 0.0625 at shrinkSize 0 to 0.1875 at 1, before LateUpdate applies
			// its factor.
			oldScale.y = (1f + shrinkSize * 2f) * 0.0625f;
			
			if (shrinkSize == 1) {
				// shrinking stays true, so LateUpdate keeps the final scale after Update stops.
				GB.noUpdate = true;
				
				TAWindowBase.RaiseCheckpoint();
				GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
				FileIO_script.SetWhichCheckpointReached(1);			
				
				// Gives movement and camera control back.
				WalkScratch_script.restrictMovementIdx = -1;
				FollowScratch_script.FreezeCamera(false);
			}
		}
	}
	
	//
	// LateUpdate
	//
	public void LateUpdate() {
		if (scratchForUnityTransform) {
			// The first LateUpdate captures the model's scale as the base.
			if (oldScale == Vector3.zero)
				oldScale = scratchForUnityTransform.localScale;
			if (shrinking)
				scratchForUnityTransform.localScale = oldScale*(1f - shrinkSize * 0.5f);
			else
				scratchForUnityTransform.localScale = oldScale;
		}
	}
	
	//
	// TurnOnLoLOD
	//
	public static void TurnOnLoLOD() {
		// Needs SynchronousAwake to have found HiRez_Xcell and LoRez_Xcell.
		objCell.SetActiveRecursively(false);
		objLOD.SetActiveRecursively(true);
		
		if (objTorchBarriers != null) {
			objTorchBarriers.SetActiveRecursively(true);
		}
	}
	
	//
	// RemoveFallingBlocks
	//
	public static void RemoveFallingBlocks() {
	}
	
	protected Vector3 LogInterpolate(Transform from, Transform to) {
		Vector3 position = to.position - from.position;
		
		// Returns a point 1.25 × dt of the way from "from" to "to"; at dt 0.02 that is 2.5% of the
		// gap.
		position *= 1.25f * Time.deltaTime;
		position += from.position;
		
		return(position);
	}
}
