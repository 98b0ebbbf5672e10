using UnityEngine;

/// <summary>
/// Shadow settings of a torch light: its torch index and the wall materials it lights.
/// </summary>
public class CharacterShadow : MonoBehaviour
{
	public int idx;
	public Material torchWallMaterial;
	public Material torchWallMaterialLo;
}
