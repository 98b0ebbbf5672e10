using UnityEngine;

/// <summary>
/// Shadow settings of a torch light: its torch index and the wall materials it lights.
/// </summary>
public class CharacterShadow : MonoBehaviour
{
	// Set by the levels' frame-rate strategies: the distance within which torches light per
	// pixel, the distance share within which the character casts shadows, and whether it does.
	public static float pixelLightsDist;
	public static float shadowDistanceCutoff;
	public static bool renderShadows = true;

	public int idx;
	public Material torchWallMaterial;
	public Material torchWallMaterialLo;
}
