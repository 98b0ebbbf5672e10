// Stand-in for the Unity engine's legacy Animation: no clips exist, so each state is a named clock.
// A state plays from Play/CrossFade until Stop, or, in Once/Default wrap mode, until its length has run
// (length is 0 unless the scene's art sets it, so such a state ends at once, like a missing clip).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TrackedReference { }

    // [Serializable] so that Instantiate's copy of an Animation gets its own states.
    [Serializable]
    public sealed class AnimationState : TrackedReference
    {
        internal string name;
        internal WrapMode wrap;
        internal bool enabled;
        float startTime, stoppedTime;

        internal AnimationState(string name, WrapMode wrap) { this.name = name; this.wrap = wrap; }

        public float length { get; set; }

        public float time
        {
            get { Settle(); return enabled ? Time.time - startTime : stoppedTime; }
            set { if (enabled) startTime = Time.time - value; else stoppedTime = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool playing { get { Settle(); return enabled; } }

        internal void Start(bool rewind)
        {
            Settle();
            if (rewind) { enabled = false; stoppedTime = 0f; }
            if (!enabled) { startTime = Time.time - stoppedTime; enabled = true; }
        }

        internal void Stop() { enabled = false; stoppedTime = 0f; }

        // Once and Default end (and rewind) when the clip has run; Loop, PingPong and ClampForever go on.
        internal void Settle()
        {
            if (enabled && (wrap == WrapMode.Once || wrap == WrapMode.Default) && Time.time - startTime >= length) Stop();
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        WrapMode mode = WrapMode.Default;

        public WrapMode wrapMode
        {
            get { return mode; }
            set { foreach (AnimationState s in states) { s.Settle(); s.wrap = value; } mode = value; }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                AnimationState created = new AnimationState(name, mode);
                states.Add(created);
                return created;
            }
        }

        public bool isPlaying
        {
            get { foreach (AnimationState s in states) if (s.playing) return true; return false; }
        }

        public bool IsPlaying(string name)
        {
            foreach (AnimationState s in states) if (s.name == name) return s.playing;
            return false;
        }

        // Plays the first state (the default clip, when the loader made one).
        public bool Play() { return states.Count > 0 && Play(states[0].name); }

        public bool Play(string name)
        {
            StartOnly(name, false);
            return true;
        }

        public void CrossFade(string name) { StartOnly(name, false); }

        // Only PlayNow is used: the state starts again at once; other modes are treated the same.
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
        {
            return StartOnly(name, true);
        }

        public void Stop() { foreach (AnimationState s in states) s.Stop(); }

        AnimationState StartOnly(string name, bool rewind)
        {
            AnimationState target = this[name];
            foreach (AnimationState s in states) if (s != target) s.Stop();
            target.Start(rewind);
            return target;
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }
}
