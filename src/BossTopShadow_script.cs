using UnityEngine;

/// <summary>
/// The boss's shadow, on the BossLight: a downward projector child (ChildCamProjector) kept over
/// the boss (bossWrapper) that darkens a square of half-size radius under it, faded at the edge by
/// falloff. The final boss widens and narrows it as it assembles.
/// </summary>
public class BossTopShadow_script : MonoBehaviour
{
	public float radius;
	public Texture2D falloff;
	public GameObject bossWrapper;

	protected Projector projector;

	public void Start()
	{
		projector = AddShadowProjector(gameObject, falloff);
	}

	public void LateUpdate()
	{
		FollowBoss(transform, bossWrapper);
		projector.orthoGraphicSize = radius;
	}

	/// <summary>
	/// An orthographic projector as a child of the light, which multiplies the ground below by the
	/// falloff texture.
	/// </summary>
	public static Projector AddShadowProjector(GameObject light, Texture2D falloff)
	{
		GameObject child = new GameObject("ChildCamProjector");
		child.transform.parent = light.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		Projector projector = (Projector)child.AddComponent(typeof(Projector));
		projector.isOrthoGraphic = true;
		projector.material = new Material(Shader.Find("Projector/Multiply"));
		projector.material.SetTexture("_FalloffTex", falloff);
		return projector;
	}

	/// <summary>
	/// Keeps the light at its height straight above the boss.
	/// </summary>
	public static void FollowBoss(Transform light, GameObject bossWrapper)
	{
		Vector3 boss = bossWrapper.transform.position;
		light.position = new Vector3(boss.x, light.position.y, boss.z);
	}
}
