/*
 * Runs the ruins level frame by frame. Each frame it records frame-rate and play-time stats,
 * switches level areas on or off by where the player stands, and tints the player's shadows from
 * lightmap samples under their feet. It also moves the player through a fixed chain of encounters,
 * gated by scratchCanUnlockIdx. In each of three arenas a Comprehension must finish, then a
 * MiniBossC, and each boss raises the index by one. A BasketBoss then sets it to 4, and the done
 * trigger raises a checkpoint. Each encounter is built from scene references held here and is
 * stepped through DoFrame until it returns 1.
 */
using UnityEngine;
using System.Collections; // hashtable and Array Lists
using System.Collections.Generic; // generic lists
using System;

public class GB_RuinsC_script : MonoBehaviour {

	public GameObject sceneRoot;

	/// <summary>
	/// Looks up a direct child of obj by name through Transform.FindChild. If obj or the named
	/// child is missing, it logs the path along with the current basket number and asks the
	/// application to quit.
	/// </summary>
	protected GameObject FindChild(GameObject obj, string childName) {
		// This placeholder name only appears in the log message, and only when obj itself is
		// missing.
		string baseName = "obj(null)";
		if(obj) { baseName = obj.name; }
		Transform tform = null;
		if(obj) { tform = obj.transform.FindChild(childName); }
		
		if(!obj || !tform) { Debug.Log(baseName + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket); Application.Quit(); }
		
		return tform.gameObject;
	}

	/// <summary>
	/// These getters return the textures assigned in the inspector, which are the same ones handed
	/// to the encounters built in Update.
	/// </summary>
	public Texture2D getRed() { return answerRed; }
	public Texture2D getGreen() { return answerGreen; }
	public Texture2D getBlue() { return answerBlue; }
	
	public Texture2D[] getAmmo() { return mentalAmmo; }
	
	
	/// <summary>
	/// Builds one box that encloses every Renderer under area, then grows it. Bounds.Expand(2) adds
	/// 2 to each dimension of the size, so every face moves 1 unit outward. For example, a
	/// 10-unit-wide union becomes 12 wide. The area must contain at least one Renderer, because the
	/// first one seeds the box. ActivateMeshes tests the player position against these boxes.
	/// </summary>
	protected void CreateBoundingBoxesForAreas(GameObject area, out Bounds bounds) {
		Component[] rendererList = area.GetComponentsInChildren(typeof(Renderer));
		bounds = ((Renderer)rendererList[0]).bounds;
		for(int r = 1; r < rendererList.Length; r++) { bounds.Encapsulate(((Renderer)rendererList[r]).bounds); }
		bounds.Expand(2.0f);
	}
	
	/// <summary>
	/// Walks the whole transform tree from node, depth first. It adds a MeshCollider to every
	/// object whose name contains "_c_" or "_rc_". It also collects barrier and InvisibleForce
	/// objects into ignoreColliderListForBerries.
	/// </summary>
	protected void RecursivelyAddColliders(Transform node) {
		GameObject obj = node.gameObject;
		string name = obj.name;
		bool isCollider = false;
		// The loop stops at Length - 2 so that every 3-character Substring fits. For a 5-character
		// name, c runs 0 to 2. The next loop uses Length - 3 for the 4-character tag in the same
		// way.
		for(int c = 0; c < name.Length - 2; c++) {
			if(name.Substring(c, 3).Equals("_c_")) { isCollider = true; }
		}
		for(int c = 0; c < name.Length - 3; c++) {
			if(name.Substring(c, 4).Equals("_rc_")) { isCollider = true; }
		}
		// A collider is added only when none exists, so running this twice over the same tree
		// never stacks duplicate MeshColliders.
		if(isCollider && obj.GetComponent(typeof(MeshCollider)) == null) { obj.AddComponent(typeof(MeshCollider)); }

		// Objects named with the barrier prefix go on layer 11. GenerateTintList's raycasts skip
		// that layer, so barriers never block the shadow samples. Both prefixes also land in the
		// list that is later given to each Comprehension.
		if(name.Length >= 7 && name.Substring(0, 7).Equals("barrier")) {
			obj.layer = 11;
			ignoreColliderListForBerries.Add(obj);
		}
		if(name.Length >= 14 && name.Substring(0, 14).Equals("InvisibleForce")) {
			ignoreColliderListForBerries.Add(obj);
		}
	
		// Recursion reaches every descendant, so tags are found at any depth under the starting
		// node.
		foreach(Transform child in node) { RecursivelyAddColliders(child); }
	}
	
	static public bool s_darken = true;

	/// <summary>
	/// Exactly 12 entries are copied into each Comprehension, so this array must hold at least 12
	/// textures.
	/// </summary>
	public Texture2D[] cardTextures = new Texture2D[12];
	public Texture2D[] mentalAmmo = new Texture2D[10];
	
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;
	public Texture2D berryFlash;
	public Material[] snakeTex;
	
	protected GameObject mainCamera;
	protected GameObject scratchWrapper;
	protected CharacterController characterController;

	protected GameObject scratch;
	
	protected GameObject battleCardRoot;
	protected GameObject horizontalBattleCardRoot;
	
	protected GameObject berry;
	protected GameObject snakeA;
	protected GameObject snakeB;
	protected GameObject snakeC;
	protected GameObject numberBillboard;
	
	protected GameObject arenaBarrierA;
	protected GameObject arenaBarrierB;
	protected GameObject arenaBarrierC;
	
	protected GameObject basketBarrier;
	
	public GameObject loc1;
	public GameObject loc2;
	public GameObject loc3;
	public GameObject loc4;
	public GameObject loc5;
	public GameObject loc6;
	public GameObject loc7;
	public GameObject loc8;
	public GameObject loc9;
	
	/// <summary>
	/// Each of these triggers is tested every frame by passing the character controller's bounds to
	/// IsBBoxInTrigger.
	/// </summary>
	protected Trigger trigger_BattleA;
	protected Trigger trigger_BattleB;
	protected Trigger trigger_BattleC;
	protected Trigger trigger_BattleD;
	
	protected Trigger trigger_EntranceDoor;
	
	protected Trigger trigger_Done;
	
	protected Trigger dropTriggerA;
	protected Trigger dropTriggerB;
	protected Trigger dropTriggerC;
	
	/// <summary>
	/// These flags make the done trigger and the entrance-door trigger fire only once each.
	/// </summary>
	protected bool trigger_DoneDisarmed = false;
	protected bool trigger_EntranceDoorDisarmed = false;
	
	protected GameObject aFlashcard0;
	protected GameObject bFlashcard0;
	protected GameObject cFlashcard0;
	protected GameObject cardGameObject;
	
	protected GameObject spikesA;
	protected GameObject spikesB;
	protected GameObject spikesC;
	protected GameObject spikesStartA;
	protected GameObject spikesStartB;
	protected GameObject spikesStartC;
	protected GameObject spikesEndA;
	protected GameObject spikesEndB;
	protected GameObject spikesEndC;
	
	protected GameObject mouthA;
	protected GameObject mouthB;
	protected GameObject mouthC;
	protected GameObject mouthStartA;
	protected GameObject mouthStartB;
	protected GameObject mouthStartC;
	protected GameObject mouthEndA;
	protected GameObject mouthEndB;
	protected GameObject mouthEndC;
	protected GameObject[] snakeLocatorsA;
	protected GameObject[] snakeLocatorsB;
	protected GameObject[] snakeLocatorsC;
	
	protected GameObject shieldA;
	protected GameObject shieldB;
	protected GameObject shieldC;
	protected GameObject floorA;
	protected GameObject floorB;
	protected GameObject floorC;
	protected GameObject floorStartA;
	protected GameObject floorStartB;
	protected GameObject floorStartC;
	protected GameObject floorEndA;
	protected GameObject floorEndB;
	protected GameObject floorEndC;
	
	protected GameObject boltA0;
	protected GameObject boltA1;
	protected GameObject boltA2;
	protected GameObject boltB0;
	protected GameObject boltB1;
	protected GameObject boltB2;
	protected GameObject boltC0;
	protected GameObject boltC1;
	protected GameObject boltC2;
	protected GameObject boltStartA0;
	protected GameObject boltStartA1;
	protected GameObject boltStartA2;
	protected GameObject boltStartB0;
	protected GameObject boltStartB1;
	protected GameObject boltStartB2;
	protected GameObject boltStartC0;
	protected GameObject boltStartC1;
	protected GameObject boltStartC2;
	protected GameObject boltEndA0;
	protected GameObject boltEndA1;
	protected GameObject boltEndA2;
	protected GameObject boltEndB0;
	protected GameObject boltEndB1;
	protected GameObject boltEndB2;
	protected GameObject boltEndC0;
	protected GameObject boltEndC1;
	protected GameObject boltEndC2;
	
	protected GameObject lockA;
	protected GameObject lockB;
	protected GameObject lockC;
	protected GameObject lockStartA;
	protected GameObject lockStartB;
	protected GameObject lockStartC;
	protected GameObject lockEndA;
	protected GameObject lockEndB;
	protected GameObject lockEndC;
	
	protected GameObject basketBossDoor;
	protected GameObject basketBossDoorStart;
	protected GameObject basketBossDoorEnd;
	
	protected GameObject rocky;
	protected GameObject rockyPieces;
	protected GameObject rockyLftFoot;
	protected GameObject rockyRgtFoot;
	protected GameObject rockyLftFootMesh;
	protected GameObject rockyRgtFootMesh;
	protected GameObject rockyTimeserCard;
	protected GameObject rockyTimeseeCard;
	protected GameObject rockyDoorChunks;
	protected GameObject rockyAttack;
	
	protected GameObject ruinsDoorEntrance;
	protected GameObject ruinsDoorEntranceStart;
	protected GameObject ruinsDoorEntranceEnd;
	
	protected GameObject boulderTemplate;
	protected GameObject[] boulders;
	protected GameObject coconutTemplate;
	protected GameObject[] coconuts;
	
	protected GameObject[] hallLocsA;
	protected GameObject[] hallLocsB;
	protected GameObject[] hallLocsC;

	/// <summary>
	/// There is one pair of flags per arena. A finished comprehension opens the way to that arena's
	/// mini-boss, and a finished mini-boss stops it from being built again.
	/// </summary>
	protected bool finishedComprehensionA = false;
	protected bool finishedComprehensionB = false;
	protected bool finishedComprehensionC = false;
	protected bool finishedMiniBossA = false;
	protected bool finishedMiniBossB = false;
	protected bool finishedMiniBossC = false;
	
	/// <summary>
	/// The entrance door slides while this is true. Its progress is measured from
	/// startTime_EntranceDoor.
	/// </summary>
	protected bool entranceDoorMoving = false;
	protected float startTime_EntranceDoor;
	
	/// <summary>
	/// One field of each kind is shared by all three arenas, so at most one comprehension and at
	/// most one mini-boss exist at a time.
	/// </summary>
	protected Comprehension comprehension;
	protected MiniBossC miniBoss;
	protected BasketBoss basketBoss;
	
	protected RuinsWater ruinsWater;
	
	protected BoulderRun boulderRun;
	protected CoconutRun coconutRun;
	
	/// <summary>
	/// These statics mirror the active basket boss, water, runs and comprehension. They are set
	/// when those objects are created and cleared when they finish, so other scripts can reach them
	/// without a reference to this component.
	/// </summary>
	static public BasketBoss s_basketBoss;
	
	static public RuinsWater s_ruinsWater;
	
	static public BoulderRun s_boulderRun;
	static public CoconutRun s_coconutRun;
	
	static public Comprehension s_comprehension;
	
	/// <summary>
	/// Update drives the shadow alpha through the static s_scratchDropShadowA, not through the
	/// protected field.
	/// </summary>
	protected DropShadow scratchDropShadowA, scratchDropShadowB;
	static public DropShadow s_scratchDropShadowA, s_scratchDropShadowB;
	static public bool s_drawShadow = false;
	
	/// <summary>
	/// Once set, the basket boss is stepped every frame until its DoFrame returns 1.
	/// </summary>
	protected bool basketBossStarted = false;
	protected float basketBossStartTime = 0.0f;

	/// <summary>
	/// This list is filled by RecursivelyAddColliders with barrier and InvisibleForce objects and
	/// then handed to every Comprehension.
	/// </summary>
	protected ArrayList ignoreColliderListForBerries;

	/// <summary>
	/// The order inside Update matters. Stats and area activation come first. Then come water and
	/// runs, shadow tint, ambient audio, the entrance door and the drop checks. The encounter chain
	/// follows, in the order A, B, C and then the basket boss, so that a stage finishing this frame
	/// can unlock the next one on the same frame.
	/// </summary>
	public void Update() {
		// Input is processed before the noUpdate check, so it keeps running after the done trigger
		// freezes the rest of Update.
		TAInput.DoFrame();
		if(GB.noUpdate) { return; }
		// smoothDeltaTime gives a smoothed rate. Readings of 10000 or more, which a near-zero
		// delta produces, are left out of the maximum and the running total, although the frame
		// counter still advances.
		float fps = 1.0f / Time.smoothDeltaTime;
		if(fps < GB.fpsMin) { GB.fpsMin = fps; }
		if(fps > GB.fpsMax && fps < 10000.0f) { GB.fpsMax = fps; }
		if(fps < 10000.0f) { GB.fpsTotal += fps; }
		GB.framesTotal++;
		
		// Minimum fps is only tracked after the first 10 seconds, so load-time stalls do not set
		// it.
		if(Time.time > 10.0f && fps < minfps) { minfps = fps; }
		// In debug builds the text shows the current and the minimum fps, for example "58.3 :
		// 41.0". Otherwise it is cleared.
		if(GB.debugBuild) { guiText.text = fps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0"); }
		else { guiText.text = ""; }
		
		// -1 marks that the timeser has not been fetched yet, so the lookup happens on the first
		// frame that finds it unset.
		if(GB_Timeser == -1) { GB_Timeser = LevelControl_script.GetTimeser(); }
		// Each full minute of Time.time adds one minute to the stats. Because GB_Timeser_time
		// advances by exactly 60, a long stall is recovered one minute per frame, not skipped. For
		// example, at Time.time 185 with GB_Timeser_time 60, three frames each add a minute.
		if(Time.time - GB_Timeser_time >= 60.0f) {
			FileIO_script.IncrementTimeserStats_Minutes(GB_Timeser, 1);
			GB_Timeser_time += 60.0f;
		}
		
		ActivateMeshes();
	
		ruinsWater.DoFrame();
		if(boulderRun != null) { boulderRun.DoFrame(); }
		if(coconutRun != null) { coconutRun.DoFrame(); }
		
		// scratchTint is the smoothed brightest lightmap alpha under the player. The drop shadow
		// and the top shadow both use the value before it is clamped.
		scratchTint = MedianFilter();
		float minTint = 0.333f + 0.0f;
		s_scratchDropShadowA.UpdateAlpha(scratchTint);
		
		// The top shadow tint runs opposite to brightness. A tint of 1.0 gives 0.49 and a tint of
		// 0.2 gives 0.89.
		topShadow.currTint = ((1.0f - scratchTint) / 2.0f) + 0.49f;
		// Only the shader-wide value is floored at 0.333. With a raw tint of 0.2, the shader
		// receives 0.333 while the top shadow still uses 0.89.
		if(scratchTint < minTint) { scratchTint = minTint; }
		Shader.SetGlobalFloat("_RuinsTint", scratchTint);
	
		// The ambient loop restarts whenever the source is not playing, so another clip played on
		// this source is followed by the ambient loop again.
		if(!audio.isPlaying) {
			audio.clip = SndR.R.ambient;
			audio.loop = true;
			audio.volume = 0.1f;
			audio.Play();
		}
		
		// The door opens once. The disarm flag stops it from retriggering, and an AudioSource is
		// added to the door only at this moment to carry the looping opening sound.
		if(trigger_EntranceDoor != null && ruinsDoorEntrance != null &&
		   !trigger_EntranceDoorDisarmed && trigger_EntranceDoor.IsBBoxInTrigger(characterController.bounds)) {
			entranceDoorMoving = true;
			trigger_EntranceDoorDisarmed = true;
			startTime_EntranceDoor = Time.time;
			ruinsDoorEntrance.AddComponent(typeof(AudioSource));
			ruinsDoorEntrance.audio.loop = true;
			ruinsDoorEntrance.audio.playOnAwake = false;
			ruinsDoorEntrance.audio.clip = SndR.R.doorOpening;
			ruinsDoorEntrance.audio.Play();
		}
		if(entranceDoorMoving) {
			// The slide takes 2 seconds. One second after the trigger, perc is 0.5 and the door
			// sits halfway between its start and end locators.
			float perc = (Time.time - startTime_EntranceDoor) / 2.0f;
			if(perc < 0.0f) { perc = 0.0f; }
			if(perc > 1.0f) { perc = 1.0f; }
			ruinsDoorEntrance.transform.position = Vector3.Lerp(ruinsDoorEntranceStart.transform.position,
			                                                    ruinsDoorEntranceEnd.transform.position,
			                                                    perc);
			// The clamp above guarantees that perc reaches exactly 1.0, so this equality does fire
			// and ends the movement and the looping sound.
			if(perc == 1.0f) {
				entranceDoorMoving = false;
				ruinsDoorEntrance.audio.Stop();
				AudioSource.PlayClipAtPoint(SndR.R.doorOpeningDone, ruinsDoorEntrance.transform.position);
			}
		}
		
		//FALLING OFF EDGE CHECK
		if(dropTriggerA != null && dropTriggerA.IsBBoxInTrigger(characterController.bounds)
		   && !GB.playedWaaah) {
			// GB.playedWaaah lets only one fall register while it stays set, even if the player
			// overlaps several drop triggers. GotBlasted reports whether this fall used up the
			// timeser. If it did, the restart window is raised. Otherwise the retrace window is
			// raised and the ruins shrink.
			bool timeser_died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			// Drop trigger A returns the player to respawnLocs[0]. B uses index 1 and C uses index
			// 2, so respawnLocs must hold at least three locators.
			GB.retracePosition = respawnLocs[0].transform.position;
			GB.retraceRotation = respawnLocs[0].transform.rotation;
			if(timeser_died) {
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			} else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		if(dropTriggerB != null && dropTriggerB.IsBBoxInTrigger(characterController.bounds)
		   && !GB.playedWaaah) {
			bool timeser_died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			// Drop trigger B uses the same handling as A, with the second respawn locator.
			GB.retracePosition = respawnLocs[1].transform.position;
			GB.retraceRotation = respawnLocs[1].transform.rotation;
			if(timeser_died) {
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			} else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
		if(dropTriggerC != null && dropTriggerC.IsBBoxInTrigger(characterController.bounds)
		   && !GB.playedWaaah) {
			bool timeser_died = ScoreControl_script.GotBlasted();
			GB.playedWaaah = true;
			GB.ASObject2.audio.clip = SndM.M.waaah;
			GB.ASObject2.audio.loop = false;
			GB.ASObject2.audio.Play();
			GB.ASObject2.audio.volume = 1.0f;
			// Drop trigger C uses the same handling, with the third respawn locator.
			GB.retracePosition = respawnLocs[2].transform.position;
			GB.retraceRotation = respawnLocs[2].transform.rotation;
			if(timeser_died) {
				TAWindowBase.RaiseRestartDied(true, 2.0f);
			} else {
				TAWindowBase.RaiseRetraceDied(true, 2.0f);
				GB.ruinsShrinking = true;
			}
		}
	
		//TRIGGER CHECK FOR COMPREHENSION
		if(trigger_BattleA.IsBBoxInTrigger(characterController.bounds) &&
		   !finishedComprehensionA && comprehension == null) {
			// A comprehension is built only when the player is inside battle trigger A, arena A's
			// comprehension is unfinished and no comprehension is active. Fields are filled one at
			// a time, with battle index 0 choosing the timesee.
			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 0;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesA;
			comprehension.spikesStart = spikesStartA;
			comprehension.spikesEnd = spikesEndA;
			comprehension.spikesBarrier = arenaBarrierA;
			comprehension.mouth = mouthA;
			comprehension.mouthStart = mouthStartA;
			comprehension.mouthEnd = mouthEndA;
			comprehension.cardLocator = aFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			// The 12 textures are copied into the comprehension's own cardTextures array, which
			// must already exist with at least 12 slots.
			for(int c = 0; c < 12; c++) { comprehension.cardTextures[c] = cardTextures[c]; }
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			// A new array is made, but it holds the same locator objects, so the comprehension
			// moves the scene's real locators.
			comprehension.snakeLocators = new GameObject[snakeLocatorsA.Length];
			for(int i = 0; i < snakeLocatorsA.Length; i++) {
				comprehension.snakeLocators[i] = snakeLocatorsA[i];
			}
			comprehension.numberBillboard = numberBillboard;

			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;
		}
		// The shared comprehension is stepped here only while the unlock index is 0. A return of 1
		// means it has finished.
		if(comprehension != null && scratchCanUnlockIdx == 0) {
			int response = comprehension.DoFrame();
			if(response == 1) {
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionA = true;
			}
		}
		
		// Arena A's mini-boss starts once the player comes within 10 units of shield A, after
		// comprehension A is done and while no mini-boss is active.
		Vector3 vecL = GB.scratchWrapper.transform.position - shieldA.transform.position;
		float distL = vecL.magnitude;
		if(distL < 10.0f && finishedComprehensionA && !finishedMiniBossA && miniBoss == null) {
			miniBoss = new MiniBossC();
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 0;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldA;
			miniBoss.shieldStartPosition = miniBoss.shield.transform.position;
			// The shield's end point is 1.5 units straight above where it stands when the fight
			// begins.
			miniBoss.shieldEndPosition = miniBoss.shieldStartPosition + Vector3.up * 1.5f;
			miniBoss.floor = floorA;
			miniBoss.floorStart = floorStartA;
			miniBoss.floorEnd = floorEndA;
			miniBoss.bolt0 = boltA0;
			miniBoss.bolt1 = boltA1;
			miniBoss.bolt2 = boltA2;
			miniBoss.boltStart0 = boltStartA0;
			miniBoss.boltStart1 = boltStartA1;
			miniBoss.boltStart2 = boltStartA2;
			miniBoss.boltEnd0 = boltEndA0;
			miniBoss.boltEnd1 = boltEndA1;
			miniBoss.boltEnd2 = boltEndA2;
			miniBoss.lockk = lockA;
			miniBoss.lockStart = lockStartA;
			miniBoss.lockEnd = lockEndA;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			// This is called only after every field has been assigned, since the mini-boss sets
			// itself up from them.
			miniBoss.InitAfterSettingPublicVariables();
		}
		if(miniBoss != null && scratchCanUnlockIdx == 0) {
			int response = miniBoss.DoFrame();
			if(response == 1) {
				miniBoss = null;
				finishedMiniBossA = true;
				// Beating mini-boss A moves the unlock index to 1. This enables arena B's stages
				// and replaces any previous boulder or coconut run.
				scratchCanUnlockIdx++;
                boulderRun = null;
                // Basket 2 starts a boulder run and basket 3 starts a coconut run, both with index
                // 1. Gazebo B is switched on first. Any other basket leaves both runs null.
                if (LevelControl_script.currentBasket == 2)
                {
                    gazeboBArea.SetActiveRecursively(true);
                    boulderRun = new BoulderRun(1, boulders);
                }
                s_boulderRun = boulderRun;
                coconutRun = null;
                if (LevelControl_script.currentBasket == 3)
                {
                    gazeboBArea.SetActiveRecursively(true);
                    coconutRun = new CoconutRun(1, coconuts, hallLocsB);
                }
                // The flash texture is only given to a coconut run that was just created.
                if (coconutRun != null) { coconutRun.flash = flash; }
                s_coconutRun = coconutRun;
			}
		}
		
		
		
		if(trigger_BattleB.IsBBoxInTrigger(characterController.bounds) &&
		   !finishedComprehensionB && comprehension == null) {
			// Arena B is built the same way as A, with battle index 1 and B's spikes, mouth, card
			// locator, barrier and snake locators.
			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 1;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesB;
			comprehension.spikesStart = spikesStartB;
			comprehension.spikesEnd = spikesEndB;
			comprehension.spikesBarrier = arenaBarrierB;
			comprehension.mouth = mouthB;
			comprehension.mouthStart = mouthStartB;
			comprehension.mouthEnd = mouthEndB;
			comprehension.cardLocator = bFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			for(int c = 0; c < 12; c++) { comprehension.cardTextures[c] = cardTextures[c]; }
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			comprehension.snakeLocators = new GameObject[snakeLocatorsB.Length];
			for(int i = 0; i < snakeLocatorsB.Length; i++) {
				comprehension.snakeLocators[i] = snakeLocatorsB[i];
			}
			comprehension.numberBillboard = numberBillboard;

			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;

		}
		// Comprehension B is stepped only while the unlock index is 1.
		if(comprehension != null && scratchCanUnlockIdx == 1) {
			int response = comprehension.DoFrame();
			if(response == 1) {
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionB = true;
			}
		}
		
		Vector3 vecM = GB.scratchWrapper.transform.position - shieldB.transform.position;
		float distM = vecM.magnitude;
		// Mini-boss B starts within 10 units of shield B, after comprehension B is done.
		if(distM < 10.0f && finishedComprehensionB && !finishedMiniBossB && miniBoss == null) {
			miniBoss = new MiniBossC();
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 1;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldB;
			miniBoss.shieldStartPosition = miniBoss.shield.transform.position;
			miniBoss.shieldEndPosition = miniBoss.shieldStartPosition + Vector3.up * 1.5f;
			miniBoss.floor = floorB;
			miniBoss.floorStart = floorStartB;
			miniBoss.floorEnd = floorEndB;
			miniBoss.bolt0 = boltB0;
			miniBoss.bolt1 = boltB1;
			miniBoss.bolt2 = boltB2;
			miniBoss.boltStart0 = boltStartB0;
			miniBoss.boltStart1 = boltStartB1;
			miniBoss.boltStart2 = boltStartB2;
			miniBoss.boltEnd0 = boltEndB0;
			miniBoss.boltEnd1 = boltEndB1;
			miniBoss.boltEnd2 = boltEndB2;
			miniBoss.lockk = lockB;
			miniBoss.lockStart = lockStartB;
			miniBoss.lockEnd = lockEndB;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			miniBoss.InitAfterSettingPublicVariables();
		}
		if(miniBoss != null && scratchCanUnlockIdx == 1) {
			int response = miniBoss.DoFrame();
			if(response == 1) {
				miniBoss = null;
				finishedMiniBossB = true;
				// Beating mini-boss B moves the index to 2 and starts a run with index 2 through
				// gazebo C, using hallLocsC for coconuts.
				scratchCanUnlockIdx++;
                boulderRun = null;
                if (LevelControl_script.currentBasket == 2)
                {
                    gazeboCArea.SetActiveRecursively(true);
                    boulderRun = new BoulderRun(2, boulders);
                }
                s_boulderRun = boulderRun;
                coconutRun = null;
                if (LevelControl_script.currentBasket == 3)
                {
                    gazeboCArea.SetActiveRecursively(true);
                    coconutRun = new CoconutRun(2, coconuts, hallLocsC);
                }
                if (coconutRun != null) { coconutRun.flash = flash; }
                s_coconutRun = coconutRun;
			}
		}
		
		
		
		if(trigger_BattleC.IsBBoxInTrigger(characterController.bounds) &&
		   !finishedComprehensionC && comprehension == null) {
			// The C card locator is turned half a turn about its up axis and then about its right
			// axis before being handed over. This happens once, because the block only fires while
			// C is unfinished and no comprehension exists.
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.up);
			cFlashcard0.transform.localRotation *= Quaternion.AngleAxis(180.0f, Vector3.right);
			comprehension = new Comprehension();
			s_comprehension = comprehension;
			comprehension.snakeTex = snakeTex;
			comprehension.timeser = LevelControl_script.GetTimeser();
			comprehension.battleIdx = 2;
			comprehension.timesee = LevelControl_script.GetTimesee(comprehension.battleIdx);
			comprehension.spikes = spikesC;
			comprehension.spikesStart = spikesStartC;
			comprehension.spikesEnd = spikesEndC;
			comprehension.spikesBarrier = arenaBarrierC;
			comprehension.mouth = mouthC;
			comprehension.mouthStart = mouthStartC;
			comprehension.mouthEnd = mouthEndC;
			comprehension.cardLocator = cFlashcard0;
			comprehension.cardGameObject = cardGameObject;
			comprehension.battleCardRoot = battleCardRoot;
			comprehension.answerGreen = answerGreen;
			comprehension.answerBlue = answerBlue;
			comprehension.answerRed = answerRed;
			for(int c = 0; c < 12; c++) { comprehension.cardTextures[c] = cardTextures[c]; }
			comprehension.berry = berry;
			comprehension.snakeGameObjects = new GameObject[3];
			comprehension.snakeGameObjects[0] = snakeA;
			comprehension.snakeGameObjects[1] = snakeB;
			comprehension.snakeGameObjects[2] = snakeC;
			comprehension.snakeLocators = new GameObject[snakeLocatorsC.Length];
			for(int i = 0; i < snakeLocatorsC.Length; i++) {
				comprehension.snakeLocators[i] = snakeLocatorsC[i];
			}
			comprehension.numberBillboard = numberBillboard;

			comprehension.ignoreColliderListForBerries = ignoreColliderListForBerries;
			comprehension.berryFlash = berryFlash;
			comprehension.berryColliderObjs = berryColliderObjs;

		}
		// Comprehension C is stepped only while the unlock index is 2.
		if(comprehension != null && scratchCanUnlockIdx == 2) {
			int response = comprehension.DoFrame();
			if(response == 1) {
				comprehension = null;
				s_comprehension = null;
				finishedComprehensionC = true;
			}
		}
		
		float distR = (GB.scratchWrapper.transform.position - shieldC.transform.position).magnitude;
		// Mini-boss C starts within 10 units of shield C, after comprehension C is done.
		if(distR < 10.0f && finishedComprehensionC && !finishedMiniBossC && miniBoss == null) {
			miniBoss = new MiniBossC();
			miniBoss.timeser = LevelControl_script.GetTimeser();
			miniBoss.battleIdx = 2;
			miniBoss.timesee = LevelControl_script.GetTimesee(miniBoss.battleIdx);
			miniBoss.shield = shieldC;
			miniBoss.shieldStartPosition = miniBoss.shield.transform.position;
			miniBoss.shieldEndPosition = miniBoss.shieldStartPosition + Vector3.up * 1.5f;
			miniBoss.floor = floorC;
			miniBoss.floorStart = floorStartC;
			miniBoss.floorEnd = floorEndC;
			miniBoss.bolt0 = boltC0;
			miniBoss.bolt1 = boltC1;
			miniBoss.bolt2 = boltC2;
			miniBoss.boltStart0 = boltStartC0;
			miniBoss.boltStart1 = boltStartC1;
			miniBoss.boltStart2 = boltStartC2;
			miniBoss.boltEnd0 = boltEndC0;
			miniBoss.boltEnd1 = boltEndC1;
			miniBoss.boltEnd2 = boltEndC2;
			miniBoss.lockk = lockC;
			miniBoss.lockStart = lockStartC;
			miniBoss.lockEnd = lockEndC;
			miniBoss.horizontalBattleCardRoot = horizontalBattleCardRoot;
			miniBoss.answerGreen = answerGreen;
			miniBoss.answerBlue = answerBlue;
			miniBoss.answerRed = answerRed;
			miniBoss.InitAfterSettingPublicVariables();
		}
		if(miniBoss != null && scratchCanUnlockIdx == 2) {
			int response = miniBoss.DoFrame();
			if(response == 1) {
				miniBoss = null;
				finishedMiniBossC = true;
				// Beating mini-boss C moves the index to 3 and starts no new run, so a run from
				// arena B, if any, stays referenced.
				scratchCanUnlockIdx++;
			}
		}
		
		
		// The basket boss needs index 3 and the player inside battle trigger D. basketBossStarted
		// stops it from being built twice.
		if(!basketBossStarted && scratchCanUnlockIdx == 3 && trigger_BattleD.IsBBoxInTrigger(characterController.bounds)) {
			basketBossStarted = true;
			basketBossStartTime = Time.time;
			basketBoss = new BasketBoss();
			s_basketBoss = basketBoss;
			basketBoss.basketBossDoor = basketBossDoor;
			basketBoss.basketBossDoorStart = basketBossDoorStart;
			basketBoss.basketBossDoorEnd = basketBossDoorEnd;
			basketBoss.rocky = rocky;
			// The barrier's MeshCollider is passed as the boss's barrier collider. The cast yields
			// null if the barrier has none.
			basketBoss.barrierCollider = basketBarrier.GetComponent(typeof(MeshCollider)) as MeshCollider;
			basketBoss.AddRockyPieces(rockyPieces);
			basketBoss.rockyLftFoot = rockyLftFoot;
			basketBoss.rockyRgtFoot = rockyRgtFoot;
			basketBoss.rockyLftFootMesh = rockyLftFootMesh;
			basketBoss.rockyRgtFootMesh = rockyRgtFootMesh;
			basketBoss.timeserCard = rockyTimeserCard;
			basketBoss.timeseeCard = rockyTimeseeCard;
			basketBoss.rockyDoorChunks = rockyDoorChunks;
			basketBoss.ball = attackBall;
			basketBoss.rockyAttack = rockyAttack;
			// Each basket boss gets its own clone of the times symbol.
			basketBoss.timesSymbol = Instantiate(timesSymbol) as GameObject;
			basketBoss.ruinsLevel = 1;
			basketBoss.answerGreen = answerGreen;
			basketBoss.answerBlue = answerBlue;
			basketBoss.answerRed = answerRed;
			
			// The pickup and throw counters and the think notification are reset, so the boss
			// fight starts from zero.
			GameHUD_Pickups.numPickedUp = 0;
			GameHUD_Pickups.numThrown = 0;
			BattleControl_script.sentThinkNotification = false;
		}
		// This step is not gated by the unlock index. It runs every frame from the start until
		// DoFrame returns 1, which sets the index to 4.
		if(basketBossStarted) {
			int result = basketBoss.DoFrame();
			if(result == 1) {
				basketBossStarted = false;
				basketBoss = null;
				s_basketBoss = null;
				scratchCanUnlockIdx = 4;
			}
		}

        // The done trigger needs index 4 and fires once. It clears the static shadow and run
        // references and sets GB.noUpdate, so later frames return right after input. It then
        // raises the checkpoint, stops the game-mode music and records the checkpoint.
        if (trigger_Done.IsBBoxInTrigger(characterController.bounds) && scratchCanUnlockIdx == 4 && !trigger_DoneDisarmed)
        {
            s_scratchDropShadowA = null;
            s_coconutRun = null;
            s_boulderRun = null;
			trigger_DoneDisarmed = true;
			GB.noUpdate = true;
            TAWindowBase.RaiseCheckpoint();
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
			FileIO_script.IncrementCheckpointReached();
		}

		// firstFrame is cleared at the end of every Update, so it can only be true during the
		// first pass.
		firstFrame = false;
	}
	
	/// <summary>
	/// Decides which level areas are active. Each area whose bounds contain the player turns on
	/// itself and its neighbours, and overlapping boxes combine. Every flag left false switches its
	/// area off. For example, standing only in temple A enables arena A, stairs A, temple A and
	/// hall B, and disables all the rest.
	/// </summary>
	protected void ActivateMeshes() {
		
		bool useArenaA = false;
		bool useArenaB = false;
		bool useArenaC = false;
		bool useBasket = false;
		bool useEntrance = false;
		bool useGazeboA = false;
		bool useGazeboB = false;
		bool useGazeboC = false;
		bool useHallA = false;
		bool useHallB = false;
		bool useHallC = false;
		bool useHallD = false;
		bool useStairsA = false;
		bool useStairsB = false;
		bool useStairsC = false;
		bool useTempleA = false;
		bool useTempleB = false;
		bool useTempleC = false;
		
		// An active coconut run keeps its own hall and gazebo on wherever the player stands.
		if(coconutRun != null) {
			if(coconutRun.runIdx == 0) { useHallA = true; useGazeboA = true; }
			else if(coconutRun.runIdx == 1) { useHallB = true; useGazeboB = true; }
			else if(coconutRun.runIdx == 2) { useHallC = true; useGazeboC = true; }
		}
		
		// The test point is lifted 1 unit, so it sits inside the area boxes and not on the floor
		// surface.
		Vector3 scratchPosition = GB.scratchWrapper.transform.position + Vector3.up;
		

		if(entranceAreaBounds.Contains(scratchPosition)) {
			useEntrance = true;
			useHallA = true;
			useGazeboA = true;
		}
		
		if(hallAAreaBounds.Contains(scratchPosition)) {
			useEntrance = true;
			useHallA = true;
			useGazeboA = true;
			useArenaA = true;
		}
		if(gazeboAAreaBounds.Contains(scratchPosition)) {
			useEntrance = true;
			useHallA = true;
			useGazeboA = true;
			useArenaA = true;
			useStairsA = true;
		}
		if(arenaAAreaBounds.Contains(scratchPosition)) {
			useHallA = true;
			useGazeboA = true;
			useArenaA = true;
			useStairsA = true;
			useTempleA = true;
		}
		if(stairsAAreaBounds.Contains(scratchPosition)) {
			useHallA = true;
			useGazeboA = true;
			useArenaA = true;
			useStairsA = true;
			useTempleA = true;
		}
		if(templeAAreaBounds.Contains(scratchPosition)) {
			useArenaA = true;
			useStairsA = true;
			useTempleA = true;
			useHallB = true;
		}
		
		
		if(hallBAreaBounds.Contains(scratchPosition)) {
			useTempleA = true;
			useHallB = true;
			useGazeboB = true;
			useArenaB = true;
		}
		if(gazeboBAreaBounds.Contains(scratchPosition)) {
			useTempleA = true;
			useHallB = true;
			useGazeboB = true;
			useArenaB = true;
		}
		if(arenaBAreaBounds.Contains(scratchPosition)) {
			useHallB = true;
			useGazeboB = true;
			useArenaB = true;
			useStairsB = true;
			useTempleB = true;
		}
		if(stairsBAreaBounds.Contains(scratchPosition)) {
			useGazeboB = true;
			useArenaB = true;
			useStairsB = true;
			useTempleB = true;
		}
		if(templeBAreaBounds.Contains(scratchPosition)) {
			useArenaB = true;
			useStairsB = true;
			useTempleB = true;
			useHallC = true;
		}
		
		
		if(hallCAreaBounds.Contains(scratchPosition)) {
			useStairsB = true;
			useTempleB = true;
			useHallC = true;
			useGazeboC = true;
			useArenaC = true;
		}
		if(gazeboCAreaBounds.Contains(scratchPosition)) {
			useTempleB = true;
			useHallC = true;
			useGazeboC = true;
			useArenaC = true;
		}
		if(arenaCAreaBounds.Contains(scratchPosition)) {
			useHallC = true;
			useGazeboC = true;
			useArenaC = true;
			useStairsC = true;
			useTempleC = true;
		}
		if(stairsCAreaBounds.Contains(scratchPosition)) {
			useHallC = true;
			useGazeboC = true;
			useArenaC = true;
			useStairsC = true;
			useTempleC = true;
			useHallD = true;
		}
		if(templeCAreaBounds.Contains(scratchPosition)) {
			useHallC = true;
			useGazeboC = true;
			useArenaC = true;
			useStairsC = true;
			useTempleC = true;
			useHallD = true;
		}
		
		if(hallDAreaBounds.Contains(scratchPosition)) {
			useTempleC = true;
			useHallD = true;
			useBasket = true;
		}
		if(basketAreaBounds.Contains(scratchPosition)) {
			useTempleC = true;
			useHallD = true;
			useBasket = true;
		}
		
		
		// SetActiveRecursively is called only when the state must change, which avoids walking the
		// whole hierarchy every frame.
		if(useArenaA) { if(!arenaAArea.active) { arenaAArea.SetActiveRecursively(true); } }
		else { if(arenaAArea.active) { arenaAArea.SetActiveRecursively(false); } }
		
		if(useArenaB) { if(!arenaBArea.active) { arenaBArea.SetActiveRecursively(true); } }
		else { if(arenaBArea.active) { arenaBArea.SetActiveRecursively(false); } }
		
		if(useArenaC) { if(!arenaCArea.active) { arenaCArea.SetActiveRecursively(true); } }
		else { if(arenaCArea.active) { arenaCArea.SetActiveRecursively(false); } }
		
		if(useBasket) { if(!basketArea.active) { basketArea.SetActiveRecursively(true); } }
		else { if(basketArea.active) { basketArea.SetActiveRecursively(false); } }
		
		if(useEntrance) { if(!entranceArea.active) { entranceArea.SetActiveRecursively(true); } }
		else { if(entranceArea.active) { entranceArea.SetActiveRecursively(false); } }
		
		if(useGazeboA) { if(!gazeboAArea.active) { gazeboAArea.SetActiveRecursively(true); } }
		else { if(gazeboAArea.active) { gazeboAArea.SetActiveRecursively(false); } }
		
		if(useGazeboB) { if(!gazeboBArea.active) { gazeboBArea.SetActiveRecursively(true); } }
		else { if(gazeboBArea.active) { gazeboBArea.SetActiveRecursively(false); } }
		
		if(useGazeboC) { if(!gazeboCArea.active) { gazeboCArea.SetActiveRecursively(true); } }
		else { if(gazeboCArea.active) { gazeboCArea.SetActiveRecursively(false); } }
		
		if(useHallA) { if(!hallAArea.active) { hallAArea.SetActiveRecursively(true); } }
		else { if(hallAArea.active) { hallAArea.SetActiveRecursively(false); } }
		
		if(useHallB) { if(!hallBArea.active) { hallBArea.SetActiveRecursively(true); } }
		else { if(hallBArea.active) { hallBArea.SetActiveRecursively(false); } }
		
		if(useHallC) { if(!hallCArea.active) { hallCArea.SetActiveRecursively(true); } }
		else { if(hallCArea.active) { hallCArea.SetActiveRecursively(false); } }
		
		if(useHallD) { if(!hallDArea.active) { hallDArea.SetActiveRecursively(true); } }
		else { if(hallDArea.active) { hallDArea.SetActiveRecursively(false); } }
		
		if(useStairsA) { if(!stairsAArea.active) { stairsAArea.SetActiveRecursively(true); } }
		else { if(stairsAArea.active) { stairsAArea.SetActiveRecursively(false); } }
		
		if(useStairsB) { if(!stairsBArea.active) { stairsBArea.SetActiveRecursively(true); } }
		else { if(stairsBArea.active) { stairsBArea.SetActiveRecursively(false); } }
		
		if(useStairsC) { if(!stairsCArea.active) { stairsCArea.SetActiveRecursively(true); } }
		else { if(stairsCArea.active) { stairsCArea.SetActiveRecursively(false); } }
		
		if(useTempleA) { if(!templeAArea.active) { templeAArea.SetActiveRecursively(true); } }
		else { if(templeAArea.active) { templeAArea.SetActiveRecursively(false); } }
		
		if(useTempleB) { if(!templeBArea.active) { templeBArea.SetActiveRecursively(true); } }
		else { if(templeBArea.active) { templeBArea.SetActiveRecursively(false); } }
		
		if(useTempleC) { if(!templeCArea.active) { templeCArea.SetActiveRecursively(true); } }
		else { if(templeCArea.active) { templeCArea.SetActiveRecursively(false); } }
		
	}
	
	/// <summary>
	/// Despite its name, this returns the largest lightmap alpha sampled around the player. The
	/// value is floored at 0.333 and then passed through the 10-frame average. With no samples this
	/// frame, the last tint is returned unchanged and the average is not advanced.
	/// </summary>
	protected float MedianFilter() {
		GenerateTintList();
		if(tints.Count == 0) { return scratchTint; }
		float brightest = 0.333f;
		for(int t = 0; t < tints.Count; t++) {
			if(brightest < (float)tints[t]) { brightest = (float)tints[t]; }
		}
		return SmoothShadows(brightest);
	}
	
	/// <summary>
	/// Refills tints with lightmap alphas read below points around the player. It casts rays down
	/// from 1 unit above each point and ignores layer 11.
	/// </summary>
	protected void GenerateTintList() {
		tints.Clear();
		Vector3 forward = GB.scratchWrapper.transform.TransformDirection(Vector3.forward);
		// side is the horizontal axis at right angles to the player's facing. Both axes are then
		// scaled to 0.6 units.
		Vector3 side = Vector3.Cross(forward, Vector3.up);
		forward *= 0.6f;
		side *= 0.6f;
		// The diagonals are half the sum and half the difference of the scaled axes, about 0.42
		// units long, so they fall between the cross points and the corners.
		Vector3 diagA = forward + side;
		Vector3 diagB = forward - side;
		diagA /= 2.0f;
		diagB /= 2.0f;
		// The 13 points are the centre, four cross points, four corners 0.6 units along each axis,
		// and four shorter diagonal points.
		Vector3[] samplePoints = new Vector3[13];
		samplePoints[0] = GB.scratchWrapper.transform.position;
		samplePoints[1] = samplePoints[0] - side;
		samplePoints[2] = samplePoints[0] + side;
		samplePoints[3] = samplePoints[0] + forward;
		samplePoints[4] = samplePoints[0] - forward;
		samplePoints[5] = samplePoints[3] - side;
		samplePoints[6] = samplePoints[3] + side;
		samplePoints[7] = samplePoints[4] - side;
		samplePoints[8] = samplePoints[4] + side;
		samplePoints[9] = samplePoints[0] + diagB;
		samplePoints[10] = samplePoints[0] + diagA;
		samplePoints[11] = samplePoints[0] - diagB;
		samplePoints[12] = samplePoints[0] - diagA;
		for(int p = 0; p < 13; p++) { Debug.DrawRay(samplePoints[p], Vector3.down, Color.blue); }
		
		// Only the first tintCount points are sampled, so tintCount sets how many of the 13 are
		// used and may be at most 13.
		for(int t = 0; t < tintCount; t++) {
			RaycastHit hit;
			int layerMask = ~(1 << 11);
			if(Physics.Raycast(samplePoints[t] + Vector3.up, -Vector3.up, out hit, 100.0f, layerMask)) {
				Renderer hitRenderer = hit.collider.renderer;
				// Only hits whose material has a _LightMap property add a sample. Hits on anything
				// else add nothing.
				if(hitRenderer != null && hitRenderer.material != null && hitRenderer.material.HasProperty("_LightMap")) {
					Texture2D lightMap = (Texture2D)hitRenderer.material.GetTexture("_LightMap");
					// The lightmap is read with the second UV set. For example, uv (0.5, 0.25) on
					// a 256 by 256 map reads pixel (128, 64), and its alpha becomes the sample.
					Vector2 uv = hit.textureCoord2;
					int x = (int)(uv.x * lightMap.width);
					int y = (int)(uv.y * lightMap.height);
					Color pixel = lightMap.GetPixel(x, y);
					tints.Add(pixel.a);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps a running average of the last 10 values in the smoothList ring. The average is
	/// multiplied by 10 to recover the sum, the oldest entry is swapped for the new one, and the
	/// sum is divided by 10 again. For example, an average of 0.5 (sum 5) with oldest 0.4 and new
	/// 0.9 becomes sum 5.5, so the result is 0.55. smoothList must have 10 slots.
	/// </summary>
	protected float SmoothShadows(float num) {
		currentSmoothAvg *= 10.0f;
		currentSmoothAvg -= smoothList[smoothIndex];
		smoothList[smoothIndex] = num;
		currentSmoothAvg += num;
		currentSmoothAvg *= 0.1f;
		smoothIndex++;
		// The index wraps at 10, matching the ring size assumed by the multiply and divide by 10.
		if(smoothIndex >= 10) { smoothIndex = 0; }
		return currentSmoothAvg;
	}
	
	/// <summary>
	/// These are the level-area roots that ActivateMeshes switches. Gazebo B and C are also forced
	/// on when a run starts in them.
	/// </summary>
	protected GameObject arenaAArea;
	protected GameObject arenaBArea;
	protected GameObject arenaCArea;
	protected GameObject basketArea;
	protected GameObject entranceArea;
	protected GameObject gazeboAArea;
	protected GameObject gazeboBArea;
	protected GameObject gazeboCArea;
	protected GameObject hallAArea;
	protected GameObject hallBArea;
	protected GameObject hallCArea;
	protected GameObject hallDArea;
	protected GameObject stairsAArea;
	protected GameObject stairsBArea;
	protected GameObject stairsCArea;
	protected GameObject templeAArea;
	protected GameObject templeBArea;
	protected GameObject templeCArea;

	/// <summary>
	/// These are the expanded area boxes made by CreateBoundingBoxesForAreas, one per area root
	/// above.
	/// </summary>
	protected Bounds arenaAAreaBounds;
	protected Bounds arenaBAreaBounds;
	protected Bounds arenaCAreaBounds;
	protected Bounds basketAreaBounds;
	protected Bounds entranceAreaBounds;
	protected Bounds gazeboAAreaBounds;
	protected Bounds gazeboBAreaBounds;
	protected Bounds gazeboCAreaBounds;
	protected Bounds hallAAreaBounds;
	protected Bounds hallBAreaBounds;
	protected Bounds hallCAreaBounds;
	protected Bounds hallDAreaBounds;
	protected Bounds stairsAAreaBounds;
	protected Bounds stairsBAreaBounds;
	protected Bounds stairsCAreaBounds;
	protected Bounds templeAAreaBounds;
	protected Bounds templeBAreaBounds;
	protected Bounds templeCAreaBounds;

	protected GameObject timesSymbol;
	
	/// <summary>
	/// -1 means the timeser has not been fetched yet. GB_Timeser_time is the Time.time already
	/// counted in whole minutes.
	/// </summary>
	public int GB_Timeser;
	public float GB_Timeser_time;
	
	/// <summary>
	/// This is the encounter stage. 0 to 2 select the arena whose comprehension and mini-boss are
	/// stepped, 3 allows the basket boss, and 4 allows the done trigger.
	/// </summary>
	public int scratchCanUnlockIdx;
	
	protected bool firstFrame;
	
	protected GameObject attackBall;
	public Texture2D flash;
	
	/// <summary>
	/// tintCount is the number of sample points raycast each frame, and tints holds the alphas read
	/// this frame.
	/// </summary>
	protected int tintCount;
	protected ArrayList tints;
	
	/// <summary>
	/// These hold the 10-slot ring for SmoothShadows, its next write slot and the current average.
	/// </summary>
	protected float[] smoothList;
	protected int smoothIndex;
	protected float currentSmoothAvg = 0.0f;
	
	/// <summary>
	/// This is the last shadow tint, floored at 0.333 after each Update. It is also returned when a
	/// frame yields no samples.
	/// </summary>
	protected float scratchTint;
	
	protected CharacterTopShadow_script topShadow;
	
	protected GameObject[] berryColliderObjs;
	
	protected bool shrinking = false;
	protected Vector3 oldScale;
	
	/// <summary>
	/// Respawn locators for the three drop triggers, used in the same order as the triggers.
	/// </summary>
	protected GameObject[] respawnLocs;
	
	protected float timeOfTextCheckpointReached;
	public static bool canTriggerCheckpoint = false;
	
	/// <summary>
	/// This starts high so the first reading after 10 seconds replaces it.
	/// </summary>
	private float minfps = 1000.0f;
}
