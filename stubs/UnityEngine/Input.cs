// Stand-in for the Unity engine's Input: it answers from events that the start (or a test)
// queues, one line each, "FRAME VERB ARGS" in a script or "VERB ARGS" for the next frame:
//   key NAME        the key goes down this frame and up the next ("space", "a", "return", "[5]")
//   hold NAME       the key goes down and stays down;  release NAME  lets it go
//   type TEXT       characters typed this frame (\n is enter, \b is backspace)
//   mouse X Y       the mouse moves to X, Y in screen pixels from the top left, as GUI counts
//   click [BUTTON]  the mouse button (0 if not given) goes down this frame and up the next
//   axis NAME VALUE an axis such as "Mouse X" reads VALUE until set again
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly SortedDictionary<int, List<string>> script = new SortedDictionary<int, List<string>>();
        static readonly List<string> next = new List<string>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), tapped = new HashSet<string>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], clicked = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;

        public static Vector3 mousePosition { get { return mouse; } }
        public static string inputString { get; private set; } = "";
        public static bool anyKeyDown { get { return down.Count > 0 || Array.IndexOf(buttonsDown, true) >= 0; } }

        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString().ToLowerInvariant()); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetButtonDown(string name) { return name == "Fire1" ? buttonsDown[0] : down.Contains(name); }

        public static float GetAxis(string name)
        {
            float value;
            if (axes.TryGetValue(name, out value)) return value;
            if (name == "Horizontal") return (held.Contains("right") || held.Contains("d") ? 1f : 0f) - (held.Contains("left") || held.Contains("a") ? 1f : 0f);
            if (name == "Vertical") return (held.Contains("up") || held.Contains("w") ? 1f : 0f) - (held.Contains("down") || held.Contains("s") ? 1f : 0f);
            return 0f;
        }

        /// <summary>Queues one event for the next frame.</summary>
        public static void QueueEvent(string evt) { next.Add(evt); }

        /// <summary>Reads a script of "FRAME VERB ARGS" lines; '#' starts a comment line.</summary>
        public static void LoadScript(TextReader reader)
        {
            for (string line; (line = reader.ReadLine()) != null;)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(new[] { ' ' }, 2);
                int frame = int.Parse(parts[0], CultureInfo.InvariantCulture);
                if (!script.ContainsKey(frame)) script[frame] = new List<string>();
                script[frame].Add(parts.Length > 1 ? parts[1] : "");
            }
        }

        /// <summary>Forgets every key, button and queued event.</summary>
        public static void Reset()
        {
            script.Clear(); next.Clear(); held.Clear(); down.Clear(); tapped.Clear(); axes.Clear();
            Array.Clear(buttons, 0, 3); Array.Clear(buttonsDown, 0, 3); Array.Clear(clicked, 0, 3);
            inputString = "";
        }

        internal static void BeginFrame()
        {
            foreach (string k in tapped) held.Remove(k);
            tapped.Clear();
            down.Clear();
            for (int b = 0; b < 3; b++) { if (clicked[b]) buttons[b] = false; clicked[b] = false; buttonsDown[b] = false; }
            inputString = "";
            List<string> events = new List<string>(next);
            next.Clear();
            if (script.TryGetValue(PlayerLoop.frameCount, out List<string> due)) { events.AddRange(due); script.Remove(PlayerLoop.frameCount); }
            foreach (string e in events) Apply(e);
        }

        static void Apply(string evt)
        {
            string[] p = evt.Split(new[] { ' ' }, 2);
            string arg = p.Length > 1 ? p[1] : "";
            switch (p[0])
            {
                case "key": if (held.Add(arg)) down.Add(arg); tapped.Add(arg); break;
                case "hold": if (held.Add(arg)) down.Add(arg); break;
                case "release": held.Remove(arg); break;
                case "type": inputString += arg.Replace("\\n", "\n").Replace("\\b", "\b"); break;
                case "mouse":
                    string[] xy = arg.Split(' ');
                    mouse = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), Screen.height - float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
                    break;
                case "click":
                    int b = arg.Length > 0 ? int.Parse(arg, CultureInfo.InvariantCulture) : 0;
                    buttons[b] = buttonsDown[b] = clicked[b] = true;
                    break;
                case "axis":
                    int at = arg.LastIndexOf(' ');
                    axes[arg.Substring(0, at)] = float.Parse(arg.Substring(at + 1), CultureInfo.InvariantCulture);
                    break;
                default: throw new FormatException("unknown input event: " + evt);
            }
        }
    }
}
