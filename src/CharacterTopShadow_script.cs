using UnityEngine;

/// <summary>
/// The player's top shadow. The level sets currTint every frame from the light under the player:
/// 0.49 where it is lit, up to 0.99 in the dark. It is added to the shadow's projected texture
/// (the _ShadowColor of the top-shadow projector under this object), as MiscTopShadow_script adds
/// its 0.5, so the shadow fades where the ground is dark.
/// </summary>
public class CharacterTopShadow_script : MonoBehaviour
{
	public float currTint;

	public void LateUpdate()
	{
		Projector projector = (Projector)gameObject.GetComponentInChildren(typeof(Projector));
		if (projector != null)
			projector.material.SetColor("_ShadowColor", new Color(currTint, currTint, currTint, 0f));
	}
}
