using UnityEngine;

/// <summary>
/// A pickup bundle: the wrapper of the creature that the player picks up by walking into it.
/// </summary>
public class PickupBundle_Parent_script : MonoBehaviour
{
	public GameObject pickupWrapper;
	public bool pickedUp;
}
