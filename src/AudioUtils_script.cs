using UnityEngine;
using System.Collections;

/// <summary>
/// Plays clips at a later time (a Time.time value). The requests wait in a list that an
/// AudioUtils_script component, made on the first request and kept through level loads, plays
/// once their time has come.
/// </summary>
public class AudioUtils_script : MonoBehaviour
{
	protected class DelayedSound
	{
		public AudioSource source;		// null: played at position
		public AudioClip clip;
		public float atTime;
		public float volume;
		public Vector3 position;
		public bool atCamera;
	}

	public AudioClip[] numbers;		// the voiced numbers, by value (on the pickups)

	protected static ArrayList pending = new ArrayList();
	protected static AudioUtils_script player;

	protected static void Add(DelayedSound sound)
	{
		if (player == null)
		{
			GameObject obj = new GameObject("AudioUtils");
			DontDestroyOnLoad(obj);
			player = (AudioUtils_script)obj.AddComponent(typeof(AudioUtils_script));
		}
		pending.Add(sound);
	}

	public static void PlayDelayed(AudioSource source, AudioClip clip, float atTime)
	{
		DelayedSound sound = new DelayedSound();
		sound.source = source;
		sound.clip = clip;
		sound.atTime = atTime;
		Add(sound);
	}

	public static void PlayDelayedAtPoint(AudioClip clip, float atTime, float volume, Vector3 position)
	{
		DelayedSound sound = new DelayedSound();
		sound.clip = clip;
		sound.atTime = atTime;
		sound.volume = volume;
		sound.position = position;
		Add(sound);
	}

	public static void PlayDelayedAtCamera(AudioClip clip, float atTime, float volume)
	{
		PlayDelayedAtPoint(clip, atTime, volume, Vector3.zero);
		((DelayedSound)pending[pending.Count - 1]).atCamera = true;
	}

	// Voices a number (a pickup's running multiple) where this object is.
	public void PlayNumber(int number)
	{
		AudioSource.PlayClipAtPoint(numbers[number], transform.position);
	}

	public void Update()
	{
		foreach (DelayedSound sound in pending.ToArray())
		{
			if (Time.time < sound.atTime) continue;
			pending.Remove(sound);
			if (!ReferenceEquals(sound.source, null))
			{
				if (sound.source != null) sound.source.PlayOneShot(sound.clip);	// unless destroyed meanwhile
			}
			else
				AudioSource.PlayClipAtPoint(sound.clip, sound.atCamera ? Camera.main.transform.position : sound.position, sound.volume);
		}
	}
}
