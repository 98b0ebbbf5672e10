// Stand-in for the Unity engine's player loop, which the start (host/) calls once a frame:
// Awake and Start once, OnEnable on each activation, then the physics step, FixedUpdate, Update, coroutines, LateUpdate, OnPostRender for components on a
// camera's GameObject, OnGUI; OnApplicationQuit at the end. Also Time, Debug and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount { get; private set; }

        /// <summary>Forgets the whole scene and the clock, so that a test starts afresh.</summary>
        public static void Reset()
        {
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            frameCount = 0;
            Time.time = 0f;
            Application.quitRequested = false;
            Application.loadedLevelName = "";
            GUI.focused = null;
        }

        /// <summary>Runs one frame of the loop.</summary>
        public static void RunFrame()
        {
            frameCount++;
            // The clock moves by the fixed Time.frameStep every frame, unlike Unity, where
            // Time.time follows the real time that passes between frames.
            Time.Advance();
            Input.BeginFrame();
            foreach (Component c in Live()) if (!c.started) { c.started = true; Call(c, "Start"); }
            Physics.Simulate(Time.deltaTime);
            // FixedUpdate runs exactly once per frame, after one physics step, unlike Unity, which
            // may run it zero or several times a frame to keep a fixed rate.
            foreach (Component c in Live()) Call(c, "FixedUpdate");
            foreach (Component c in Live()) Call(c, "Update");
            StepCoroutines(false);
            foreach (Component c in Live()) Call(c, "LateUpdate");
            foreach (Component c in Live()) if (c.attachedTo.GetComponent<Camera>() != null) Call(c, "OnPostRender");
            foreach (Component c in Live()) Call(c, "OnGUI");
            GUI.EndFrame();
            StepCoroutines(true);
            DestroyDue();
        }

        /// <summary>Ends the run: OnApplicationQuit on every behaviour of the scene.</summary>
        public static void Quit()
        {
            foreach (Component c in behaviours.ToArray())
                if (!c.destroyed && c.attachedTo.inScene) Call(c, "OnApplicationQuit");
        }

        static Component[] Live()
        {
            return behaviours.Where(c => !c.destroyed && c.attachedTo.inScene && c.attachedTo.active
                && (!(c is Behaviour b) || b.enabled)).ToArray();
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            behaviours.Add(c);
            if (c.attachedTo.inScene && c.attachedTo.active) { Awake(c); Enable(c); }
        }

        internal static void Activated(GameObject go)
        {
            if (!go.inScene) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) { Awake(c); Enable(c); }
        }

        // OnEnable, after Awake, each time an enabled behaviour's object becomes active.
        static void Enable(Component c)
        {
            if (((Behaviour)c).enabled) Call(c, "OnEnable");
        }

        static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
        }

        static void Call(Component c, string method)
        {
            Type t = c.GetType();
            if (!methods.TryGetValue((t, method), out MethodInfo m))
            {
                for (Type s = t; m == null && s != typeof(MonoBehaviour); s = s.BaseType)
                    m = s.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, method)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(t.Name + "." + method + ": " + e.InnerException);
                // With ThrowErrors set, the script's exception leaves RunFrame and the rest of the
                // frame is skipped; Unity only logs such an exception and goes on with the next
                // call.
                if (ThrowErrors) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>When set (as tests do), an exception in a script stops the frame instead of being logged.</summary>
        public static bool ThrowErrors;

        internal static Type FindType(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className, false) ?? a.GetType("UnityEngine." + className, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            throw new TypeLoadException("no component class " + className);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            co.Step();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                // A coroutine whose object is inactive stays in the list and resumes once the
                // object is active again, unlike Unity, which stops a coroutine when its
                // GameObject is deactivated.
                if (co.owner.destroyed || !co.owner.attachedTo.active) { if (co.owner.destroyed) co.done = true; }
                else if ((co.current is WaitForEndOfFrame) == endOfFrame && co.Ready()
                    && (co.lastStep != frameCount || endOfFrame)) co.Step();
                if (co.done) coroutines.Remove(co);
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> p in pendingDestroys.ToArray())
                if (p.Value <= Time.time) { pendingDestroys.Remove(p); p.Key.DestroyNow(); }
        }

        internal static void LoadLevel()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.inScene && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            Time.levelLoadTime = Time.time;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal bool done;
        internal int lastStep;

        internal bool Ready()
        {
            if (current is WWW www) return www.isDone;
            if (current is Coroutine inner) return inner.done;
            return true;
        }

        internal void Step()
        {
            lastStep = PlayerLoop.frameCount;
            if (routine.MoveNext()) current = routine.Current;
            else done = true;
        }
    }

    public static class Time
    {
        /// <summary>The fixed step by which the clock advances each frame.</summary>
        public static float frameStep = 0.02f;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        internal static float levelLoadTime;

        public static float time { get; internal set; }
        public static float deltaTime { get { return frameStep; } }
        public static float smoothDeltaTime { get { return frameStep; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Advance() { time += frameStep; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
