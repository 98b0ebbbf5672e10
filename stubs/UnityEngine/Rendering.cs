// Stand-in for the Unity engine's rendering: shaders, materials, meshes, renderers, cameras,
// lights, projectors and GL keep their settings and values; nothing is drawn headless.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        internal static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();
        internal readonly HashSet<string> properties = new HashSet<string>();

        Shader() { }
        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            // Any name yields a shader, made and cached on first request, unlike Unity, where
            // Shader.Find returns null for a shader it cannot find.
            if (!loaded.TryGetValue(name, out Shader s)) loaded[name] = s = new Shader(name);
            return s;
        }

        // A shader from ShaderLab source: its name and the properties its Properties block declares.
        internal static Shader FromSource(string source)
        {
            Match m = Regex.Match(source, "Shader\\s+\"([^\"]*)\"");
            Shader s = Find(m.Success ? m.Groups[1].Value : "");
            foreach (Match p in Regex.Matches(source, "(\\w+)\\s*\\(\\s*\"[^\"]*\"\\s*,\\s*(?:Color|Float|Range|2D|Rect|Cube|Vector)\\b"))
                s.properties.Add(p.Groups[1].Value);
            return s;
        }

        public static void SetGlobalFloat(string propertyName, float value) { globalFloats[propertyName] = value; }
        public static void SetGlobalTexture(string propertyName, Texture tex) { globalTextures[propertyName] = tex; }
    }

    public class Material : Object
    {
        internal Renderer owner;      // the renderer whose own instance this is
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        internal const string DiffuseSource = "Shader \"Diffuse\" { Properties { _Color (\"Main Color\", Color) = (1,1,1,1) _MainTex (\"Base (RGB)\", 2D) = \"white\" {} } }";

        Material() : this(DiffuseSource) { }     // for the asset loader
        public Material(string contents) { shader = Shader.FromSource(contents); }
        public Material(Shader shader) { this.shader = shader; }

        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        // An unset colour reads white, the default of the usual colour properties.
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(0f, 0f); }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f); }

        // Declared by the shader, or given a value on this material.
        public bool HasProperty(string propertyName)
        {
            return (shader != null && shader.properties.Contains(propertyName)) || colors.ContainsKey(propertyName)
                || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
        }

        /// <summary>
        /// Always reports success and activates nothing, unlike Unity, which sets the pass up for
        /// drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
        internal Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        Mesh filterMesh;
        public Mesh mesh { get { return filterMesh ?? (filterMesh = new Mesh()); } set { filterMesh = value; } }
    }

    public class Renderer : Component
    {
        Material assigned;

        // As in Unity, reading gives this renderer its own copy of a material it shares with others
        // (for instance after Instantiate). With none assigned it reads a default diffuse material.
        public Material material
        {
            get
            {
                if (assigned == null) assigned = new Material(Material.DiffuseSource) { owner = this };
                else if (assigned.owner != this) assigned = new Material(assigned) { owner = this };
                return assigned;
            }
            set { assigned = value; }
        }

        public Bounds bounds
        {
            get
            {
                SkinnedMeshRenderer skin = this as SkinnedMeshRenderer;
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh m = skin != null ? skin.sharedMesh : filter != null ? filter.mesh : null;
                return Physics.WorldBounds(transform, m != null ? m.verts : new Vector3[0]);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Camera : Behaviour
    {
        float? customAspect;

        // The first enabled camera on an active object of the scene (there are no tags to tell
        // the "MainCamera" apart).
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.gameObjects)
                {
                    if (!go.inScene || !go.active) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public float orthographicSize { get; set; } = 100f;
        public float depth { get; set; }

        // Width over height of the camera's part of the screen, unless set.
        public float aspect
        {
            get
            {
                if (customAspect.HasValue) return customAspect.Value;
                float ph = Screen.height * rect.height;
                return ph > 0f ? Screen.width * rect.width / ph : 1f;
            }
            set { customAspect = value; }
        }
        public void ResetAspect() { customAspect = null; }

        // World to camera space, which looks down -z as in OpenGL.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(transform.rotation);
                Vector3 r = inv * Vector3.right, u = inv * Vector3.up, f = inv * Vector3.forward, t = inv * -transform.position;
                return new Matrix4x4
                {
                    m00 = r.x, m01 = u.x, m02 = f.x, m03 = t.x,
                    m10 = r.y, m11 = u.y, m12 = f.y, m13 = t.y,
                    m20 = -r.z, m21 = -u.z, m22 = -f.z, m23 = -t.z,
                    m33 = 1f
                };
            }
        }

        // The ray from the near plane through a viewport point (0..1 across, 0..1 up).
        public Ray ViewportPointToRay(Vector3 position)
        {
            float sx = 2f * position.x - 1f, sy = 2f * position.y - 1f;
            Transform t = transform;
            if (orthographic)
            {
                Vector3 o = t.position + t.TransformDirection(new Vector3(sx * orthographicSize * aspect, sy * orthographicSize, nearClipPlane));
                return new Ray(o, t.TransformDirection(Vector3.forward));
            }
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = t.TransformDirection(new Vector3(sx * tan * aspect, sy * tan, 1f));
            return new Ray(t.position + dir * nearClipPlane, dir);
        }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float range { get; set; } = 10f;
        public int cullingMask { get; set; } = -1;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public bool isOrthoGraphic { get; set; }
        public float orthoGraphicSize { get; set; } = 10f;
        public int ignoreLayers { get; set; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    // Immediate-mode drawing: only the model-view matrix and its stack are kept.
    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLE_STRIP = 5;
        static readonly Stack<Matrix4x4> saved = new Stack<Matrix4x4>();

        public static Matrix4x4 modelview { get; set; } = new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public static void PushMatrix() { saved.Push(modelview); }
        public static void PopMatrix() { if (saved.Count > 0) modelview = saved.Pop(); }
        public static void LoadPixelMatrix() { }     // sets the projection, which is not kept
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
    }
}
