// Stand-in for the Unity engine's API: Bounds (axis-aligned box by center and extents).
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        /// <summary>
        /// Read-only here, while Unity also lets size, min and max be set.
        /// </summary>
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public void Encapsulate(Bounds b)
        {
            Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
            lo = new Vector3(Math.Min(lo.x, blo.x), Math.Min(lo.y, blo.y), Math.Min(lo.z, blo.z));
            hi = new Vector3(Math.Max(hi.x, bhi.x), Math.Max(hi.y, bhi.y), Math.Max(hi.z, bhi.z));
            extents = (hi - lo) * 0.5f;
            center = lo + extents;
        }

        public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }

        public override bool Equals(object o) => o is Bounds b && center.Equals(b.center) && extents.Equals(b.extents);
        public override int GetHashCode() => center.GetHashCode() ^ (extents.GetHashCode() << 2);
        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }
}
