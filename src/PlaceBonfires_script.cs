/*
 * Clones the scene object named "Bonfire" at each of the locators TorchLocator0 to TorchLocator9
 * that exist, copying each locator's position, rotation and scale, and groups the clones under a
 * new "BonfireParent" object. SynchronousAwake must run first, because it allocates the static
 * arrays and finds the master before any clones are made. For each clone, the slot number is
 * written into its PointLight's CharacterShadow, and the clone, its light and its TorchFlame child
 * are stored in the arrays at that slot. Slots with no locator stay null.
 */
using UnityEngine;

public class PlaceBonfires_script : MonoBehaviour {
	protected static GameObject bonfire;
	public static GameObject bonfireParent;
	
	public static GameObject[] torchesLo;
	
	public static GameObject[] torchLightsHigh;
	public static GameObject[] torchAnimationsHigh;
	public static GameObject[] torchLightsLocationsLo;
	public static GameObject[] torchAnimationsLocationsLo;
	public static GameObject[] wallLo;

	/* ========== AWAKE() ========== */
	public static void SynchronousAwake()
	{
		// Ten slots match the loop bound in PlaceBonfires, so an array index always equals the
		// locator number.
		torchesLo 					= new GameObject[10];
		torchLightsHigh 			= new GameObject[10];
		torchAnimationsHigh 		= new GameObject[10];
		torchLightsLocationsLo 		= new GameObject[10];
		torchAnimationsLocationsLo 	= new GameObject[10];
		wallLo 						= new GameObject[10];

		bonfire = GameObject.Find("Bonfire");	
		// The master's children are switched off before cloning, so the clones start with those
		// children off as well.
		foreach(Transform transform in bonfire.transform) {
			transform.gameObject.active = false;
		}
		PlaceBonfires(true);
	}

	/* ========== PLACE BONFIRES ========== */
	public static void PlaceBonfires(bool useHighLOD)
	{
		// Every call makes a new parent object, and any parent from an earlier call is left in the
		// scene.
		bonfireParent 	= new GameObject();
		bonfireParent.name = "BonfireParent";

		for (int idx=0; idx<10;++idx) {
			GameObject torchLocation = GameObject.Find("TorchLocator"+idx.ToString());
			if (torchLocation == null) {
				continue;
			}
			
			GameObject bonfire2 = (GameObject)Instantiate(bonfire);
			bonfire2.name = "Bonfire(Clone"+idx.ToString()+")";
			bonfire2.transform.parent = bonfireParent.transform;
			
			bonfire2.transform.position 	= torchLocation.transform.position;
			bonfire2.transform.rotation 	= torchLocation.transform.rotation;
			bonfire2.transform.localScale 	= torchLocation.transform.localScale;
			
			torchesLo[idx] = bonfire2;
			
			// Each clone needs a PointLight child with a CharacterShadow and a TorchFlame child;
			// if either is missing, this throws a NullReferenceException.
			GameObject pointLight 	= bonfire2.transform.FindChild("PointLight").gameObject;   
			CharacterShadow script 	= (CharacterShadow)pointLight.GetComponent(typeof(CharacterShadow));
			script.idx = idx;
			torchLightsHigh[idx] = pointLight;

			GameObject torchAnimation 			= bonfire2.transform.FindChild("TorchFlame").gameObject;   
			torchAnimationsHigh[idx]			= torchAnimation;
		}
	}

	/* ========== SWITCH IN LOW LOD LIGHTS ========== */
	public static void SwitchInLowLODLights()
	{
	}
}
