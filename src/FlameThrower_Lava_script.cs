using UnityEngine;

/// <summary>
/// A fire vent of the lava level (a copy of FlameThrowerForVents). It blasts for onTime seconds and
/// rests for offTime seconds, over and over, starting after delay seconds: its particle emitters
/// emit and its looping flame sound plays only while it blasts. The short form gives vent idx 3 and
/// 3 seconds and starts it idx seconds late, so neighbouring vents take turns.
/// </summary>
public class FlameThrower_Lava_script : MonoBehaviour
{
	protected float onTime;
	protected float offTime;
	protected float startTime;
	protected bool blasting;

	public void Initialize(int idx)
	{
		Initialize(idx, 3.0f, 3.0f, idx);
	}

	public void Initialize(int idx, float _onTime, float _offTime, float delay)
	{
		onTime = _onTime;
		offTime = _offTime;
		startTime = Time.time + delay;
		Blast(false);
	}

	public void Update()
	{
		if (GB.noUpdate)
			return;

		float t = Time.time - startTime;
		bool on = t >= 0.0f && t % (onTime + offTime) < onTime;
		if (on != blasting)
			Blast(on);
	}

	protected void Blast(bool on)
	{
		blasting = on;
		foreach (ParticleEmitter emitter in gameObject.GetComponentsInChildren(typeof(ParticleEmitter)))
			emitter.emit = on;
		AudioSource flameAudio = (AudioSource)gameObject.GetComponentInChildren(typeof(AudioSource));
		if (flameAudio != null)
		{
			if (on)
				flameAudio.Play();
			else
				flameAudio.Stop();
		}
	}
}
