// Stand-in for the Unity engine's audio: sources, listener and clips keep their state; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public float rolloffFactor { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop; Unity clears it once a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
