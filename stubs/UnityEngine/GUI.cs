// Stand-in for the Unity engine's immediate-mode GUI and legacy GUI elements: nothing is drawn;
// buttons answer the mouse and text fields take the typed characters from Input.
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

        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text, GUIStyle style) { }

        // True when the left button went down this frame over the button (GUI y runs down from the top).
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector3(m.x, Screen.height - m.y, 0f));
        }

        // The text with this frame's typed characters applied: backspace deletes, returns are ignored.
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            StringBuilder sb = new StringBuilder(text ?? "");
            foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (sb.Length > 0) sb.Length--; }
                else if (c != '\n' && c != '\r') sb.Append(c);
            }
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
