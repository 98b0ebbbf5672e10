using System;
using UnityEngine;

public class Trees_script
{
}

/// <summary>
/// Clones tree, palm and maple prefabs at marker objects, then staggers their waving over about
/// five seconds and switches them on or off for level of detail.
/// </summary>
public class Trees
{
	///Tree GameObjects get these lists
	protected GameObject[] locs;
	protected GameObject[] palmLocs;
	protected GameObject[] mapleLocs;
	protected GameObject treeRoot;
	
	///And get cloned into these
	protected static GameObject[] activeTrees;
	
	///interval control
	protected bool[] currAni;

	
	///Prefabs (part of Ruins Script)
	protected GameObject tree;
	protected GameObject palmTree;
	protected GameObject mapleTree;
	
	///add animations
	protected Animation[] palmAnims;

	///time
	protected static float startTime;
	
	//////////////
	///Constructor
	//////////////
	public Trees(GameObject[] _locs, GameObject _treeRoot, GameObject[] _palmLocs, GameObject[] _mapleLocs) {
		locs = _locs;
		palmLocs = _palmLocs;
		mapleLocs = _mapleLocs;
		treeRoot = _treeRoot;
		
		// One flat array with locs first, then palms, then maples; the index offsets used below
		// depend on this order.
		activeTrees = new GameObject[locs.Length + palmLocs.Length + mapleLocs.Length];
		currAni = new bool[locs.Length];
		palmAnims = new Animation[palmLocs.Length];


		///To make sure colliders are here
		RecursivelyAddColliders(treeRoot.transform);
		
		///find prefabs
		tree = FindChild(treeRoot, "TreeA");
		palmTree = FindChild(treeRoot, "UnityPalm");
		mapleTree = FindChild(treeRoot, "UnityMaple");
		
		/////ADD INTO GLOBAL
		for(int i = 0; i < locs.Length; ++i) {
			activeTrees[i] = (GameObject) UnityEngine.Object.Instantiate(tree, locs[i].transform.position, locs[i].transform.rotation);
			activeTrees[i].animation.wrapMode = WrapMode.Once;
			activeTrees[i].animation.Stop();
		}
		
		for(int i=0; i < palmLocs.Length; ++i) {
			GameObject palm = (GameObject) UnityEngine.Object.Instantiate(palmTree, palmLocs[i].transform.position, palmLocs[i].transform.rotation);
			palm.animation.wrapMode = WrapMode.Once;
			palmAnims[i] = palm.animation;
			palm.animation.Stop();
			activeTrees[locs.Length + i] = palm;
		}
		
		for(int i=0; i < mapleLocs.Length; ++i) {
			GameObject maple = (GameObject) UnityEngine.Object.Instantiate(mapleTree, mapleLocs[i].transform.position, mapleLocs[i].transform.rotation);
			maple.animation.wrapMode = WrapMode.Once;
			maple.animation.Stop();
			activeTrees[locs.Length + palmLocs.Length + i] = maple;
		}
		
		// Hides the template hierarchy after cloning so only the clones show.
		treeRoot.SetActiveRecursively(false);

		startTime = Time.time;
	}
	
	///Updates animations: if all done whenever, or in short given time to 
	///  also gradually phase them out in LOD
	public void Update() {
		//don't wave anymore if time is up, probably due to too high LOD
		if (Time.time - startTime > 5.0f) {	return;	}
		
		for(int i = 0; i < activeTrees.Length; ++i) {
			if(activeTrees[i].active && activeTrees[i].animation.isPlaying == false) {
				//for first 4 sec 4.5% chance to start one per frame, after that start the rest... hopefully smoothes out animations...
				if(UnityEngine.Random.value < 0.045f || Time.time - startTime > 4.0f) {
					activeTrees[i].animation.Play();
				}
			}
		}
	}
	
	///////////////////////
	///   Private Functions
	///////////////////////
	///Find child is used to get back references of assets in prefabs
	protected GameObject FindChild(GameObject obj, string childName) {
		String nullErrorMsg = "obj(null)";
		if(obj) { nullErrorMsg = obj.name; }

		Transform t = null;
		if(obj) {
			t = obj.transform.FindChild(childName);
		}
		
		// A missing child logs and requests Quit, but execution goes on to t.gameObject.
		if((obj == null) || (t == null)) {
			Debug.Log (nullErrorMsg + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket);
			Application.Quit();
		}

		return t.gameObject;
	}
	
	///Add Colliders - cuz Colliders in Max are messed up with Heiracrchical stuff
	///Recursively add colliders, in my model just to : B) Root_c_, and C) joint3
	protected void RecursivelyAddColliders(Transform node) {
		GameObject obj = node.gameObject;
		String s = obj.name;
		
		bool addCollider = false;
		if(s.Equals("joint3") && obj.renderer != null) { addCollider = true; } //add to joint3
		// Scans for the substrings "_c_" and "_rc_" with length-bounded loops so a short name
		// never reads past its end.
		for(int i = 0; i < s.Length - 2; ++i) {
			if(s.Substring(i, 3).Equals("_c_")) { addCollider = true; }	//to Root_c_
		}
		for(int i = 0; i < s.Length - 3; ++i) {
			if(s.Substring(i, 4).Equals("_rc_")) { addCollider = true; }	//to names with _rc_
		}

		if(addCollider && obj.GetComponent(typeof(MeshCollider)) == null) {
			obj.AddComponent(typeof(MeshCollider));
			SkinnedMeshRenderer skinRnd = (SkinnedMeshRenderer) obj.GetComponent(typeof(SkinnedMeshRenderer));
			MeshCollider coll = (MeshCollider) obj.GetComponent(typeof(MeshCollider));
			// A matched node must have a SkinnedMeshRenderer, since its mesh becomes the collider
			// mesh.
			coll.sharedMesh = skinRnd.sharedMesh;
		}
		
		foreach(Transform child in node) {
			RecursivelyAddColliders(child);
		}
	}
	
	/// <summary>
	/// Every step uses activeTrees[0] as the state of the whole set, so at least one tree is
	/// required. Returns false when nothing changed.
	/// </summary>
	public static bool changeLOD(bool increase) {
		bool volumeChanged = true;
		if(increase) {
			// Step up: first show the trees; if they are shown and idle past 4 seconds, restart
			// the wave; otherwise there is nothing to do.
			if(!activeTrees[0].active) {
				for(int i = 0; i < activeTrees.Length; ++i) {
					activeTrees[i].SetActiveRecursively(true);
					activeTrees[i].animation.Stop(); //needs to be playing particle emitters, but not at same time
				}
			}
			else if(activeTrees[0].animation.isPlaying == false && Time.time - startTime > 4.0f) {
				startTime = Time.time;
			}
			else {
				volumeChanged = false; //to finish this current wave, but may also ignore 4 seconds to immediately play all - play tree only if enabled
			}
		}
		else {
			// Step down: first stop a wave in progress, then hide the trees on the next call.
			if(activeTrees[0].active && activeTrees[0].animation.isPlaying) {
				for(int i = 0; i < activeTrees.Length; ++i) {
					activeTrees[i].animation.Stop();
				}
				// A startTime of 0 puts Update past its 5-second limit, so no new waves start.
				startTime = 0;
			}
			else if(activeTrees[0].active) {
				for(int i = 0; i < activeTrees.Length; ++i) {
					activeTrees[i].SetActiveRecursively(false);
				}
			}
			else {
				volumeChanged = false;
			}
			
		}
		
		return volumeChanged;
	}
}
