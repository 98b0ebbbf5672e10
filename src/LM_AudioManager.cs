using UnityEngine;
using System.Collections;

/// <summary>
/// Plays looping sounds, each on its own AudioSource, known to the callers by an id; -1 is no
/// sound, and every call accepts it. A loop starts at volume 0 and keeps playing only while it is
/// continued: DoFrame stops every loop that was neither started nor continued since the last
/// DoFrame.
/// </summary>
internal class LM_AudioManager
{
	protected static GameObject holder;
	protected static ArrayList sources = new ArrayList();
	protected static ArrayList continued = new ArrayList();

	public static void Restart()
	{
		if (holder != null) Object.Destroy(holder);
		holder = new GameObject("LM_AudioManager");
		Object.DontDestroyOnLoad(holder);
		sources.Clear();
		continued.Clear();
	}

	public static void DoFrame()
	{
		for (int id = 0; id < sources.Count; id++)
		{
			if (!(bool)continued[id]) Stop(id);
			continued[id] = false;
		}
	}

	/// <summary>
	/// Returns the id of the new loop, or -1 when there is no clip to play.
	/// </summary>
	public static int PlayLoop(AudioClip clip)
	{
		if (clip == null) return -1;

		AudioSource source = (AudioSource)holder.AddComponent(typeof(AudioSource));
		source.clip = clip;
		source.loop = true;
		source.volume = 0.0f;
		source.Play();

		sources.Add(source);
		continued.Add(true);
		return sources.Count - 1;
	}

	public static void ContinueLooping(int id)
	{
		if (id < 0) return;
		continued[id] = true;
	}

	public static void SetVolume(int id, float volume)
	{
		if (id < 0) return;
		((AudioSource)sources[id]).volume = volume;
	}

	public static void Stop(int id)
	{
		if (id < 0) return;
		((AudioSource)sources[id]).Stop();
	}
}
