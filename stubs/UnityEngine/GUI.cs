// Stand-in for the Unity engine's immediate-mode GUI and legacy GUI elements: nothing is drawn;
// buttons answer the mouse and text fields take the typed characters from Input. With echo set
// (the start's --show), each frame whose labels, fields and buttons differ from the last frame's
// is printed: "[frame N] label | {field} | [button]".
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Font : Object { }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public Font font { get; set; }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public sealed class GUISettings
    {
        public Color cursorColor { get; set; } = Color.white;
        public float cursorFlashSpeed { get; set; } = -1f;
    }

    public sealed class GUISkin : Object
    {
        public GUISettings settings { get; } = new GUISettings();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool echo;
        static List<string> drawn = new List<string>(), shown = new List<string>();

        /// <summary>What OnGUI drew in the last frame, in the form echo prints.</summary>
        public static string lastFrame { get { return string.Join(" | ", shown); } }

        static void Drawn(string text) { drawn.Add(text.Replace("\n", " / ")); }

        internal static void EndFrame()
        {
            if (echo && !drawn.SequenceEqual(shown)) System.Console.WriteLine("[frame " + PlayerLoop.frameCount + "] " + string.Join(" | ", drawn));
            shown = drawn;
            drawn = new List<string>();
        }

        public static void Label(Rect position, string text, GUIStyle style) { Drawn(text); }
        public static void Box(Rect position, string text, GUIStyle style) { Drawn(text); }

        // True when the left button went down this frame over the button (GUI y runs down from the top).
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn("[" + text + "]");
            return Clicked(position);
        }

        static bool Clicked(Rect position)
        {
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector3(m.x, Screen.height - m.y, 0f));
        }

        // The field clicked last has the keyboard; until one is clicked, every field takes the keys.
        internal static Rect? focused;

        // The text with this frame's typed characters applied: backspace deletes, returns are ignored.
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            if (Clicked(position)) focused = position;
            StringBuilder sb = new StringBuilder(text ?? "");
            if (focused == null || focused.Value.Equals(position)) foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (sb.Length > 0) sb.Length--; }
                else if (c != '\n' && c != '\r') sb.Append(c);
            }
            Drawn("{" + sb + "}");
            return sb.ToString();
        }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Vector2 pixelOffset { get; set; }
        public Material material { get; set; } = new Material(Material.DiffuseSource);   // the font's material
        public TextAnchor anchor { get; set; }
        public Font font { get; set; }
    }

    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }
}
