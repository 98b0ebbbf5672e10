// Stand-in for the Unity engine's physics: colliders as world-space boxes, ray casts against them,
// a character controller that slides until a box stops it, a plain rigid-body step and trigger events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bouncyness { get; set; }
    }

    public class Collider : Component
    {
        PhysicMaterial physicMaterial;

        public PhysicMaterial material
        {
            get { return physicMaterial ?? (physicMaterial = new PhysicMaterial()); }
            set { physicMaterial = value; }
        }
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // World-space axis-aligned box around the collider's local shape.
        public Bounds bounds { get { return Physics.WorldBounds(transform, LocalPoints()); } }

        internal virtual IEnumerable<Vector3> LocalPoints() { yield break; }

        // Convex shapes are not hit from inside; a non-convex mesh is (its box stands for walls and floor).
        internal virtual bool hitFromInside { get { return false; } }

        internal static IEnumerable<Vector3> Box(Vector3 center, Vector3 half)
        {
            for (int i = 0; i < 8; i++)
                yield return center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override IEnumerable<Vector3> LocalPoints() { return Box(center, size * 0.5f); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Ray casts and contacts use this cube around the sphere, so a ray passing near a corner
        /// hits it where Unity's round sphere would be missed.
        /// </summary>
        internal override IEnumerable<Vector3> LocalPoints() { return Box(center, Vector3.one * radius); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The capsule always stands along local Y, while Unity's CapsuleCollider can also lie
        /// along X or Z through its direction setting.
        /// </summary>
        internal override IEnumerable<Vector3> LocalPoints() { return Box(center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius)); }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
        internal override bool hitFromInside { get { return !convex; } }

        internal override IEnumerable<Vector3> LocalPoints()
        {
            Mesh m = sharedMesh;
            if (m == null) { MeshFilter f = GetComponent<MeshFilter>(); if (f != null) m = f.mesh; }
            return m != null ? m.verts : new Vector3[0];
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        internal override IEnumerable<Vector3> LocalPoints() { return Box(center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius)); }

        // Moves sideways, then up or down; a collider in the way stops that part of the move at its
        // surface, sets the flag and calls OnControllerColliderHit on this object's scripts.
        public CollisionFlags Move(Vector3 motion)
        {
            // Unity sweeps the whole capsule and applies step offset, slope limit and skin width,
            // but each part of the move here casts a single ray from the box center, so obstacles
            // beside that line are not seen.
            Bounds b = bounds;
            Vector3 c = b.center, e = b.extents;
            CollisionFlags flags = CollisionFlags.None;
            RaycastHit hit;

            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            float len = side.magnitude, r = Math.Max(e.x, e.z);
            if (len > 0f && Physics.Cast(c, side, len + r, -1, this, out hit))
            {
                side = side / len * Math.Max(0f, hit.distance - r);
                flags |= CollisionFlags.Sides;
                Report(hit, motion);
            }

            Vector3 vertical = new Vector3(0f, motion.y, 0f);
            if (motion.y != 0f && Physics.Cast(c + side, vertical, Math.Abs(motion.y) + e.y, -1, this, out hit))
            {
                vertical.y = Math.Sign(motion.y) * Math.Max(0f, hit.distance - e.y);
                flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                Report(hit, motion);
            }

            transform.position = transform.position + side + vertical;
            velocity = Time.deltaTime > 0f ? (side + vertical) / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        void Report(RaycastHit hit, Vector3 motion)
        {
            Physics.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit
            {
                collider = hit.collider, point = hit.point, normal = hit.normal, moveDirection = motion.normalized
            });
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        // Colliders here are boxes without triangles, so there is no second UV set to read: zero, as
        // Unity gives for a hit on a collider that is not a mesh.
        public Vector2 textureCoord2 { get; internal set; }
    }

    public class Rigidbody : Component
    {
        internal Collider touching;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        // Forces act for one step, as ForceMode.Force does in a fixed update.
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        /// <summary>
        /// Torque is divided by mass rather than by an inertia tensor as in Unity, so the body's
        /// shape and size do not change how fast it spins up.
        /// </summary>
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.deltaTime; }

        // Pushes away from the point, falling off linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float d = away.magnitude;
            if (explosionRadius > 0f && d > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - d / explosionRadius : 1f;
            AddForce((d > 0f ? away / d : Vector3.up) * explosionForce * scale);
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);    // all but "Ignore Raycast"
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold { get; set; } = 2f;
        /// <summary>
        /// This value is only stored; no step here reads it.
        /// </summary>
        public static int solverIterationCount { get; set; } = 7;

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Cast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, null, out hitInfo);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Cast(origin, direction, distance, DefaultRaycastLayers, null, out hitInfo);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask, null, out hitInfo);
        }

        // Nearest hit among the colliders of active scene objects on the mask's layers. A moving
        // collider (mover) skips colliders of its own object, triggers and pairs told to ignore each other.
        internal static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, Collider mover, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            foreach (GameObject go in PlayerLoop.gameObjects)
            {
                if (!go.inScene || !go.active || (layerMask & (1 << go.layer)) == 0) continue;
                if (mover != null && go == mover.gameObject) continue;
                foreach (Component comp in go.components)
                {
                    if (!(comp is Collider c) || c.destroyed) continue;
                    if (mover != null && (c.isTrigger || ignored.Contains((mover, c)))) continue;
                    if (HitBox(c.bounds, origin, d, c.hitFromInside, out float t, out Vector3 n) && t <= distance && (!found || t < hit.distance))
                    {
                        hit = new RaycastHit { collider = c, point = origin + d * t, normal = n, distance = t };
                        found = true;
                    }
                }
            }
            return found;
        }

        // Slab test of a ray (unit direction) against a box: distance and face normal of the entry,
        // or of the exit when the ray starts inside and fromInside is set.
        static bool HitBox(Bounds b, Vector3 o, Vector3 d, bool fromInside, out float dist, out Vector3 normal)
        {
            dist = 0f;
            normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int inAxis = 0, outAxis = 0;
            Vector3 lo = b.min, hi = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < Axis(lo, i) || oi > Axis(hi, i)) return false;
                    continue;
                }
                float t1 = (Axis(lo, i) - oi) / di, t2 = (Axis(hi, i) - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; inAxis = i; }
                if (t2 < tmax) { tmax = t2; outAxis = i; }
            }
            if (tmin > tmax || tmax < 0f) return false;
            int axis;
            if (tmin >= 0f) { dist = tmin; axis = inAxis; }
            else if (fromInside) { dist = tmax; axis = outAxis; }
            else return false;
            float sign = Axis(d, axis) > 0f ? -1f : 1f;
            normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        internal static Bounds WorldBounds(Transform t, IEnumerable<Vector3> localPoints)
        {
            bool any = false;
            Vector3 lo = Vector3.zero, hi = Vector3.zero;
            foreach (Vector3 p in localPoints)
            {
                Vector3 w = t.TransformPoint(p);
                lo = any ? new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z)) : w;
                hi = any ? new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z)) : w;
                any = true;
            }
            return any ? new Bounds((lo + hi) * 0.5f, hi - lo) : new Bounds(t.position, Vector3.zero);
        }

        // Calls the script method (with the argument, or with none) on every enabled script of the object.
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                // Disabled scripts are skipped here, while Unity also delivers collision and
                // trigger messages to disabled scripts.
                if (!(c is MonoBehaviour mb) || !mb.enabled || c.destroyed) continue;
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo m = c.GetType().GetMethod(method, all, null, new[] { arg.GetType() }, null);
                if (m != null) m.Invoke(c, new[] { arg });
                else c.GetType().GetMethod(method, all, null, Type.EmptyTypes, null)?.Invoke(c, null);
            }
        }

        /// <summary>One physics step for the player loop: gravity, drag and spin on each free rigid body of
        /// the scene; a body with a collider stops at (or bounces off) the first collider in its path, and
        /// both objects get OnCollisionEnter when a contact begins.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in PlayerLoop.gameObjects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || !go.inScene || !go.active) continue;
                Vector3 v = body.velocity;
                if (body.useGravity) v += gravity * dt;
                v *= 1f / (1f + body.drag * dt);
                Vector3 step = v * dt;
                // Only the object's first collider is swept, while a Unity body also carries its
                // further colliders and those on child objects.
                Collider own = go.GetComponent<Collider>();
                Collider touched = null;
                if (own != null && !own.isTrigger && step != Vector3.zero)
                {
                    Bounds b = own.bounds;
                    Vector3 dir = step.normalized, e = b.extents;
                    float reach = Math.Abs(dir.x) * e.x + Math.Abs(dir.y) * e.y + Math.Abs(dir.z) * e.z;
                    if (Cast(b.center, dir, step.magnitude + reach, -1, own, out RaycastHit hit))
                    {
                        touched = hit.collider;
                        step = dir * Math.Max(0f, hit.distance - reach);
                        float into = Vector3.Dot(v, hit.normal);
                        float bounce = (own.material.bouncyness + hit.collider.material.bouncyness) * 0.5f;
                        Vector3 before = v;
                        // Only this body's velocity changes, and the object hit is not pushed,
                        // whereas Unity would share momentum between two rigid bodies.
                        // OnCollisionStay and OnCollisionExit are never sent.
                        if (into < 0f) v -= hit.normal * into * (-into > bounceThreshold ? 1f + bounce : 1f);
                        if (touched != body.touching)
                        {
                            ContactPoint[] contacts = { new ContactPoint { point = hit.point } };
                            // relativeVelocity is this body's velocity before the hit and ignores
                            // the other object's motion, whereas Unity subtracts the two bodies'
                            // velocities.
                            Send(go, "OnCollisionEnter", new Collision { gameObject = touched.gameObject, contacts = contacts, relativeVelocity = before });
                            Send(touched.gameObject, "OnCollisionEnter", new Collision { gameObject = go, contacts = contacts, relativeVelocity = -before });
                        }
                    }
                }
                body.touching = touched;
                go.transform.position = go.transform.position + step;
                body.velocity = v;
                Vector3 w = body.angularVelocity * (1f / (1f + body.angularDrag * dt));
                body.angularVelocity = w;
                if (!body.freezeRotation && w != Vector3.zero)
                    go.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * go.transform.rotation;
            }
            Triggers();
        }

        // A trigger and another collider of another object whose boxes begin (or stop) overlapping, one of
        // the two on a rigid body or a character controller: both objects get OnTriggerEnter (OnTriggerExit)
        // with the other's collider. A pair whose collider is gone, or whose object was deactivated, is
        // dropped without an exit, as in Unity.
        static void Triggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in PlayerLoop.gameObjects)
                if (go.inScene && go.active)
                    foreach (Component c in go.components) if (c is Collider col && !c.destroyed) live.Add(col);
            Bounds[] box = live.ConvertAll(c => c.bounds).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Overlap of the world boxes stands in for overlap of the real shapes, and
                    // OnTriggerStay is never sent.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (Moves(a) || Moves(b)) && Overlap(box[i], box[j]))
                        now.Add((a, b));
                }
            HashSet<Collider> alive = new HashSet<Collider>(live);
            List<(Collider, Collider, string)> events = new List<(Collider, Collider, string)>();
            foreach ((Collider a, Collider b) in now) if (!overlapping.Contains((a, b))) events.Add((a, b, "OnTriggerEnter"));
            foreach ((Collider a, Collider b) in overlapping)
                if (!now.Contains((a, b)) && alive.Contains(a) && alive.Contains(b)) events.Add((a, b, "OnTriggerExit"));
            overlapping = now;
            foreach ((Collider a, Collider b, string method) in events)
            {
                Send(a.gameObject, method, b);
                Send(b.gameObject, method, a);
            }
        }

        static bool Moves(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
            return alo.x <= bhi.x && blo.x <= ahi.x && alo.y <= bhi.y && blo.y <= ahi.y && alo.z <= bhi.z && blo.z <= ahi.z;
        }
    }
}
