/*
 * Breaks a rigged character into loose physics pieces, driven as a timed state machine. After
 * construction, InitiateFall swaps the boss shadow script on BossLight and starts a timer. DoFrame
 * must then be called every frame: 1.5 s later it clones every rendered rig node, strips animation
 * and character control, gives the root hierarchy and the clones colliders, rigidbodies and random
 * impulses, and plays explosion sound and camera shake. Three seconds after that it raises the
 * clones' angular drag. From then on it returns 1. The fields mode, startTime and list carry state
 * between these calls.
 */
using UnityEngine;
using System.Collections;

public class RockyFall
{
	/// <summary>
	/// Divisor applied to the primitive colliders' center and size or radius in meshMode 0. The
	/// default is 1.2.
	/// </summary>
	public float factor;
	/// <summary>
	/// 1 gives every rendered node a convex MeshCollider, and 0 picks box, sphere or capsule by
	/// name. Any other value adds only the Rigidbody.
	/// </summary>
	public int meshMode;
	/// <summary>
	/// Enlarges clones by 1.8, raises the push from 1500 to 2500, and picks the big explosion and
	/// the knock-down of WalkScratch_script.
	/// </summary>
	public bool finalBoss;
	
	/// <summary>
	/// 0 until InitiateFall, 1 while waiting for the split, 2 while waiting to raise drag, 3 when
	/// finished.
	/// </summary>
	protected int mode;
	
	protected GameObject rockyRoot;
	
	/// <summary>
	/// Restarted at each timed transition, so every delay counts from the previous step.
	/// </summary>
	protected float startTime;
	/// <summary>
	/// Each new piece is set to ignore collisions with this collider, but only while its GameObject
	/// is active.
	/// </summary>
	protected MeshCollider barrierCollider;
	
	protected int numPieces;
	protected RockyPiece[] rockyPiece;
	
	protected Texture2D falloff;
	protected GameObject childCamProj;
	
	/// <summary>
	/// Holds the clones made by PopulateArrayList, which later receive physics and the raised
	/// angular drag.
	/// </summary>
	protected ArrayList list;
	
	protected GameObject dust;
	protected GameObject dust2;
	protected GameObject absorb;
	
	/// <summary>
	/// Reset for every visited node, so a boot flag never carries over to the next node.
	/// </summary>
	protected bool foot;
	
	public RockyFall (GameObject _rockyRoot, MeshCollider _barrierCollider)
	{
		_RockyFall(_rockyRoot,_barrierCollider);
		
	}
	
	/// <summary>
	/// Returns 0 on every call until the sequence reaches mode 3, then 1 on every later call.
	/// </summary>
	public int DoFrame()
	{
		return _DoFrame();
	}
	
	/// <summary>
	/// Acts only in mode 0, so calling it again after the fall has started does nothing.
	/// </summary>
	public void InitiateFall()
	{
		_InitiateFall();
	}
	
	protected void _RockyFall (GameObject _rockyRoot, MeshCollider _barrierCollider)
	{
		rockyRoot = _rockyRoot;
		barrierCollider = _barrierCollider;
		
		mode = 0;
		numPieces = 0;
		rockyPiece = new RockyPiece[37];
		
		factor = 1.2f;
		meshMode = 0;
		finalBoss = false;
		
		list = new ArrayList();
		foot = false;
	}
	
	protected int _DoFrame()
	{
		
		if(rockyPiece[0] != null)
		{
		}
		
		if(mode == 0)
		{
			return 0;
		}
		else if(mode == 1)
		{
			// Runs once, 1.5 s after InitiateFall, then moves to mode 2.
			if(Time.time - startTime > 1.5f)
			{
				//create separate free floating rigidbodies from the existing rocky skeleton
				
				GameObject rig = GameObject.Find("RuinsReference:RIG_DO_NOT_TOUCH").gameObject;
				
				// Clones are taken from the rig's current transforms before its animation stops
				// and the rig is destroyed, so each piece starts at its present pose.
				PopulateArrayList(rig.transform);
				
				//turn off all control of rocky
				(((Animation)rockyRoot.transform.parent.gameObject.GetComponent(typeof(Animation)))).Stop();
				// Removing the Animation and CharacterController leaves the new rigidbodies as the
				// only thing moving the parts.
				Object.Destroy(rockyRoot.transform.parent.gameObject.GetComponent(typeof(Animation)));
			    Object.Destroy(rockyRoot.transform.parent.gameObject.GetComponent(typeof(CharacterController)));
		
				Object.Destroy(rig);
				Object.Destroy(GameObject.Find("RuinsReference:wholeBody_ctrl_0").gameObject);
				
				GameObject sun = GameObject.Find("BossLight");
			
				RockyShadow_script rShad = (RockyShadow_script)(((RockyShadow_script)sun.GetComponent(typeof(RockyShadow_script))));
				// Clears off on the RockyShadow_script that InitiateFall added to BossLight. This
				// depends on InitiateFall having run first.
				rShad.off = false;
				
				// The original hierarchy and each clone's hierarchy are all given colliders and
				// rigidbodies.
				RecursivelyAddCollidersAndRigidbodies(rockyRoot.transform);
				
				foreach (GameObject node in list)
				{
					RecursivelyAddCollidersAndRigidbodies(node.transform);
				}
				
			
				rockyRoot.AddComponent(typeof(AudioSource));
				rockyRoot.audio.loop = false;
				rockyRoot.audio.playOnAwake = false;
				rockyRoot.audio.volume = 3.0f;
				if(finalBoss)
				{
					WalkScratch_script.blasted = true;
					WalkScratch_script.lyingDownTime = 2f;
					FollowScratch_script.StartBigShake(1f,0.3f);
					rockyRoot.audio.clip = SndR.R.explosionBig;
					// The camera's AudioSource is created only when missing, and its clip is
					// replaced either way before Play.
					if(Camera.main.gameObject.audio == null)
					{
						Camera.main.gameObject.AddComponent(typeof(AudioSource));
					}
					Camera.main.gameObject.audio.loop = false;
					Camera.main.gameObject.audio.playOnAwake = false;
					Camera.main.gameObject.audio.clip = SndR.R.explosionBig;
				}
				else
				{
					FollowScratch_script.StartBigShake(0.5f,0.21f);
					rockyRoot.audio.clip = SndR.R.explosionSmall;
					if(Camera.main.gameObject.audio == null)
					{
						Camera.main.gameObject.AddComponent(typeof(AudioSource));
					}
					Camera.main.gameObject.audio.loop = false;
					Camera.main.gameObject.audio.playOnAwake = false;
					Camera.main.gameObject.audio.clip = SndR.R.explosionSmall;
				}
				Camera.main.gameObject.audio.Play();
				AudioSource.PlayClipAtPoint(SndR.R.coconutHit,Camera.main.transform.position);
					
				// From here mode 2 waits 3 s, timed from the split rather than from InitiateFall.
				startTime = Time.time;
				mode++;
				
				if(dust != null)
				{
					dust.particleEmitter.Emit();
					dust2.particleEmitter.Emit();
					absorb.particleEmitter.ClearParticles();
				}
			}
		}
		else if(mode == 2)
		{
			if(Time.time - startTime > 3.0f)
			{
				foreach (GameObject node in list)
				{
					// Raising angular drag from the 0.1 set at creation to 5 damps the clones'
					// spin.
					node.rigidbody.angularDrag = 5.0f;
				}
				mode = 3;
			}
		}
		else if(mode == 3)
		{
			return 1;
		}
		return 0;
	}
	
	protected void _InitiateFall()
	{
		//find sun, remove the boss light surrounding
		if(mode == 0)
		{
			// The dust effects are looked up by name. Each one found here is used again at the
			// split.
			dust = GameObject.Find("dust explosion");
			dust2 = GameObject.Find("dust explosion2");
			absorb = GameObject.Find("absorb power");
			
			if(absorb != null)
				absorb.particleEmitter.Emit();
			
			startTime = Time.time;
			mode = 1;
			GameObject sun = GameObject.Find("BossLight");
			
			// Both values are read from BossTopShadow_script before it is destroyed, and handed to
			// the replacement script.
			falloff = ((BossTopShadow_script)(((BossTopShadow_script)sun.GetComponent(typeof(BossTopShadow_script))))).falloff; 
			GameObject bossWrapper = ((BossTopShadow_script)(((BossTopShadow_script)sun.GetComponent(typeof(BossTopShadow_script))))).bossWrapper;
			
			// After the loop, childCamProj holds the last child of BossLight.
			foreach (Transform node in sun.transform)
			{
				childCamProj = node.gameObject;
			}
			
			RockyShadow_script rShad =
			  (RockyShadow_script)(sun.AddComponent(typeof(RockyShadow_script)));
			rShad.falloff = falloff;
			rShad.bossWrapper = bossWrapper;
			
			rShad.Init();
			
			// The 0.08 s delay keeps the old script and child object for a short time after the
			// replacement is initialised.
			Object.Destroy(sun.GetComponent(typeof(BossTopShadow_script)),0.08f);
			Object.Destroy(childCamProj,0.08f);
		}
	}
	
	/// <summary>
	/// Walks the node and all of its descendants depth first. Only nodes with a SkinnedMeshRenderer
	/// or MeshRenderer are changed: old colliders and Rigidbody are removed, a new collider and
	/// Rigidbody are added, and the piece is pushed and spun.
	/// </summary>
	protected void RecursivelyAddCollidersAndRigidbodies(Transform node)
	{
		GameObject go = node.gameObject;
		
		string name = go.name;
		foot = false;
		
		if(go.GetComponent(typeof(SkinnedMeshRenderer)) != null ||
		   go.GetComponent(typeof(MeshRenderer)) != null)
		{
			//destroy any existing colliders/rigidbodies
			if(go.GetComponent(typeof(BoxCollider)) != null)
			{
				// DestroyImmediate removes the components at once. Plain Destroy waits until the
				// end of the frame, so go.collider below could still find the old collider.
				Object.DestroyImmediate(go.GetComponent(typeof(BoxCollider)));
			}
			if(go.GetComponent(typeof(SphereCollider)) != null)
			{
				Object.DestroyImmediate(go.GetComponent(typeof(SphereCollider)));
			}
			if(go.GetComponent(typeof(CapsuleCollider)) != null)
			{
				Object.DestroyImmediate(go.GetComponent(typeof(CapsuleCollider)));
			}
			if(go.GetComponent(typeof(MeshCollider)) != null)
			{
				Object.DestroyImmediate(go.GetComponent(typeof(MeshCollider)));
			}
			if(go.GetComponent(typeof(Rigidbody)) != null)
			{
				Object.DestroyImmediate(go.GetComponent(typeof(Rigidbody)));
			}
			
			//Determine what to add
			int type = 0; //0 if box, 1 if sphere, 2 if capsule
			
			// Later checks win over earlier ones. A name containing both "knee" and "_mid" gets a
			// capsule, not a sphere.
			if(name.Contains("elbow"))
				type = 1;
			if(name.Contains(":X"))
				type = 1;
			if(name.Contains("knee"))
				type = 1;
			
			if(name.Contains("_thumb"))
				type = 2;
			if(name.Contains("_pinky"))
				type = 2;
			if(name.Contains("_mid"))
				type = 2;
			if(name.Contains("_index"))
				type = 2;
				
			// The boot flag only changes the box case. Boots that would get a box get a convex
			// mesh instead.
			if(name.Contains("Rt_boot"))
				foot = true;
			if(name.Contains("Lt_boot"))
				foot = true;
					

			Vector3 cen = Vector3.zero;
			
			if(meshMode == 1)
			{
				//copy the mesh!
				SkinnedMeshRenderer skin = (SkinnedMeshRenderer)(go.GetComponent(typeof(SkinnedMeshRenderer)));
				MeshCollider mesh = null;
			
				mesh = (MeshCollider)(go.AddComponent(typeof(MeshCollider)));
			
				if(skin != null)
				{
					mesh.sharedMesh = skin.sharedMesh;
				}
				mesh.convex = true;
			}
			
			else if(meshMode == 0)
			{
				Collider col  = null;
				if(type == 0)
				{
					// A boot gets the skinned mesh as a convex MeshCollider in place of a box.
					if(foot)
					{
						col = (Collider)(go.AddComponent(typeof(MeshCollider)));
		
						SkinnedMeshRenderer skin = (SkinnedMeshRenderer)(go.GetComponent(typeof(SkinnedMeshRenderer)));
					
						if(skin != null)
						{
							((MeshCollider)col).sharedMesh = skin.sharedMesh;
						}
						((MeshCollider)col).convex = true;
					}
					else
						col = (Collider)(go.AddComponent(typeof(BoxCollider)));
				}
				if(type == 1)
					col = (Collider)(go.AddComponent(typeof(SphereCollider)));
				if(type == 2)
					col = (Collider)(go.AddComponent(typeof(CapsuleCollider)));
			
			
				// Dividing by factor shrinks the collider toward the node's origin. With factor
				// 1.2, a size of (1.2, 2.4, 0.6) becomes (1, 2, 0.5).
				if(type == 0 && !foot)
					((BoxCollider)col).center /= factor;
			
				if(type == 0 && !foot)
					((BoxCollider)col).size /= factor;
			
				if(type == 0 && !foot)
					cen = ((BoxCollider)(col)).center;
			
				if(type == 1)
					((SphereCollider)col).center /= factor;
			
				if(type == 1)
					((SphereCollider)col).radius /= factor;
			
				if(type == 1)
					cen = ((SphereCollider)(col)).center;
			
			
				if(type == 2)
					((CapsuleCollider)col).center /= factor;
				
				if(type == 2)
					((CapsuleCollider)col).radius /= factor;
			
				if(type == 2)
					((CapsuleCollider)col).height /= factor;
			
				if(type == 2)
					cen = ((CapsuleCollider)(col)).center;
					
			}
			
			// Added after the collider, on every rendered node, whatever meshMode is.
			Rigidbody rb = (Rigidbody)(go.AddComponent(typeof(Rigidbody)));
			rb.drag = 1.0f;
			rb.angularDrag = 0.1f;
			
			
			float amt = 1500.0f;
			if(finalBoss)
			{
				amt = 2500.0f;
			}
			
			// x and z fall in [-amt, amt] and y is always amt. With amt 1500 and Random.value
			// 0.75, x is 750.
			Vector3 froute = new Vector3(((Random.value*2.0f) - 1.0f) * amt,amt,((Random.value*2.0f) - 1.0f)*amt);
			
			// Outside basket 1, x and z are drawn again over [-2amt, 2amt], so the applied push is
			// not froute. The torque below still uses froute.
			if(LevelControl_script.currentBasket == 1)
			{
				rb.AddForce(froute);}
			else
			{
			rb.AddForce(((Random.value*4.0f) - 2.0f) * amt,amt,((Random.value*4.0f)-2.0f)*amt);
			}
			// The torque axis is the horizontal part of froute crossed with world up, so the piece
			// tumbles about a level axis at right angles to that direction. A heading of (1,0,0)
			// gives the axis (0,0,1). The size ranges from 100000 to 200000.
			froute.y = 0;
			froute.Normalize();
			froute = Vector3.Cross(froute,Vector3.up);
			froute *= ((1000.0f)+(1000.0f * Random.value))*100.0f;
			rb.AddTorque(froute);
			if(name.Contains("Rt_boot"))
			{
				Debug.DrawRay(go.transform.position,froute,Color.green);
			}
			
			// Layer 2 is one of the layers RockyCollisionMono_script reacts to, so pieces hitting
			// each other can sound.
			go.layer = 2;
			if(go.collider != null && barrierCollider != null && barrierCollider.gameObject.active)
			{
			Physics.IgnoreCollision(go.collider,barrierCollider);
			}
			else
			{
				Debug.Log("Collider or Barrier = NULL   or  Barrier Not Active");
			}
			
			cen += Vector3.zero;
		}
		
		// Recursion continues into the children even when this node has no renderer.
		foreach (Transform child in node)
		{
			RecursivelyAddCollidersAndRigidbodies(child);
		}
	}
	
	/// <summary>
	/// Depth first, every node with a renderer is instantiated at its world position and rotation,
	/// with its children copied too, and the clone is added to list.
	/// </summary>
	protected void PopulateArrayList(Transform rig)
	{
		GameObject go = rig.gameObject;
		
		if(go.renderer != null)
		{
	
			GameObject myGo = (GameObject)Object.Instantiate(go,go.transform.position,rig.rotation);
			
			if(finalBoss)
			{
				myGo.transform.localScale *= 1.8f;
			}
			
			list.Add(myGo);
		}
		
		foreach (Transform child in rig)
		{
			PopulateArrayList(child);
		}
	}
	
	/// <summary>
	/// Walks the subtree and destroys the Rigidbody of each node that has a SkinnedMeshRenderer.
	/// The removal is deferred to the end of the frame.
	/// </summary>
	protected void RecursivelyRemoveRigidbodies(Transform node)
	{
		GameObject go = node.gameObject;
		
		if(go.GetComponent(typeof(SkinnedMeshRenderer)) != null)
		{
			//destroy any existing rigidbodies
			if(go.GetComponent(typeof(Rigidbody)) != null)
			{
				Object.Destroy(go.GetComponent(typeof(Rigidbody)));
			}
		}
		
		foreach (Transform child in node)
		{
			RecursivelyRemoveRigidbodies(child);
		}
	}
	
	
}
