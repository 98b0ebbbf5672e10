using UnityEngine;

/// <summary>
/// The shadow of the crumbling boss. RockyFall puts it on the BossLight in place of
/// BossTopShadow_script, hands it the falloff and the boss, and calls Init; the shadow stays off
/// until the pieces fall free (off cleared), then it is projected under the boss as before.
/// </summary>
public class RockyShadow_script : MonoBehaviour
{
	public bool off;
	public Texture2D falloff;
	public GameObject bossWrapper;

	protected Projector projector;

	public void Init()
	{
		projector = BossTopShadow_script.AddShadowProjector(gameObject, falloff);
		off = true;
	}

	public void LateUpdate()
	{
		projector.enabled = !off;
		BossTopShadow_script.FollowBoss(transform, bossWrapper);
	}
}
