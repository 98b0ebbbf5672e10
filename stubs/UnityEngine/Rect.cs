// Stand-in for the Unity engine's API: Rect (x, y, width, height; yMin/yMax setters keep the opposite edge).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        float m_X, m_Y, m_Width, m_Height;

        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }

        public float x { get => m_X; set => m_X = value; }
        public float y { get => m_Y; set => m_Y = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public float xMin { get => m_X; set { float old = xMax; m_X = value; m_Width = old - m_X; } }
        public float xMax { get => m_X + m_Width; set => m_Width = value - m_X; }
        public float yMin { get => m_Y; set { float old = yMax; m_Y = value; m_Height = old - m_Y; } }
        public float yMax { get => m_Y + m_Height; set => m_Height = value - m_Y; }

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
        public bool Contains(Vector3 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

        public override bool Equals(object o) => o is Rect r && m_X.Equals(r.m_X) && m_Y.Equals(r.m_Y) && m_Width.Equals(r.m_Width) && m_Height.Equals(r.m_Height);
        public override int GetHashCode() => m_X.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_Y.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
