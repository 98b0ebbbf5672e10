/*
 * Torch clones are built in two detail levels at scene markers named TorchLocator0, TorchLocator1,
 * and so on. SynchronousAwake counts those markers and sizes the static arrays. It hides the two
 * template torches, then calls PlaceTorchLights for the high set before the low set and hides the
 * low set. SwitchInLowLODLights later hides the high set and moves its lights and flames onto the
 * low torches before showing them. All state is static and shared, so SynchronousAwake must run
 * before SwitchInLowLODLights.
 */
using UnityEngine;

public class PlaceTorchLights_Dungeon_script : MonoBehaviour
{
	/// <summary>
	/// This holds the count of consecutively numbered locators starting at 0.
	/// </summary>
	protected 		static  int								NUM_TORCHES;
	protected		static	GameObject						torchMasterHighLOD;
	protected		static	GameObject						torchMasterLowLOD;
	
	public	static	GameObject						torchParentHighLOD;
	public	static	GameObject						torchParentLowLOD;
	/// <summary>
	/// Both passes of PlaceTorchLights write this array, so after the high-then-low order it holds
	/// the low-detail clones.
	/// </summary>
	public	static 	GameObject[]					torchesLo;
	public	static	GameObject[]					torchLightsHigh;
	public	static	GameObject[]					torchAnimationsHigh;
	public	static	GameObject[]					torchLightsLocationsLo;
	public	static	GameObject[]					torchAnimationsLocationsLo;
	public	static	GameObject[]					wallLo;
	
	protected static GameObject gooObj;
	
//==============================================================//

	public static void SynchronousAwake()
	{
		NUM_TORCHES = 0;
		GameObject currGObj;
		
		// we count number of torches
		while(true)
		{
			currGObj = GameObject.Find("TorchLocator" + NUM_TORCHES.ToString());
			if (currGObj == null)
			{
				break;
			}
			else
			{
				// In basket 5 the seventh locator is turned -90 degrees about y before any clone
				// copies its rotation.
				if (LevelControl_script.currentBasket == 5 && NUM_TORCHES == 6)
				{
					currGObj.transform.localRotation = currGObj.transform.localRotation * Quaternion.Euler(0,-90,0);
				}
				NUM_TORCHES++;
			}
		}
		
		torchesLo = new GameObject[NUM_TORCHES];
		torchLightsHigh = new GameObject[NUM_TORCHES];
		torchAnimationsHigh = new GameObject[NUM_TORCHES];
		torchLightsLocationsLo = new GameObject[NUM_TORCHES];
		torchAnimationsLocationsLo = new GameObject[NUM_TORCHES];
		wallLo = new GameObject[NUM_TORCHES];
		
		// find the original torches and disable them
		torchMasterHighLOD = GameObject.Find("TorchMasterHighLOD");
		torchMasterLowLOD = GameObject.Find("TorchMasterLowLOD");
		// Both templates and their children are deactivated so that only the clones placed at the
		// locators remain in the scene.
		foreach(Transform t in torchMasterHighLOD.transform)
		{
			t.gameObject.active = false;
		}
		torchMasterHighLOD.active = false;
		foreach(Transform t in torchMasterLowLOD.transform)
		{
			t.gameObject.active = false;
		}
		torchMasterLowLOD.active = false;
		
		// The order matters. The high pass fills torchLightsHigh and torchAnimationsHigh, and the
		// low pass then overwrites torchesLo with the low clones, which SwitchInLowLODLights uses
		// as the new parents.
		PlaceTorchLights(true);
		PlaceTorchLights(false);
		
		// At start only the high set is active.
		torchParentLowLOD.SetActiveRecursively(false);
	}
	
	public static void PlaceTorchLights(bool useHighLOD)
	{
		GameObject currTorchMaster = torchMasterLowLOD;
		if (useHighLOD)
		{
			currTorchMaster = torchMasterHighLOD;
		}
		
		if (useHighLOD)
		{
			torchParentHighLOD = new GameObject();
			torchParentHighLOD.name = "torchParentHighLOD";
		}
	
		if (!useHighLOD)
		{
			torchParentLowLOD = new GameObject();
			torchParentLowLOD.name = "torchParentLowLOD";
		}
	
		for(int currTorchIndex = 0; currTorchIndex < NUM_TORCHES; currTorchIndex++)
		{
			GameObject currGObj = GameObject.Find("TorchLocator" + currTorchIndex.ToString());
			if (!currGObj)
			{
				continue;
			}
			
			// Each clone copies the locator's position, rotation and scale under a fresh parent
			// created at the start of this pass.
			GameObject currTorch = (GameObject)Object.Instantiate(currTorchMaster);
			currTorch.name = "TorchMaster(Clone" + currTorchIndex.ToString() + ")";
			currTorch.transform.parent = (useHighLOD == false ? torchParentLowLOD.transform : torchParentHighLOD.transform);
			currTorch.transform.position = currGObj.transform.position;
			currTorch.transform.rotation = currGObj.transform.rotation;
			currTorch.transform.localScale = currGObj.transform.localScale;
			torchesLo[currTorchIndex] = currTorch;
			
			if (useHighLOD == false)
			{
				// The low clone is pushed 0.1 units along its own forward (z) axis.
				currTorch.transform.position = currTorch.transform.position + (currTorch.transform.TransformDirection(new Vector3(0,0,.1f)));
			}
			
			if (useHighLOD)
			{
				GameObject torchHolderFrame = currTorch.transform.FindChild("TorchFrame1").gameObject;
				torchHolderFrame.AddComponent(typeof(MeshCollider));
				
				GameObject torchButtMesh = currTorch.transform.FindChild("TorchHolder").gameObject;
				torchButtMesh.AddComponent(typeof(MeshCollider));
			}
			else if (torchMasterLowLOD.GetComponent(typeof(MeshCollider)) == null)
			{
				torchMasterLowLOD.AddComponent(typeof(MeshCollider));
			}
			
			if (useHighLOD)
			{
				GameObject currTorchLight = currTorch.transform.FindChild("PointLight").gameObject;
				CharacterShadow characterShadow = (CharacterShadow) currTorchLight.GetComponent(typeof(CharacterShadow));
				// This tells the shadow component which torch index it belongs to.
				characterShadow.idx = currTorchIndex;
				torchLightsHigh[currTorchIndex] = currTorchLight;
				
				GameObject currTorchAnimation = currTorch.transform.FindChild("TorchFlame").gameObject;
				torchAnimationsHigh[currTorchIndex] = currTorchAnimation;
				
				// The wall must exist under the name TorchWall<index>_c_; otherwise Find returns
				// null and setting its layer throws.
				GameObject currTorchWallHigh = GameObject.Find("TorchWall" + currTorchIndex.ToString() + "_c_");
				currTorchWallHigh.layer = 12;
				
				// assign the actual material used by wall
				characterShadow.torchWallMaterial = currTorchWallHigh.renderer.material;
				
				// add layer 13 to the layermask of objects that get lit
				currTorchLight.light.cullingMask = (currTorchLight.light.cullingMask | (1 << 13));
				
				// set up light and dark areas in level4
				if (LevelControl_script.currentBasket == 4 && currTorchIndex <= 1)
				{
					currTorchLight.light.range = 30;
				}
			}
			else
			{
				GameObject currTorchLightLocation = currTorch.transform.FindChild("PointLightLocation").gameObject;
				torchLightsLocationsLo[currTorchIndex] = currTorchLightLocation;
				
				GameObject currTorchAnimationLocation = currTorch.transform.FindChild("TorchFlameLocation").gameObject;
				torchAnimationsLocationsLo[currTorchIndex] = currTorchAnimationLocation;
				
				wallLo[currTorchIndex] = GameObject.Find("TorchWall" + currTorchIndex.ToString() + "_c_");
				wallLo[currTorchIndex].layer = 12;
			}
		}
	}
	
	public static void SwitchInLowLODLights()
	{
		// The lights and flames are reparented while the whole high set is inactive. Activating
		// the low parent at the end then reactivates them as its descendants.
		torchParentHighLOD.SetActiveRecursively(false);
		
		for(int currTorchIndex = 0; currTorchIndex < NUM_TORCHES; currTorchIndex++)
		{
			torchLightsHigh[currTorchIndex].transform.parent = torchesLo[currTorchIndex].transform;
			torchLightsHigh[currTorchIndex].transform.position = torchLightsLocationsLo[currTorchIndex].transform.position;

			torchAnimationsHigh[currTorchIndex].transform.parent = torchesLo[currTorchIndex].transform;
			torchAnimationsHigh[currTorchIndex].transform.position = torchAnimationsLocationsLo[currTorchIndex].transform.position;
			
			Torch_script torchScript = (Torch_script) torchAnimationsHigh[currTorchIndex].GetComponent(typeof(Torch_script));
			// The reset is applied only when the flame object carries a Torch_script.
			if (torchScript != null)
			{
				torchScript.startedLightSound = false;
			}
			
			CharacterShadow characterShadow = (CharacterShadow) torchLightsHigh[currTorchIndex].GetComponent(typeof(CharacterShadow));
			// The shadow component is given the low set's wall material, taken from wallLo, which
			// the low pass filled.
			characterShadow.torchWallMaterialLo = wallLo[currTorchIndex].renderer.material;
		}
		
		torchParentLowLOD.SetActiveRecursively(true);
	}
}
