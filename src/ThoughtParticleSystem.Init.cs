using UnityEngine;

/// <summary>
/// The half of ThoughtParticleSystem that places a particle: a new route from a random point of
/// the cloud's rectangle (extents) to another, in the system's white.
/// </summary>
public partial class ThoughtParticleSystem
{
	protected void InitializeParticlePositions(ref ThoughtParticle p)
	{
		p.offsetStart = new Vector3(Random.value * extents.x, Random.value * extents.y, 0);
		p.offsetEnd = new Vector3(Random.value * extents.x, Random.value * extents.y, 0);
		p.color = white;
	}
}
