/*
 * Runs a scene each frame. Input and error handling tick first. The first Update adds colliders,
 * attaches grass billboard components, and builds the camera and player. Every frame then steps
 * the player, hands its result to the camera, and adds frame-rate figures to GB's counters.
 */
using UnityEngine;

public class TATime
{
	public float time;
	public TATime()
	{}
}

public class GB_Explore_script : MonoBehaviour
{
	public static Scratch		player;
	public static TACamera		cam;
	public GameObject			sceneRoot;
	public GameObject			scratchStartLocation;
	protected bool firstFrame;
	float minfps = 1000.0f;

	// Awake()
	public void Awake()
	{
		firstFrame = true;

	}

	// Update()
	public void Update()
	{
		TAInput.DoFrame();
		LM_ErrorManager.DoFrame();
		// Setup runs once, so player and cam are still null for anything that reads them before
		// the first Update.
		if(firstFrame){
			LU_GeneralUtils.AddColliders(sceneRoot.transform);
			DoGrass();
			
			Exc_Ctl_CameraControl cc = (Exc_Ctl_CameraControl)GetComponent(typeof(Exc_Ctl_CameraControl));
			cam = new TACamera(cc);

			player = new Scratch();
			player.Enable();
			player.SetPosition(scratchStartLocation.transform.position);
			player.SetRotation(scratchStartLocation.transform.rotation);

			// Hide ball
			Component[] mf = player.GetWrapper().GetComponentsInChildren(typeof(MeshFilter), true);
			foreach(Component c in mf){
				if(c.gameObject.name == "ball"){
					c.gameObject.active = false;
					break;
				}
			}
			firstFrame = false;
		}

		int tobeParted = player.DoFrame();
		cam.DoFrame(player, tobeParted);

		// Crude frame rate counter
		float fps = 1.0f/Time.smoothDeltaTime;
		if(fps < GB.fpsMin ) GB.fpsMin = fps;
		// Readings of 10000 or more, as from a near-zero smoothDeltaTime, are kept out of the
		// maximum and the total, but framesTotal still counts them.
		if(fps > GB.fpsMax && fps < 10000 ) GB.fpsMax = fps;
		if(fps < 10000) GB.fpsTotal += fps;
		GB.framesTotal++;

		// minfps ignores the first ten seconds of play.
		if(Time.time > 10.0f)
			if(fps < minfps) minfps = fps;

		if(!GB.debugBuild) guiText.text = "";
		else guiText.text = fps.ToString("#,##0.0 : ") + minfps.ToString("#,##0.0");
	}

	protected void DoGrass()
	{
		GameObject gameObjectParentGrass = GameObject.Find("ParentGrass");
		if(gameObjectParentGrass == null) return;
		GrassBillboards(gameObjectParentGrass.transform);
	}

	protected void GrassBillboards(Transform node)
	{
		GameObject parentObject = node.gameObject;

		// Add component to all billboards
		if(parentObject.name.Length > 4 && parentObject.name.Substring(0, 5).Equals("Grass") ){
			GrassBillboard_script grassBillboardScript = (GrassBillboard_script)parentObject.AddComponent(typeof(GrassBillboard_script));
			grassBillboardScript.Init();
		}

		// Recurse into hierarchy
		foreach (Transform child in node){
			GrassBillboards(child);
		}
	}
}
