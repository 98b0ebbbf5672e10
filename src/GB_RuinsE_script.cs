/*
 * Drives one level frame by frame. Each Update ticks the platform, grass, cloud and tree helpers
 * and records frame-rate stats. It then sets a ground tint by sampling lightmap alpha under the
 * character and runs a chain of position-triggered events: the entrance door with its waterfall
 * audio ramp, the ledge-fall restart, the final boss battle and its results wait, the end trigger,
 * and the portal that moves the character to the top location. Update uses platforms, grass,
 * clouds, portal, waterfallAudio and waterAudio without null checks, so they must be assigned
 * before the first frame. The static fields s_finalBoss, doneWaiting and atTop carry this state to
 * other classes.
 */
using UnityEngine;
using System.Collections;
using System;

public class GB_RuinsE_script : MonoBehaviour {


	public Texture2D[] cardTextures = new Texture2D[12];
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;
	public Texture2D[] mentalAmmo = new Texture2D[10];
	
	public GameObject sceneRoot;
	public GameObject treeRoot;
	
	public GameObject[] treeLocs = new GameObject[2];
	public GameObject[] palmLocs = new GameObject[8];
	public GameObject[] mapleLocs = new GameObject[1];
	
	public Texture2D getRed() { return answerRed;}
	public Texture2D getGreen() { return answerGreen;}
	public Texture2D getBlue() { return answerBlue;}
	public Texture2D[] getAmmo() { return mentalAmmo;}
	
	/// <summary>
	/// Looks up a direct child by name. If either the parent or the child is missing, it logs the
	/// path with the current basket and asks the application to quit.
	/// </summary>
	protected GameObject FindChild(GameObject obj, string childName) {

		string ss = "obj(null)";

		if (obj)
			ss = obj.name;

		Transform t = null;

		if (obj)
			t = obj.transform.FindChild(childName);

		if (!obj || t == null)
		{
			Debug.Log(ss + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket);
			Application.Quit();
		}

		return t.gameObject;
	}
	
	protected GameObject mainCamera;
	protected GameObject scratchWrapper;
	protected CharacterController characterController;
	protected GameObject scratch;
	
	protected GameObject battleCardRoot;
	protected GameObject horizontalBattleCardRoot;
	protected GameObject keyWrapper;
	protected GameObject numberBillboard;
	protected GameObject cardGameObject;
	
	protected PlatformController_script platforms;

	public static DropShadow s_scratchDropShadowA;
	/// <summary>
	/// Static handle on the running battle. It is set when the battle starts and cleared when
	/// DoFrame returns 1 or when ResetRocks runs.
	/// </summary>
	public static FinalBoss s_finalBoss;

	/// <summary>
	/// Filled in pre-order by RecursivelyGenerateRocky, with pieceNum as the index. ResetRocks
	/// walks the first 37 entries, so the array must hold at least 37.
	/// </summary>
	protected RockyPiece[] gather;
	protected int pieceNum;
	protected bool gathering = false;
	protected bool falling = false;
	public static bool physicsOff = false;
	/// <summary>
	/// Becomes true once the post-battle wait has passed and gates the final trigger. ResetRocks
	/// clears it.
	/// </summary>
	public static bool doneWaiting;
	/// <summary>
	/// The moment the post-battle step fires: the current time on a win, three seconds later on a
	/// loss.
	/// </summary>
	protected float waitTime;
	public static bool atTop = false;
	protected bool weWon;
	
	/// <summary>
	/// Lowest smoothed fps seen after the first 10 seconds, so loading frames don't drag it down.
	/// It is shown only in debug builds.
	/// </summary>
	private float minfps = 1000.0f;
	protected GameObject rocky;
	protected GameObject rockyPieces;
	protected GameObject rockyLftFoot;
	protected GameObject rockyRgtFoot;
	protected GameObject rockyLftFootMesh;
	protected GameObject rockyRgtFootMesh;
	protected GameObject rockyRgtHand;
	protected GameObject rockyTimeserCard;
	protected GameObject rockyTimeseeCard;
	protected GameObject rockyDoorChunks;
	protected GameObject rockyAttack;
	protected GameObject rockyHead;
	protected Vector3 headCenter;
	protected FinalBoss finalBoss;
	protected GameObject bossLight;
	
	protected GameObject rockyRocks;
	/// <summary>
	/// While rocksSet is false, GetObject fills this array by GameObject.Find at slot pieceNum.
	/// Afterwards it is searched by name.
	/// </summary>
	protected GameObject[] rocksOfRocky;
	
	protected bool entranceDoorMoving;
	protected bool entranceDoorStarted;
	protected float startTime_EntranceDoor;
	protected GameObject entranceDoor;
	protected GameObject entranceDoorStart;
	protected GameObject entranceDoorEnd;
	/// <summary>
	/// CloseToLocation compares squared distance, so the threshold of 6 used with this point means
	/// a radius of about 2.45 units.
	/// </summary>
	protected Vector3 entranceDoorTrigger;

	protected Trigger dropTrigger;
	
	protected GameObject bossDoor;
	protected GameObject bossDoorStart;
	protected GameObject bossDoorEnd;
	protected float startTime_BossDoor;
	protected Vector3 bossBattleTrigger;
	protected bool finalBattleStarted;
	protected bool finalBattleFinished;
	
	protected GameObject bossBarrier;

	protected GameObject finalTriggerObj;
	protected Trigger finalTrigger;

	protected Trigger[] waterTriggers;
	
	protected GameObject ball;
	
	protected DropShadow scratchDropShadowA;
	protected float scratchTint;
	
	/// <summary>
	/// -1 means not yet fetched; the first Update reads it from LevelControl_script.GetTimeser.
	/// </summary>
	public int GB_Timeser = -1;
	/// <summary>
	/// Starting at -1, the first minute is counted once Time.time reaches 59, then every 60 seconds
	/// after, because the base advances by exactly 60 each time.
	/// </summary>
	public float GB_Timeser_time = -1;
	public int scratchCanUnlockIdx = 0;

	protected bool firstFrame = true;

	protected GameObject attackBall;

	/// <summary>
	/// Switches GetObject from Find-and-store mode to search-by-name mode. Set by ResetRocks.
	/// </summary>
	protected bool rocksSet;
	
	protected Trees trees;

	protected GameObject portal;
	protected bool inPortal;
	protected float inPortalStartTime;
	protected Vector3 inPortalStartPos;
	protected Trigger portalTrigger;
	protected GameObject scratchStartAtTopLoc;
	protected GameObject scratchLoc;
	protected GrassFace grass;
	private MeshCollider waterCollider;
	public void Update () {

		// Called before the GB.noUpdate check, so it still runs on paused frames.
		TAInput.DoFrame();
		if (GB.noUpdate == true)
		{
			return;
		}
		platforms.Update();
		grass.Update();
		clouds.Update();
		
		if (trees != null)
			trees.Update();

		// Smoothed fps. Values of 10000 or more, from near-zero deltas, are kept out of the max
		// and the total, but the min still takes any value.
		float fps = 1 / Time.smoothDeltaTime;
		if (fps < GB.fpsMin)            GB.fpsMin = fps;
		if (fps > GB.fpsMax && fps < 10000)            GB.fpsMax = fps;
		if (fps < 10000) GB.fpsTotal += fps;
		GB.framesTotal++;

		if ((Time.time > 10) && (fps < minfps)) minfps = fps;
		if (GB.debugBuild)
			guiText.text = fps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0");
		else
			guiText.text = "";
		
		if (GB_Timeser == -1)
			GB_Timeser = LevelControl_script.GetTimeser();
		
		if (Time.time - GB_Timeser_time >= 60)
		{
			FileIO_script.IncrementTimeserStats_Minutes(GB_Timeser, 1);
			GB_Timeser_time += 60;
		}
		
		// topShadow gets the unclamped tint: a tint of 1 gives 0.49 and a tint of 0.333 gives
		// about 0.82. Only the shader value is floored at 0.333.
		scratchTint = MedianFilter();
		float minTint = 0.333f;
		
		topShadow.currTint = (1.0f - scratchTint) / 2.0f + 0.49f;

		if (scratchTint < minTint)
			scratchTint = minTint;

		Shader.SetGlobalFloat("_RuinsTint", scratchTint);
		
		// Restarts the ambient loop whenever nothing is playing on this source.
		if (!audio.isPlaying)
		{
			audio.clip = SndR.R.ambient;
			audio.loop = true;
			audio.volume = 0.1f;
			audio.Play();
		}
		
		//door opening
		
		if (entranceDoorStarted == false && CloseToLocation(entranceDoorTrigger, 6))
		{
			// entranceDoorStarted makes this fire once, so the AudioSource below is added only
			// once.
			entranceDoorStarted = true;
			entranceDoorMoving = true;
			startTime_EntranceDoor = Time.time;
			
			entranceDoor.AddComponent( typeof(AudioSource) );
			entranceDoor.audio.loop = false;
			entranceDoor.audio.playOnAwake = false;
			entranceDoor.audio.clip = SndR.R.doorOpening;
			entranceDoor.audio.Play();

			// Until the battle begins, the boss model is hidden and its light is shown.
			if (finalBattleStarted == false)
			{
				rocky.SetActiveRecursively(false);
				bossLight.SetActiveRecursively(true);
			}
		}
		
		if (entranceDoorMoving == true)
		{
			// The door slides over 2 seconds, with t clamped to [0,1]. After 1 second it is
			// halfway, waterfallAudio is at 0.05, goalVolume at 0.125 and goalRolloff at the base
			// minus 0.05.
			float t = (Time.time - startTime_EntranceDoor) / 2;
			if (t < 0) t = 0;
			if (t > 1) t = 1;
			
			entranceDoor.transform.position = Vector3.Lerp( entranceDoorStart.transform.position,
															entranceDoorEnd.transform.position, t);
			
			// The clamp guarantees t reaches exactly 1. The end state stores the ramp's final
			// values as the new base volume and rolloff.
			if (t == 1)
			{
				entranceDoorMoving = false;
				baseWaterfallVolume = 0.25f;
				baseWaterfallRolloff -= 0.1f;
				firstDoorOpen = true;
				waterfallAudio.volume = 0.1f;
			}
			else
			{
				waterfallAudio.volume = t * 0.1f;
				goalVolume = t * 0.25f;
				goalRolloff = baseWaterfallRolloff - t * 0.1f;
			}
		}

		// Runs after the door ramp so this frame's goals are used. The water triggers checked
		// inside may override goalVolume.
		UpdateWaterfallVolume();

		// Dropping off ledge
		if (dropTrigger != null &&
			((dropTrigger.IsBBoxInTrigger(characterController.bounds) == false ||
			characterController.bounds.center.y < dropTrigger.bounds.center.y)))
		{
			// Fires when the character's bounds leave dropTrigger or its center falls below the
			// trigger's center. playedWaaah limits the scream and the restart to one.
			if (playedWaaah == false)
			{
				GB.ASObject2.audio.clip = SndM.M.waaah;
				GB.ASObject2.audio.loop = false;
				GB.ASObject2.audio.Play();
				GB.ASObject2.audio.volume = 1.0f;
				TAWindowBase.RaiseRestartDied(true, 2.0f);
				playedWaaah = true;
			}
		}

		if (finalBattleStarted == false && CloseToLocation(bossBattleTrigger, 6))
		{
			// Builds the battle object from the level's references. AddRockyPieces is called only
			// after every field is assigned.
			finalBattleStarted = true;
			BattleControl_script.inFinalBattle = true;
			finalBoss = new FinalBoss();
			finalBoss.rocky = rocky;
			finalBoss.rockyHead = rockyHead;
			finalBoss.headLoc = headCenter;
			finalBoss.bossBarrier = bossBarrier;
			finalBoss.timeserCard = rockyTimeserCard;
			finalBoss.timeseeCard = rockyTimeseeCard;
			finalBoss.answerGreen = answerGreen;
			finalBoss.answerRed = answerRed;
			finalBoss.answerBlue = answerBlue;
			finalBoss.gatherPieces = gather;
			finalBoss.rockyRocks = rockyRocks;
			finalBoss.ball = ball;
			finalBoss.finalBossDoor = bossDoor;
			finalBoss.finalBossDoorStart = bossDoorStart;
			finalBoss.finalBossDoorEnd = bossDoorEnd;
			finalBoss.AddRockyPieces(rockyPieces);
			s_finalBoss = finalBoss;
		}
		
		if (finalBattleStarted == true && finalBattleFinished == false)
		{
			// A return value of 1 ends the battle; any other value keeps it stepping next frame.
			int ret = finalBoss.DoFrame();
			if (ret == 1)
			{
				finalBattleFinished = true;
				BattleControl_script.inFinalBattle = false;
				finalBoss = null;
				s_finalBoss = null;
				// A win proceeds at once; a loss waits 3 seconds while the boss loops its idle
				// animation.
				weWon = ScoreControl_script.DidWeWinFinalBattle();
				if (weWon)			
				{
					waitTime = Time.time;
				}
				else
				{
					waitTime = Time.time +3 ;
					rocky.animation.wrapMode = WrapMode.Loop;
					rocky.animation.CrossFade("idle");
				}
			}
		}


		//prep for showing score page
		if (finalBattleFinished == true && Time.time >= waitTime && doneWaiting == false)
		{
			// Results are recorded here only after a loss; after a win they are recorded when the
			// final trigger is reached. doneWaiting is set in both cases.
			if (weWon == false)
			{
				ScoreControl_script.RecordTimeserResults();
				TAWindowBase.RaiseResultsFrame();
			}
			doneWaiting = true;
		}
		
		
		//go to winner screen
		if (doneWaiting == true && finishedGame == false)
		{
			// Pauses updates and records results. If every timeser is complete, it shows the
			// winner frame, resumes updates and sets finishedGame so this never repeats. Otherwise
			// it raises a checkpoint with updates left paused.
			if (finalTrigger != null && finalTrigger.IsBBoxInTrigger(characterController.bounds))
			{
				GB.noUpdate = true;
				ScoreControl_script.RecordTimeserResults();
				GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
	
				if (FileIO_script.AreAllTimesersCompleted())
				{
					TAWindowBase.RaiseWinnerFrame();
					GB.noUpdate = false;
					finishedGame = true;
				}
				else
					TAWindowBase.RaiseCheckpoint();
			}
		}
		
		// Spins the portal about Y at 70 degrees per second.
		portal.transform.rotation *= Quaternion.Euler(0, -Time.deltaTime * 70, 0);
	
		// inPortal makes entry fire once. The start time and position anchor the suck-in
		// animation.
		if (portalTrigger != null && portalTrigger.IsBBoxInTrigger(characterController.bounds) && inPortal == false)
		{
			GB.ASObject1.audio.volume = 0;
			inPortal = true;
			inPortalStartTime = Time.time;
			inPortalStartPos = scratchWrapper.transform.position;
			
			AudioUtils_script.PlayDelayedAtCamera(SndD.D.portalSuck, Time.time, 1);
			
			if (finalBattleStarted == false)
			{
				rocky.SetActiveRecursively(false);
				bossLight.SetActiveRecursively(true);
			}
		}
		
		if (inPortal == true)
		{
			// The animation lasts 0.5 seconds. Horizontal travel uses t^0.5 and height uses t^1.1,
			// so at t=0.25 the character has covered half the horizontal distance but only about
			// 22% of the height.
			float t = (Time.time - inPortalStartTime) / 0.5f;
			
			Vector3 deltaVec = portal.transform.position - inPortalStartPos;
			Vector3 destVec = deltaVec;
			destVec.y = 0;
			float dist = destVec.magnitude;
			float distFunc = dist * MotionFunction_Parabolic(t, 0.5f);
			destVec.Normalize();

			float height = deltaVec.y;
			float heightFunc = height * MotionFunction_Parabolic(t, 1.1f);
			
			scratchWrapper.transform.position = inPortalStartPos + destVec * distFunc + new Vector3(0,heightFunc,0);
			
			// Shrinks the character as t rises, never below 0.1. The transport restores full
			// scale.
			float scaleNum = 1 - t;
			if (scaleNum < 0.1f)
				scaleNum = 0.1f;
			
			scratchWrapper.transform.localScale = new Vector3(scaleNum,scaleNum,scaleNum);
			
			if (t >= 1)
			{
				//do transport
				float height2 = inPortalStartPos.y - scratchLoc.transform.position.y;
				// height2 keeps the character's vertical offset from scratchLoc at entry and
				// applies it on top of the top start location.
				scratchWrapper.transform.position = scratchStartAtTopLoc.transform.position +
					new Vector3(0,height2,0);
				
				scratchWrapper.transform.rotation = scratchStartAtTopLoc.transform.rotation;
				scratchWrapper.transform.localScale = new Vector3(1,1,1);
				FollowScratch_script.followScratch_script.PositionCameraArg(false);

				inPortal = false;
				atTop = true;
				waterfallAudio.volume = 0.2f;
				baseWaterfallVolume = 0.25f;
				waterAudio.volume = 1;
					
			}
		}
		
		if (atTop == false)
		{	
			// A squared distance under 36 means within 6 units.
			float dist2 = (scratchWrapper.transform.position - scratchStartAtTopLoc.transform.position).sqrMagnitude;
			if (dist2 < 36)
				atTop = true;
		}
	}
	
	public void LateUpdate ()
	{
		// LateUpdate runs after all Update calls, so this scale overrides any set earlier in the
		// frame.
		if (scratch)
			scratch.transform.localScale = new Vector3(0.0625f,0.0625f,0.0625f);
	}

	/// <summary>
	/// Clamps x to [0,1], then raises it to powerFactor; for example (0.25, 0.5) gives 0.5.
	/// </summary>
	protected float MotionFunction_Parabolic(float x, float powerFactor)
	{
		if (x < 0)
			x = 0;
		if (x > 1)
			x = 1;
		
		return Mathf.Pow(x, powerFactor);
	}
	
	/// <summary>
	/// Each node with a MeshRenderer becomes a piece. GetCenter stores the matching reference
	/// object at rocksOfRocky[pieceNum], and the next line reads its rotation from that same slot,
	/// so the increment must come after both.
	/// </summary>
	protected void RecursivelyGenerateRocky(Transform node)
	{
		GameObject o = node.gameObject;
		
		if (o.GetComponent(typeof(MeshRenderer)) != null)
		{
			gather[pieceNum] = new RockyPiece(o, rocky.transform.position, Vector3.zero);
			gather[pieceNum].targetCenter = GetCenter(o.name);
			gather[pieceNum].targetRotation = rocksOfRocky[pieceNum].transform.rotation;
			pieceNum ++;
			
			if (o.name == "rock_Head1")
			{
				rockyHead = o;
				headCenter = rocksOfRocky[pieceNum-1].transform.position;
			}
		}

		foreach (Transform childNode in node)
		{	
			RecursivelyGenerateRocky(childNode);
		}
	}

	/// <summary>
	/// dist2 is a squared threshold and is measured from GB.scratchWrapper.
	/// </summary>
	protected bool CloseToLocation(Vector3 loc, float dist2)
	{
		if ((loc - GB.scratchWrapper.transform.position).sqrMagnitude < dist2)
			return true;

		return false;
	}
	
	/// <summary>
	/// Drops the first five characters and adds the reference prefix, so "rock_Head1" becomes
	/// "RuinsReference:Head1". Names shorter than five characters make Substring throw.
	/// </summary>
	protected Vector3 GetCenter(string obj)
	{
		string newobj = "RuinsReference:";
		newobj += obj.Substring(5);
		GameObject o = GetObject(newobj);

		if (o == null)
			Debug.Log(newobj + " is null");

		return o.renderer.bounds.center;
	}
	
	/// <summary>
	/// Restores 37 pieces, then sets rocksSet so later lookups search instead of Find. It clears
	/// all battle state so the fight can run again.
	/// </summary>
	protected void ResetRocks()
	{
		for (int i = 0 ; i < 37 ; i++)
		{
			gather[i].ResetPosition();
		}
		rocksSet = true;
		finalBattleStarted = false;
		finalBattleFinished = false;
		doneWaiting = false;
		finalBoss = null;
		s_finalBoss = null;
		pieceNum = 0;
	}

	protected GameObject GetObject(string obj)
	{
		if ( rocksSet == false )
		{
			rocksOfRocky[pieceNum] = GameObject.Find(obj);
			return rocksOfRocky[pieceNum];
		}

		// Search mode: returns the first of the 37 stored objects whose name matches, or logs and
		// returns null.
		for (int i = 0 ; i < 37 ; i++)
		{
			if ( obj == rocksOfRocky[i].name )
			{
				return rocksOfRocky[i];
			}
		}
		Debug.Log("Did Not Find Rocky Rock");
		return null;
	}

	/// <summary>
	/// Unions the bounds of every renderer under area, then grows the size by 2, which is 1 unit
	/// per side. The area must contain at least one renderer.
	/// </summary>
	protected void CreateBoundingBoxesForAreas(GameObject area, out Bounds bounds)
	{
		Component[] components = area.GetComponentsInChildren(typeof(Renderer));
		bounds = ((Renderer)components[0]).bounds;
		
		for (int i = 1; i < components.Length; i++)
		{
			bounds.Encapsulate(((Renderer)components[i]).bounds);
		}
		
		bounds.Expand(2.0f);
	}

	/// <summary>
	/// Adds a MeshCollider to nodes whose name contains "_c_" or "_rc_". Nodes named with a
	/// "barrier" prefix go to layer 11, which the tint raycasts skip. The loop limits keep each
	/// Substring within the name.
	/// </summary>
	protected void RecursivelyAddColliders(Transform node)
	{	
		GameObject o = node.gameObject;
		
		bool bHasC = false;
		string name = o.name;

		for (int i = 0 ; i < name.Length - 2 ; i++)
		{
			if (name.Substring(i,3).Equals("_c_"))
				bHasC = true;
		}
		
		for (int i = 0 ; i < name.Length - 3 ; i++)
		{
			if (name.Substring(i,4).Equals("_rc_"))
				bHasC = true;
		}				
		
		if (bHasC == true)
		{
			if (o.GetComponent(typeof(MeshCollider)) == null)
			{
				o.AddComponent(typeof(MeshCollider));				
			}
		}
		
		if (name.Length >= 7 && name.Substring(0, 7).Equals("barrier"))
		{
			o.layer = 11;
		}
		
		foreach (Transform childNode in node)
		{	
			RecursivelyAddColliders(childNode);
		}
	}
	
	/// <summary>
	/// Takes the largest sampled alpha, floored at 0.333, and passes it through SmoothShadows. With
	/// no samples it returns the previous tint unsmoothed.
	/// </summary>
	protected float MedianFilter()
	{
		
		GenerateTintList();
		
		if (tints.Count == 0)
			return scratchTint;
		
		float outNum = 0.333f;
		for (int i = 0; i < tints.Count; i++)
		{
			if (outNum < (float)tints[i])
				outNum = (float)tints[i];
		}
		
		return SmoothShadows(outNum);
	}
	
	/// <summary>
	/// Builds 13 points around the character: center, ±0.6 sideways, ±0.6 forward, four corners,
	/// and four half-length diagonals. Only the first tintCount points are cast.
	/// </summary>
	protected void GenerateTintList()
	{

		tints.Clear();
		
		int max = 0;
		
		Vector3 dir = GB.scratchWrapper.transform.TransformDirection(Vector3.forward);
		Vector3 cross = Vector3.Cross(dir, Vector3.up);
		dir *= 0.6f;
		cross *= 0.6f;
		Vector3 frontRight = dir + cross;
		Vector3 frontLeft = dir - cross;
		frontRight /= 2;
		frontLeft /= 2;

		Vector3[] rays = new Vector3[13];
		rays[0] = GB.scratchWrapper.transform.position;
		rays[1] = rays[0] - cross;
		rays[2] = rays[0] + cross;
		rays[3] = rays[0] + dir;
		rays[4] = rays[0] - dir;
		rays[5] = rays[3] - cross;
		rays[6] = rays[3] + cross;
		rays[7] = rays[4] - cross;
		rays[8] = rays[4] + cross;
		rays[9] = rays[0] + frontLeft;
		rays[10] = rays[0] + frontRight;
		rays[11] = rays[0] - frontLeft;
		rays[12] = rays[0] - frontRight;
		
		for (int i = 0 ; i < 13 ; i++)
			Debug.DrawRay(rays[i], Vector3.down, Color.blue);
		
		for (int t = 0 ; t < tintCount ; t++)
		{
		
			RaycastHit hit;
			// Layer 2 is Unity's Ignore Raycast layer, and layer 11 is the barrier layer.
			int layerMask = (1 << 2) | (1 << 11);
			layerMask = ~layerMask;

			// Casts from 1 unit above each point straight down for up to 100 units.
			if (Physics.Raycast(rays[t] + Vector3.up, -Vector3.up, out hit, 100, layerMask))
			{

				Renderer rend = hit.collider.renderer;
				
				if (rend != null && rend.material != null)
				{

					if (rend.material.HasProperty("_LightMap"))
					{
						Texture2D tex = (Texture2D)rend.material.GetTexture("_LightMap");
						Vector2 pixelUV = hit.textureCoord2;
						// Converts the hit's second UV set to pixel indices; u=0.5 on a 256-wide
						// map gives column 128.
						int xPos = (int)(pixelUV.x * tex.width);
						int yPos = (int)(pixelUV.y * tex.height);
						Color pointColor = tex.GetPixel(xPos,yPos);
						tints.Add((float)pointColor.a);
						max ++;
					}
					else if (rend.material.HasProperty("_LightMapA"))
					{
						Texture2D tex = (Texture2D)rend.material.GetTexture("_LightMapA");
						Vector2 pixelUV = hit.textureCoord2;
						
						int xPos = (int)(pixelUV.x * tex.width);
						int yPos = (int)(pixelUV.y * tex.height);
						
						Color pointColor = tex.GetPixel(xPos,yPos);
						tints.Add((float)pointColor.a);
						
						max ++;
					}
				}
			}
		}
	}

	protected float[] smoothList;
	protected int smoothIndex;
	protected float currentSmoothAvg;
	protected CharacterTopShadow_script topShadow;

	/// <summary>
	/// A running mean of the last 10 values: multiplying by 10 recovers the sum, the oldest slot is
	/// swapped for num, and the result is divided by 10. For example, ten values of 0.5 plus a new
	/// 0.8 give 0.53. smoothList must hold at least 10 entries.
	/// </summary>
	protected float SmoothShadows(float num)
	{
		currentSmoothAvg *= 10.0f;
		currentSmoothAvg -= smoothList[smoothIndex];
		smoothList[smoothIndex] = num;
		currentSmoothAvg += num;
		currentSmoothAvg *= 0.1f;
		
		smoothIndex++;
		if (smoothIndex >= 10)
			smoothIndex = 0;
		
		return currentSmoothAvg;
	}

	protected bool playedWaaah = false;
	
	protected Cloud clouds;
	
	/// <summary>
	/// How many of the 13 sample points are used; more than 13 would index past the array.
	/// </summary>
	protected int tintCount;
	protected System.Collections.ArrayList tints;

	protected GameObject ambientWaterfall;
	protected GameObject waterfall;
	protected AudioSource waterAudio;
	protected AudioSource waterfallAudio;
	protected bool firstDoorOpen;
	protected float goalVolume;
	protected float goalRolloff;

	/// <summary>
	/// Eases volume and rolloff toward their goals at 0.5 per second, capped at 0.01 per frame, and
	/// snaps once within 0.01. At 60 fps each step is about 0.0083.
	/// </summary>
	protected void UpdateWaterfallVolume()
	{
		CheckWaterfallTriggers();

		if (waterAudio.volume != goalVolume)
		{
			float delta = Mathf.Abs(goalVolume - waterAudio.volume);
			if (delta < 0.01f)
				waterAudio.volume = goalVolume;
			else
			{
				if (goalVolume < waterAudio.volume)
				{
					float change = 0.5f * Time.deltaTime; // 2 would be normal speed
					if (change > 0.01f)
						change = 0.01f;
					waterAudio.volume -= change;
				}
				else
				{
					float change = 0.5f * Time.deltaTime; // 2 would be normal speed
					if (change > 0.01f)
						change = 0.01f;
					waterAudio.volume += change;
				}
			}
		}
		
		if (waterAudio.rolloffFactor != goalRolloff)
		{
			float delta = Mathf.Abs(goalRolloff - waterAudio.rolloffFactor);
			if (delta < 0.01f)
				waterAudio.rolloffFactor = goalRolloff;
			else
			{
				if (goalRolloff < waterAudio.rolloffFactor)
				{
					float change = 0.5f * Time.deltaTime; // 2 would be normal speed
					if (change > 0.01f)
						change = 0.01f;
					waterAudio.rolloffFactor -= change;
				}
				else
				{
					float change = 0.5f * Time.deltaTime; // 2 would be normal speed
					if (change > 0.01f)
						change = 0.01f;
					waterAudio.rolloffFactor += change;
				}
			}
		}
	}
	
	protected float baseWaterfallVolume;
	protected float baseWaterfallRolloff;
	
	protected bool finishedGame = false;
	
	public static bool canTriggerCheckpoint = false;
	protected float timeOfTextCheckpointReached;

	
	/// <summary>
	/// The first of five triggers holding the character wins. Trigger index 2 with a base of 0.25
	/// gives a goal of 0.70 and a waterfall volume of 0.16. If no trigger holds the character, the
	/// goals stay as they were.
	/// </summary>
	protected void CheckWaterfallTriggers()
	{
		for (int t = 0 ; t < 5 ; t++)
		{
			if (waterTriggers[t].IsBBoxInTrigger(characterController.bounds))
			{
				goalVolume = baseWaterfallVolume + (t + 1) * 0.15f;
				waterfallAudio.volume = 0.1f + (t + 1) * 0.02f;
				return;
			}
			
		}
	}
}
