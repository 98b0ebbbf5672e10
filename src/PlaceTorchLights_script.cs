/*
 * Builds two sets of wall torches, high and low detail, at each TorchLocator0 to TorchLocator9 in
 * the scene and records their lights, flames and walls in static ten-slot arrays indexed by
 * locator number. SynchronousAwake hides both master models, places the high set and then the low
 * set, and leaves the low set inactive. SwitchInLowLODLights later hides the high set, moves the
 * high-set lights and flames onto the low torches at their marker positions, and turns the low set
 * on. The arrays are shared state between these steps, so SynchronousAwake has to run before the
 * switch.
 */
using UnityEngine;

public class PlaceTorchLights_script : MonoBehaviour {
	protected static GameObject torchMasterHighLOD;
	protected static GameObject torchMasterLowLOD;
	public static GameObject torchParentHighLOD;
	public static GameObject torchParentLowLOD;
	
	/// <summary>
	/// Written by both placement passes; the low pass runs second and overwrites it, so after
	/// SynchronousAwake it holds the low-detail torches.
	/// </summary>
	public static GameObject[] torchesLo;
	
	public static GameObject[] torchLightsHigh;
	public static GameObject[] torchAnimationsHigh;
	public static GameObject[] torchLightsLocationsLo;
	public static GameObject[] torchAnimationsLocationsLo;
	public static GameObject[] wallLo;

	/* ========== AWAKE() ========== */
	public static void SynchronousAwake()
	{
		// Ten slots match the loop bound of both placement passes.
		torchesLo 					= new GameObject[10];
		torchLightsHigh 			= new GameObject[10];
		torchAnimationsHigh 		= new GameObject[10];
		torchLightsLocationsLo 		= new GameObject[10];
		torchAnimationsLocationsLo 	= new GameObject[10];
		wallLo 						= new GameObject[10];

		torchMasterHighLOD = GameObject.Find("TorchMasterHighLOD");
		torchMasterLowLOD = GameObject.Find("TorchMasterLowLOD");	
		// Both masters and their children are switched off so that only the placed clones show;
		// the masters stay in the scene as templates.
		foreach(Transform transform in torchMasterHighLOD.transform) {
			transform.gameObject.active = false;
		}
		torchMasterHighLOD.active = false;
		
		foreach(Transform transform in torchMasterLowLOD.transform) {
			transform.gameObject.active = false;
		}
		torchMasterLowLOD.active = false;

		// The order matters: the high pass fills the light and flame arrays, and the low pass then
		// fills the location arrays and overwrites torchesLo.
		PlaceTorchLights(true);
		PlaceTorchLights(false);
		
		// The low set is built but kept hidden until SwitchInLowLODLights turns it on.
		torchParentLowLOD.SetActiveRecursively(false);
	}

	/* ========== PLACE TORCH LIGHTS ========== */
	public static void PlaceTorchLights(bool useHighLOD)
	{
		GameObject torchMaster;
		if (useHighLOD) {
			torchMaster = torchMasterHighLOD;
		} else {
			torchMaster = torchMasterLowLOD;
		}

		if (useHighLOD) {
			torchParentHighLOD 	= new GameObject();
			torchParentHighLOD.name = "torchParentHighLOD";
		}

		if (!useHighLOD) {
			torchParentLowLOD 	= new GameObject();
			torchParentLowLOD.name = "torchParentLowLOD";
		}

		// A missing locator leaves its slot null in every array, and later loops skip it.
		for (int idx=0; idx<10;++idx) {
			GameObject torchLocation = GameObject.Find("TorchLocator"+idx.ToString());
			if (torchLocation == null) {
				continue;
			}
			
			GameObject torch = (GameObject)Instantiate(torchMaster);
			torch.name = "TorchMaster(Clone"+idx.ToString()+")";
			torch.transform.parent = useHighLOD == false ? torchParentLowLOD.transform : torchParentHighLOD.transform;
			
			torch.transform.position 	= torchLocation.transform.position;
			torch.transform.rotation 	= torchLocation.transform.rotation;
			torch.transform.localScale 	= torchLocation.transform.localScale;
			
			torchesLo[idx] = torch;

			// Low-detail torches are pushed 0.1 units along their own forward axis; slot 8 gets a
			// second push, for 0.2 in total.
			if (useHighLOD == false) {
				torch.transform.position += torch.transform.TransformDirection(new Vector3(0.0f, 0.0f, 0.1f));
				if (idx == 8) {				
					torch.transform.position += torch.transform.TransformDirection(new Vector3(0.0f, 0.0f, 0.1f));
				}
			}

			// -- Add mesh collider to composite torch model -- 
			if (useHighLOD == true) {
				// - High LOD -
				GameObject frame = torch.transform.FindChild("TorchFrame1").gameObject;
				frame.AddComponent(typeof(MeshCollider));
				GameObject holder = torch.transform.FindChild("TorchHolder").gameObject;
				holder.AddComponent(typeof(MeshCollider));
			} else {
				// - Low LOD -
				if (torchMasterLowLOD.GetComponent(typeof(MeshCollider)) == null) {
					torchMasterLowLOD.AddComponent(typeof(MeshCollider));
				}
			}
			
			if (useHighLOD) {
				// The high torch's CharacterShadow gets its slot number here, and its light and
				// flame objects are the ones the low-detail switch later moves.
				GameObject pointLight 	= torch.transform.FindChild("PointLight").gameObject;   
				CharacterShadow script 	= (CharacterShadow)pointLight.GetComponent(typeof(CharacterShadow));
				script.idx = idx;
				torchLightsHigh[idx] = pointLight;

				GameObject torchAnimation 			= torch.transform.FindChild("TorchFlame").gameObject;   
				torchAnimationsHigh[idx]			= torchAnimation;

				// - find and set torch wall mesh layer -
				GameObject torchWall = GameObject.Find("TorchWall"+idx.ToString()+"_c_");
				// Because the wall setup is the last step of this branch, this continue skips only
				// the wall layer and material.
				if (torchWall == null) {
					continue;
				}
				torchWall.layer = 12;
				script.torchWallMaterial = torchWall.renderer.material;
			} else {
				// The low torch supplies only empty marker objects; their positions are where the
				// high light and flame are placed during the switch.
				GameObject pointLight = torch.transform.FindChild("PointLightLocation").gameObject;   
				torchLightsLocationsLo[idx] = pointLight;

				GameObject torchAnimation = torch.transform.FindChild("TorchFlameLocation").gameObject;   
				torchAnimationsLocationsLo[idx] = torchAnimation;

				wallLo[idx] = GameObject.Find("TorchWallLOD"+idx.ToString()+"_c_");
				if (wallLo[idx] != null) {
					wallLo[idx].layer = 12;
				}
			}
		}
	}
	
	/* ========== SWITCH IN LOW LOD LIGHTS ========== */
	public static void SwitchInLowLODLights()
	{
		// The high set is switched off first; the lights and flames moved out of it are turned
		// back on by the final activation of the low set.
		torchParentHighLOD.SetActiveRecursively(false);
		
		// Slots without a placed torch are skipped, as are missing wallLo entries.
		for (int idx=0; idx<10;++idx) {
			// torchLightsLocationsLo and torchAnimationsLocationsLo are set in the same low-pass
			// iteration as torchesLo, so this check also covers them.
			if (torchesLo[idx] == null || torchLightsHigh[idx] == null) {
				continue;
			}
			torchLightsHigh[idx].transform.parent				= torchesLo[idx].transform;
			torchLightsHigh[idx].transform.position				= torchLightsLocationsLo[idx].transform.position;
			
			torchAnimationsHigh[idx].transform.parent				= torchesLo[idx].transform;
			torchAnimationsHigh[idx].transform.position			= torchAnimationsLocationsLo[idx].transform.position;

			Torch_script script = (Torch_script)torchAnimationsHigh[idx].GetComponent(typeof(Torch_script));
			if (script != null) {
				// Any Torch_script on the moved flame gets its startedLightSound flag cleared.
				script.startedLightSound 						= false;
			}

			CharacterShadow script2 							= (CharacterShadow)torchLightsHigh[idx].GetComponent(typeof(CharacterShadow));
			// Only walls found in the low pass hand their material to the shadow script.
			if (wallLo[idx] != null) {
				script2.torchWallMaterialLo						= wallLo[idx].renderer.material;
			}
		}

		torchParentLowLOD.SetActiveRecursively(true);
	}
}
