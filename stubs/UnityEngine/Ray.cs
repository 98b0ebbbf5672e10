// Stand-in for the Unity engine's API: Ray (origin and unit direction).
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }
}
