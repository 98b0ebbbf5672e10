/*
 * Runs the mini-boss encounters of one basket level, plus helpers that share its scene.
 * MiniBossController clones a template boss three times at a hover point and polls each MiniBossRT
 * every frame. When no battle is running and scratchWrapper's position touches an unfinished boss,
 * it starts that boss's battle. Each MiniBossRT goes from idle through a ComprehensionRT phase to
 * a MiniBossBattle phase, then increments the shared numFinished counter, which picks the next
 * multiplicand. RockTowerPostRender_script forwards camera post-render calls; BallControl_script
 * draws and flags a hit flash, RockMover tweens rocks, and TreesRockTower_script hides trees by
 * basket.
 */
using System;
using UnityEngine;

public class MiniBossController
{
	/// <summary>
	/// Shared by all MiniBossRT instances. It starts at repeatNum, goes up as each battle ends, and
	/// is passed to GetTimesee and battleIdx, so each later battle uses the next index.
	/// </summary>
	public static int numFinished;

	protected Texture2D answerGreen;
	protected Texture2D answerBlue;
	protected Texture2D answerRed;
	protected Texture2D[] cardTextures;

	protected GameObject bossTemplate;
	protected MiniBossRT[] bosses;
	protected Transform location;

	/// <summary>
	/// Index of the boss whose battle is running, or -1 when none is; new collisions are tested
	/// only at -1.
	/// </summary>
	protected int currBoss;
	/// <summary>
	/// Per-boss flags; a boss marked finished is never started again.
	/// </summary>
	protected bool[] finished;

	protected GameObject flashCard;

	protected GameObject sphereOrig;

	protected GameObject horizontalBattleCardRoot;
	protected GameObject cardGameObject;
	protected GameObject numberBillboard;

	protected Material[] materials;

	public MiniBossController( Texture2D green, Texture2D blue, Texture2D red, Texture2D[] cardTex, Material[] _materials ) : base()
	{
		NewMiniBossController( green, blue, red, cardTex, 0, _materials );
	}

	public MiniBossController( Texture2D green, Texture2D blue, Texture2D red, Texture2D[] cardTex, int repeatNum, Material[] _materials ) : base()
	{
		NewMiniBossController( green, blue, red, cardTex, repeatNum, _materials );
	}

	/// <summary>
	/// Shared body of both constructors. It needs the named scene objects and
	/// LevelControl_script.currentBasket between 1 and 4. The basket picks the hover point,
	/// collectable sphere and material slot; for example, basket 1 uses Hover1, collect0 and
	/// materials[0].
	/// </summary>
	public void NewMiniBossController( Texture2D green, Texture2D blue, Texture2D red, Texture2D[] cardTex, int repeatNum, Material[] _materials )
	{
		answerGreen = green;
		answerBlue = blue;
		answerRed = red;
		cardTextures = cardTex;
		numFinished = repeatNum;

		bossTemplate = GameObject.Find( "MetalEye" );
		
		//change template emissive materials
		materials = _materials;

		if( LevelControl_script.currentBasket == 1 )
		{
			location = GameObject.Find( "Hover1" ).transform;
			sphereOrig = GameObject.Find( "collect0" );
			SetEyeMaterials( bossTemplate.transform, 0 );
		}
		if( LevelControl_script.currentBasket == 2 )
		{
			location = GameObject.Find( "Hover2" ).transform;
			sphereOrig = GameObject.Find( "collect1" );
			SetEyeMaterials( bossTemplate.transform, 1 );
		}
		if( LevelControl_script.currentBasket == 3 )
		{
			location = GameObject.Find( "Hover3" ).transform;
			sphereOrig = GameObject.Find( "collect2" );
			SetEyeMaterials( bossTemplate.transform, 2 );
		}
		if( LevelControl_script.currentBasket == 4 )
		{
			location = GameObject.Find( "Hover4" ).transform;
			sphereOrig = GameObject.Find( "collect3" );
			SetEyeMaterials( bossTemplate.transform, 3 );
		}

		// Materials and rotation are set on the template before cloning, so every clone inherits
		// them.
		bossTemplate.transform.rotation = location.rotation;

		bosses = new MiniBossRT[3];
		finished = new bool[3];

		flashCard = GameObject.Find( "FlashCard" );

		sphereOrig.active = false;

		GameObject basket = GameObject.Find( "Collectables" );
		basket.SetActiveRecursively( false );
		horizontalBattleCardRoot = GameObject.Find( "HorizontalBattleCardRoot" );
		horizontalBattleCardRoot.SetActiveRecursively( false );
		cardGameObject = GameObject.Find( "Card" );
		cardGameObject.SetActiveRecursively( false );
		numberBillboard = GameObject.Find( "NumberBillboard" );
		numberBillboard.SetActiveRecursively( false );

		//instantiate minibosses
		for( int i = 0; i < bosses.Length; i++ )
		{
			// Example: repeatNum 2 marks bosses 0 and 1 finished, so only boss 2 can start a
			// battle.
			bool repeat = ( i < repeatNum ) ? true : false;
			bosses[i] = new MiniBossRT( (GameObject)UnityEngine.Object.Instantiate( bossTemplate, location.position, location.rotation ), i, repeat );

			bosses[i].flashCard = flashCard;
			bosses[i].sphereOrig = sphereOrig;
			bosses[i].answerGreen = answerGreen;
			bosses[i].answerBlue = answerBlue;
			bosses[i].answerRed = answerRed;
			bosses[i].cardTextures = cardTextures;
			bosses[i].battleCardRoot = horizontalBattleCardRoot;
			bosses[i].cardGameObject = cardGameObject;
			bosses[i].numberBillboard = numberBillboard;

			finished[i] = repeat;
		}

		bossTemplate.SetActiveRecursively( false );
		currBoss = -1;
	}

	/// <summary>
	/// Returns true only when every boss's Update reports done. A boss that reports done while it
	/// is current clears currBoss and is marked finished.
	/// </summary>
	public bool Update()
	{
		bool done = true;
		for( int i = 0; i < bosses.Length; i++ )
		{
			if( !bosses[i].Update() )
			{
				done = false;
			}
			else
			{
				if( currBoss == i )
				{
					currBoss = -1;
					finished[i] = true;
				}
			}
		}

		if( currBoss == -1 )
		{ // if no multiple-choice battle currently in progress, check for scratch gem ball collision
			// Bosses are tested in index order, and the first unfinished one that touches starts
			// its battle. The early return skips testing the rest this frame.
			for( int i = 0; i < bosses.Length; i++ )
			{
				if( !finished[i] && bosses[i].CheckForMiniBossScratchCollision() )
				{ // if boss[i] not yet completed and scratch gem ball has collided with boss[i], start battle
					currBoss = i;
					StartBattle( i );
					return done;
				}
			}
		}

		return done;
	}

	public void StartBattle( int index )
	{
		bosses[index].StartBattle();
	}

	/// <summary>
	/// Looks up childName under obj. If either is missing, it logs the path with the current basket
	/// and calls Application.Quit.
	/// </summary>
	protected GameObject FindChild( GameObject obj, string childName )
	{
		string name = "obj(null)";
		if( obj )
		{
			name = obj.name;
		}

		Transform trans = null;
		if( obj )
		{
			trans = obj.transform.FindChild( childName );
		}
		if( !obj || !trans )
		{
			Debug.Log( name + "/" + childName + " is null in RockTower" + LevelControl_script.currentBasket );
			Application.Quit();
		}
		return trans.gameObject;
	}

	/// <summary>
	/// Walks the hierarchy depth-first and gives every renderer except the one named object the
	/// material at idx.
	/// </summary>
	protected void SetEyeMaterials( Transform trans, int idx )
	{
		if ( trans.gameObject.renderer!=null && trans.gameObject.name!="MetalEye_RefMaker_3:bubble") {
			trans.gameObject.renderer.material = materials[idx];
		}
		foreach( Transform child in trans )
		{
			SetEyeMaterials( child, idx );
		}
	}
	
	/// <summary>
	/// The literal 3 matches the size of bosses set in the constructor.
	/// </summary>
	public void DoPostRenderFrame()
	{
		for( int i = 0; i < 3; i++ )
		{
			bosses[i].DoPostRenderFrame();
		}
	}
}

public partial class MiniBossRT
{
	//set by rock tower script
	public GameObject obj;
	public GameObject flashCard;
	public GameObject sphereOrig;
	public Texture2D answerGreen;
	public Texture2D answerBlue;
	public Texture2D answerRed;
	public Texture2D[] cardTextures;
	public GameObject battleCardRoot;
	public GameObject cardGameObject;
	public GameObject numberBillboard;
	
	protected float height;
	/// <summary>
	/// 0 idle, 1 comprehension phase, 2 battle phase; only StartBattle moves it out of 0.
	/// </summary>
	protected int state;
	/// <summary>
	/// Once true, Update returns true at once and no phase runs again.
	/// </summary>
	protected bool done;
	protected float startTime;
	protected int idNum;
	protected ComprehensionRT comp;
	protected MiniBossBattle mini;
	protected bool compInitialized;
	protected bool miniInitialized;

	protected Vector3 rotationVector;
	protected Quaternion originalRotation;
	
	/// <summary>
	/// Runs one step of the current phase per call and returns done. Each phase object is built on
	/// its phase's first frame, so GetTimesee reads numFinished at that moment. A phase moves on
	/// when its DoFrame returns 1.
	/// </summary>
	public bool Update()
	{
		if( done )
		{
			return true;
		}

		if( state == 0 )
		{
		}
		else if( state == 1 )
		{
			if( !compInitialized )
			{
				comp = new ComprehensionRT();
				comp.timeser = LevelControl_script.GetTimeser();
				comp.timesee = LevelControl_script.GetTimesee(MiniBossController.numFinished);
				comp.cardLocator = flashCard;
				comp.cardGameObject = cardGameObject;
				comp.battleCardRoot = battleCardRoot;
				comp.answerGreen = answerGreen;
				comp.answerBlue = answerBlue;
				comp.answerRed = answerRed;
				comp.cardTextures = cardTextures;
				comp.sphereOriginal = sphereOrig;
				comp.parent = obj.transform;
				comp.numberBillboard = numberBillboard;
				
				compInitialized = true;
			}

			int ret = comp.DoFrame();
			
			if( ret == 1 )
			{
				//move to next state - show battle
				state = 2;
				// Clearing comp also stops DoPostRenderFrame from forwarding to it.
				comp = null;
			}
		}
		else if( state == 2 )
		{
			if( !miniInitialized )
			{
				mini = new MiniBossBattle();
				mini.timeser = LevelControl_script.GetTimeser();
				mini.timesee = LevelControl_script.GetTimesee(MiniBossController.numFinished);
				mini.answerGreen = answerGreen;
				mini.answerBlue = answerBlue;
				mini.answerRed = answerRed;
				mini.battleIdx = MiniBossController.numFinished;
				mini.horizontalBattleCardRoot = battleCardRoot;
				mini.boss = obj;

				miniInitialized = true;
			}

			int ret = mini.DoFrame();
			
			if( ret == 1 )
			{
				done = true;
				mini = null;
				// done is set first, so the controller marks this boss finished on this same call,
				// and the next battle reads the new count.
				MiniBossController.numFinished++;
			}
		}

		return done;
	}
	
	public void StartBattle()
	{
		// The guard stops later calls from restarting a running or finished battle.
		if( state == 0 )
		{
			state = 1;
			startTime = Time.time;
		}
	}
	
	/// <summary>
	/// Tests the boss sphere (radius 2) against a capsule-like shape above scratchWrapper. A
	/// cylinder centred 1.5 up with height 1.4 spans 0.8 to 2.2, and spheres of radius 0.8 at 0.8
	/// and 2.2 round off its ends; any overlap counts.
	/// </summary>
	public bool CheckForMiniBossScratchCollision()
	{
		Vector3 bossPos = obj.transform.position;
		Vector3 scratchPos = GB.scratchWrapper.transform.position + Vector3.up * 2.2f;
		Vector3 scratchUpper = GB.scratchWrapper.transform.position + Vector3.up * 0.8f;
		Vector3 scratchLower = GB.scratchWrapper.transform.position + Vector3.up * 1.5f;

		float scratchRadius = 0.8f;
		float bossRadius = 2.0f;

		//check collisions for scratch gem position

		if( SphereCylinderCollision( bossPos, bossRadius, scratchLower, 1.4f, scratchRadius ) )
		{
			return true;
		}

		if( SphereSphereCollision( bossPos, bossRadius, scratchUpper, scratchRadius ) )
		{
			return true;
		}
		if( SphereSphereCollision( bossPos, bossRadius, scratchPos, scratchRadius ) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Touching counts: centres 2.8 apart with radii 2.0 and 0.8 collide.
	/// </summary>
	protected bool SphereSphereCollision( Vector3 s1, float r1, Vector3 s2, float r2 )
	{
		float dist = ( s1 - s2 ).magnitude;

		if( dist <= r1 + r2 )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rejects on height first, then compares horizontal distance only. Example: a sphere at y 5
	/// with radius 2 has its bottom at 3. A cylinder centred at 1.5 with height 1.4 has its top at
	/// 2.2, so the pair is rejected.
	/// </summary>
	protected bool SphereCylinderCollision( Vector3 s1, float r1, Vector3 cyl, float cylHgt, float cylRad )
	{
		//first check for height collision

		if( s1.y - r1 > cyl.y + cylHgt / 2.0f )
		{ //sphere bottom is above cylinder top
			return false;
		}
		if( s1.y + r1 < cyl.y - cylHgt / 2.0f )
		{ //sphere top is below cylinder bottom
			return false;
		}

		//if we've made it here, sphere and cylinder are vertically overlapping
		//check if sphere is within cylinder radius + sphere radius
		//don't worry about y, since its already been checked
		Vector3 diff = s1 - cyl;
		diff.y = 0.0f;

		if( diff.magnitude <= r1 + cylRad )
		{ //collision!
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only the comprehension phase receives post-render calls.
	/// </summary>
	public void DoPostRenderFrame()
	{
		if( comp != null )
		{
			comp.DoPostRenderFrame();
		}
	}
}

public class MiniBossMono_script : MonoBehaviour
{
	protected float hitTime;
	
	void Start(){
	}

	void Update(){
	}
}


public class RockMover_script
{
}

/// <summary>
/// Tweens over a fixed 3 seconds. Type 0 moves top and bottom between their start and end
/// positions; type 1 rotates top between two rotations. Nothing moves until Start is called.
/// </summary>
public class RockMover
{
	protected GameObject top;
	protected GameObject bottom;
	protected float duration;
	
	protected Vector3 topStart;
	protected Vector3 bottomStart;
	protected Vector3 topEnd;
	protected Vector3 bottomEnd;
	
	protected Quaternion startRot;
	protected Quaternion endRot;

	protected float startTime;
	protected int mode;//0 off 1 on

	protected int type;//0 translate 1 rotate

	public RockMover( GameObject _top, GameObject _bottom, Vector3 _topStart, Vector3 _topEnd, Vector3 _bottomStart, Vector3 _bottomEnd )
	{
		top = _top;
		bottom = _bottom;
		topStart = _topStart;
		bottomStart = _bottomStart;
		topEnd = _topEnd;
		bottomEnd = _bottomEnd;

		duration = 3f;
		mode = 0;
		type = 0;
	}

	public RockMover( GameObject _top, Quaternion _startRot, Quaternion _endRot )
	{
		top = _top;
		startRot = _startRot;
		endRot = _endRot;

		duration = 3f;
		mode = 0;
		type = 1;
	}

	//returns 0 for not done, 1 for done
	public int Update()
	{
		if( mode == 0 )
		{
			return 0;
		}

		// Fraction of the 3-second run, clamped to 0..1; 1.5 seconds after Start gives 0.5,
		// halfway. Once it reaches 1, the end pose is set exactly and 1 is returned on every later
		// call until Reset.
		float change = ( Time.time - startTime ) / duration;
		if( change < 0.0f )
		{
			change = 0.0f;
		}
		if( change > 1.0f )
		{
			change = 1.0f;
		}

		if( change == 1.0f )
		{
			if( type == 0 )
			{
				top.transform.position = topEnd;
				bottom.transform.position = bottomEnd;
			}
			else if( type == 1 )
			{
				top.transform.rotation = endRot;
			}
			return 1;
		}

		if( type == 0 )
		{
			top.transform.position = Vector3.Lerp( topStart, topEnd, change );
			bottom.transform.position = Vector3.Lerp( bottomStart, bottomEnd, change );
		}
		else if( type == 1 )
		{
			top.transform.rotation = Quaternion.Slerp( startRot, endRot, change );
		}

		return 0;
	}

	public void Start()
	{
		startTime = Time.time;
		mode = 1;
	}

	/// <summary>
	/// Snaps back to the start pose and stops; Start must be called again to replay.
	/// </summary>
	public void Reset()
	{
		if( type == 0 )
		{
			top.transform.position = topStart;
			bottom.transform.position = bottomStart;
		}
		else if( type == 1 )
		{
			top.transform.rotation = startRot;
		}
		mode = 0;
	}
}

/// <summary>
/// Unity calls OnPostRender on scripts on a camera after that camera renders, so the forwarded
/// drawing lands on top of the scene.
/// </summary>
public class RockTowerPostRender_script : MonoBehaviour
{
	protected bool firstFrame = true;

	/// <summary>
	/// Clears the static basket boss when this object wakes, so nothing is forwarded to it until it
	/// is assigned again; s_miniBoss is not cleared here.
	/// </summary>
	void Awake()
	{
		GB_RockTower_script.s_basketBoss = null;
	}

	public void OnPostRender()
	{
		if( GB_RockTower_script.s_basketBoss != null )
		{
			GB_RockTower_script.s_basketBoss.DoPostRenderFrame();

		}
		if( GB_RockTower_script.s_miniBoss != null )
		{
			GB_RockTower_script.s_miniBoss.DoPostRenderFrame();
		}
	}
}

/// <summary>
/// Once, it picks the palm trees for the current basket and hides the rest, then stops updating.
/// </summary>
public class TreesRockTower_script : MonoBehaviour
{
	protected GameObject[] trees;
	protected GameObject[] allTrees;
	protected bool noUpdate;
	protected bool firstFrame;

	void Awake()
	{
		// Expects objects named Palm_Tree0 to Palm_Tree4 in the scene.
		allTrees = new GameObject[5];
		for( int i = 0; i < 5; i++ )
		{
			string treeName = "Palm_Tree" + i;
			allTrees[i] = GameObject.Find( treeName );
		}
		noUpdate = false;
		firstFrame = true;
	}

	void Update()
	{
		if( noUpdate )
		{
			return;
		}
		if( firstFrame )
		{ // can't call GetVisibleTrees() on first frame
			firstFrame = false;
			return;
		}

		GetVisibleTrees();
		// Set after the single pass, so later frames return at once.
		noUpdate = true;
	}

	/// <summary>
	/// Keeps a basket-dependent subset in trees and deactivates the others. For example, basket 2
	/// keeps 0, 1, 3 and 4 and hides 2, and basket 5 hides all five. Other basket values change
	/// nothing.
	/// </summary>
	protected void GetVisibleTrees()
	{
		if( LevelControl_script.currentBasket == 1 )
		{
			trees = new GameObject[1];
			trees[0] = allTrees[0];
			// hide trees that aren't on this level
			allTrees[1].SetActiveRecursively( false );
			allTrees[2].SetActiveRecursively( false );
			allTrees[3].SetActiveRecursively( false );
			allTrees[4].SetActiveRecursively( false );
		}
		else if( LevelControl_script.currentBasket == 2 )
		{
			trees = new GameObject[4];
			trees[0] = allTrees[0];
			trees[1] = allTrees[1];
			trees[2] = allTrees[3];
			trees[3] = allTrees[4];

			allTrees[2].SetActiveRecursively( false );
		}
		else if( LevelControl_script.currentBasket == 3 )
		{
			trees = new GameObject[4];
			trees[0] = allTrees[1];
			trees[1] = allTrees[2];
			trees[2] = allTrees[3];
			trees[3] = allTrees[4];

			allTrees[0].SetActiveRecursively( false );
		}
		else if( LevelControl_script.currentBasket == 4 )
		{
			trees = new GameObject[2];
			trees[0] = allTrees[2];
			trees[1] = allTrees[3];

			allTrees[0].SetActiveRecursively( false );
			allTrees[1].SetActiveRecursively( false );
			allTrees[4].SetActiveRecursively( false );
		}
		else if( LevelControl_script.currentBasket == 5 )
		{
			noUpdate = true;
			allTrees[0].SetActiveRecursively( false );
			allTrees[1].SetActiveRecursively( false );
			allTrees[2].SetActiveRecursively( false );
			allTrees[3].SetActiveRecursively( false );
			allTrees[4].SetActiveRecursively( false );
		}
	}
}



/// <summary>
/// Flags when the ball strikes a rock monster and draws a short flash over the hit point during the
/// camera's post-render. BasketBossAnswer reads hit and lastFrame and waits for hit to be true with
/// lastFrame cleared, which happens after the final flash frame.
/// </summary>
public class BallControl_script : MonoBehaviour
{
	public bool hit;
	public bool lastFrame;
	public Texture2D flash;

	protected int width;
	protected int height;
	protected float startTime;
	protected float baseScale;
	/// <summary>
	/// Built from an inline ShaderLab pass with alpha blending, no depth write, an always-passing
	/// depth test and no culling, so the flash draws over the scene. Its texture comes from the
	/// global _FlashMaterial.
	/// </summary>
	protected Material FlashMaterial = new Material(
	"Shader \"Hidden/FlashMaterial\" {" +
	"SubShader {" +
	"    Pass {" +
	"\t\t Blend SrcAlpha OneMinusSrcAlpha" +
	"        ZWrite Off" +
	"        ZTest Always" +
	"\t\t Cull Off" +
	"\t\t Lighting Off" +
	"        SetTexture [_FlashMaterial] { combine texture }" +
	"    }" +
	"}" +
	"}");

	void Start()
	{
		hit = false;
		width = 9;
		height = 9;
		baseScale = 0.5f;
		// Starts true, but hit is false, so no flash is drawn until a trigger hit sets both.
		lastFrame = true;
	}

	void Update(){
	}

	void OnTriggerEnter( Collider other )
	{
		// Matches one exact object name or any name containing MetalJaw; other triggers are
		// ignored.
		if( other.gameObject.name == "RockMonsterFinal_BakedNEW" || other.gameObject.name.Contains( "MetalJaw" ) )
		{
			transform.gameObject.SetActiveRecursively( false );

			if( audio != null )
			{
				audio.Stop();
			}

			hit = true;

			//start shrink/quad effect
			startTime = Time.time;

			lastFrame = true;
		}
	}

	/// <summary>
	/// For the first 0.1 s after a hit it draws a growing, turning quad. On the next call after
	/// that, it draws one final frame at a fixed size and clears lastFrame.
	/// </summary>
	public void DoPostRenderFrame()
	{
		//use flash material to put shrinking/flashing quad on correct side of rock over where it hit
		if( hit && Time.time - startTime < 0.1f )
		{
			Shader.SetGlobalTexture( "_FlashMaterial", flash );

			Vector3 camPos = Camera.main.transform.position;
			// Horizontal direction to the camera; the quad lies in the vertical plane across it,
			// so it faces the camera's side of the rock.
			Vector3 dir = camPos - transform.position;
			dir.y = 0.0f;
			dir.Normalize();

			float change = Time.time - startTime;
			// Grows from 0.5: at 0.05 s the scale is 0.75, so the 9 by 9 quad is 6.75 units
			// across.
			float scale = baseScale + change * 5.0f;
			Vector3 up = Vector3.up;
			Vector3 right = Vector3.Cross( up, dir );
			right = right.normalized;

			Vector3 ul = transform.position + right * (float)width / 2.0f * scale + ( -up ) * (float)height / 2.0f * scale;
			Vector3 ur = ul + up * (float)height * scale;
			Vector3 ll = ur + ( -right ) * (float)width * scale;
			Vector3 lr = ll + ( -up ) * (float)height * scale;

			Vector3 nl = Vector3.zero;
			Vector3 nr = Vector3.zero;
			Vector3 nll = Vector3.zero;
			Vector3 nlr = Vector3.zero;
			// Rotates the corners about the ball by slerping each one toward the next by change
			// times 4. That factor is below 0.4 in this branch, which gives the quad its turn.
			if( change > 0.0f )
			{
				ul -= transform.position;
				ur -= transform.position;
				ll -= transform.position;
				lr -= transform.position;
				nl = Vector3.Slerp( ul, ur, change * 4.0f );
				nr = Vector3.Slerp( ur, ll, change * 4.0f );
				nll = Vector3.Slerp( ll, lr, change * 4.0f );
				nlr = Vector3.Slerp( lr, ul, change * 4.0f );
				nl += transform.position;
				nr += transform.position;
				nll += transform.position;
				nlr += transform.position;
			}

			//draw the flash
			if( FlashMaterial.SetPass( 0 ) )
			{
				GL.PushMatrix();
				GL.Begin( GL.TRIANGLE_STRIP );
				GL.TexCoord2( 0, 1 );
				GL.Vertex( nl );
				GL.TexCoord2( 1, 1 );
				GL.Vertex( nr );
				GL.TexCoord2( 0, 0 );
				GL.Vertex( nlr );
				GL.TexCoord2( 1, 0 );
				GL.Vertex( nll );
				GL.End();
				GL.PopMatrix();
			}
		}
		else if( hit && lastFrame )
		{
			// Fixed values freeze the end look: a slerp factor of 0.4 and scale 1, so the quad is
			// 9 units across.
			float change = 0.1f;
			float baseScale = 1.0f;
			Shader.SetGlobalTexture( "_FlashMaterial", flash );

			Vector3 camPos = Camera.main.transform.position;
			Vector3 dir = camPos - transform.position;
			dir.y = 0.0f;
			dir.Normalize();

			Vector3 up = Vector3.up;
			Vector3 right = Vector3.Cross( up, dir );
			right = right.normalized;

			Vector3 ul = transform.position + right * (float)width / 2.0f * baseScale + ( -up ) * (float)height / 2.0f * baseScale;
			Vector3 ur = ul + up * (float)height * baseScale;
			Vector3 ll = ur + ( -right ) * (float)width * baseScale;
			Vector3 lr = ll + ( -up ) * (float)height * baseScale;

			Vector3 nl = Vector3.zero;
			Vector3 nr = Vector3.zero;
			Vector3 nll = Vector3.zero;
			Vector3 nlr = Vector3.zero;
			if( change > 0.0f )
			{
				ul -= transform.position;
				ur -= transform.position;
				ll -= transform.position;
				lr -= transform.position;
				nl = Vector3.Slerp( ul, ur, change * 4.0f );
				nr = Vector3.Slerp( ur, ll, change * 4.0f );
				nll = Vector3.Slerp( ll, lr, change * 4.0f );
				nlr = Vector3.Slerp( lr, ul, change * 4.0f );
				nl += transform.position;
				nr += transform.position;
				nll += transform.position;
				nlr += transform.position;
			}

			//draw the flash
			if( FlashMaterial.SetPass( 0 ) )
			{
				GL.PushMatrix();
				GL.Begin( GL.TRIANGLE_STRIP );
				GL.TexCoord2( 0, 1 );
				GL.Vertex( nl );
				GL.TexCoord2( 1, 1 );
				GL.Vertex( nr );
				GL.TexCoord2( 0, 0 );
				GL.Vertex( nlr );
				GL.TexCoord2( 1, 0 );
				GL.Vertex( nll );
				GL.End();
				GL.PopMatrix();
			}

			// Cleared after the one final draw, so this branch runs once per hit.
			lastFrame = false;
		}
	}
}
