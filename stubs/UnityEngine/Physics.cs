// Stand-in for the Unity engine (plain physics: Rigidbody, colliders, Collision, Physics): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>
    /// Impulse and Acceleration are missing here; the two values kept match Unity's.
    /// </summary>
    public enum ForceMode { Force = 0, VelocityChange = 2 }

    // Velocity integration only: no collision response, the game's code sets the velocities.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>
        /// Read-only here; Unity's Rigidbody.position can also be set.
        /// </summary>
        public Vector3 position { get { return transform.position; } }
        // Mass 1 at the body's origin.
        public Vector3 worldCenterOfMass { get { return transform.position; } }

        /// <summary>
        /// Both do nothing here, as the centre of mass stays at the transform's position; Unity
        /// recomputes them from the attached colliders.
        /// </summary>
        public void ResetCenterOfMass() { }
        public void ResetInertiaTensor() { }

        internal override void OnAttached() { Physics.bodies.Add(this); }
        internal override void OnRemoved() { Physics.bodies.Remove(this); }

        // Pushes away from the explosion, weaker with distance; nothing beyond the radius. Mass is 1.
        // A Force acts for one fixed step.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            var p = worldCenterOfMass;
            var d = new Vector3(p.x - explosionPosition.x, p.y - explosionPosition.y, p.z - explosionPosition.z);
            float dist = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            d.y += upwardsModifier;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            var n = XMath.Normalize(d);
            if (n.x == 0 && n.y == 0 && n.z == 0) n = new Vector3(0, 1, 0);
            float f = explosionForce * falloff * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1f);
            var v = velocity;
            // The velocity changes at once, so it can be read back straight away; in Unity an
            // added force takes effect in the next physics step.
            velocity = new Vector3(v.x + n.x * f, v.y + n.y * f, v.z + n.z * f);
        }

        internal void Integrate(float dt)
        {
            var v = velocity;
            // Gravity is fixed at 9.81 down y; this stub has no Physics.gravity to change, unlike
            // Unity.
            if (useGravity) v.y -= 9.81f * dt;
            float k = Math.Max(0f, 1f - drag * dt);
            if (float.IsNaN(k)) k = 0f;
            v = new Vector3(v.x * k, v.y * k, v.z * k);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;

            var w = angularVelocity;
            float ka = Math.Max(0f, 1f - angularDrag * dt);
            if (float.IsNaN(ka)) ka = 0f;
            w = new Vector3(w.x * ka, w.y * ka, w.z * ka);
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            float len = (float)Math.Sqrt(w.x * w.x + w.y * w.y + w.z * w.z);
            if (len > maxAngularVelocity && len > 0f) { float s = maxAngularVelocity / len; w = new Vector3(w.x * s, w.y * s, w.z * s); len = maxAngularVelocity; }
            angularVelocity = w;

            var t = transform;
            var p = t.position;
            t.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z + v.z * dt);
            if (len > 0f) t.rotation = XMath.AxisAngle(w, len * dt) * t.rotation;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                WorldBox(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, (min.z + max.z) / 2), new Vector3(max.x - min.x, max.y - min.y, max.z - min.z));
            }
        }

        internal override void OnAttached() { Physics.colliders.Add(this); }
        internal override void OnRemoved() { Physics.colliders.Remove(this); }

        internal virtual void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }

        // World axis-aligned box around a local box (center, half size) of this transform.
        internal void BoxAround(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            var t = transform;
            var c = t.TransformPoint(center);
            var s = t.lossyScale;
            half = new Vector3(Math.Abs(half.x * s.x), Math.Abs(half.y * s.y), Math.Abs(half.z * s.z));
            var q = t.rotation;
            Vector3 ax = XMath.Rotate(q, new Vector3(half.x, 0, 0)), ay = XMath.Rotate(q, new Vector3(0, half.y, 0)), az = XMath.Rotate(q, new Vector3(0, 0, half.z));
            var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = new Vector3(c.x - e.x, c.y - e.y, c.z - e.z);
            max = new Vector3(c.x + e.x, c.y + e.y, c.z + e.z);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            var s = size;
            BoxAround(center, new Vector3(s.x / 2, s.y / 2, s.z / 2), out min, out max);
        }
    }

    public struct ContactPoint
    {
        internal Vector3 p, n;
        public Vector3 point { get { return p; } }
        public Vector3 normal { get { return n; } }
    }

    public class Collision
    {
        internal Collider other;
        internal Vector3 relVel;
        internal ContactPoint[] points;

        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other.gameObject; } }
        public Vector3 relativeVelocity { get { return relVel; } }
        public ContactPoint[] contacts { get { return points; } }
    }

    public static class Physics
    {
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<long> touching = new HashSet<long>(), nowTouching = new HashSet<long>();

        struct Item
        {
            public Collider c;
            public Rigidbody rb;
            public Vector3 min, max;
        }

        static readonly List<Item> items = new List<Item>();

        static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

        internal static void Step(float dt)
        {
            foreach (var rb in bodies.ToArray())
                if (!rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy) rb.Integrate(dt);

            items.Clear();
            foreach (var c in colliders)
            {
                if (!Live(c)) continue;
                var it = new Item { c = c, rb = c.attachedRigidbody };
                c.WorldBox(out it.min, out it.max);
                items.Add(it);
            }
            items.Sort((a, b) => a.min.z.CompareTo(b.min.z));
            nowTouching.Clear();
            var enter = new List<KeyValuePair<Item, Item>>();
            for (int i = 0; i < items.Count; i++)
            {
                var a = items[i];
                for (int j = i + 1; j < items.Count && items[j].min.z <= a.max.z; j++)
                {
                    var b = items[j];
                    if (a.rb == null && b.rb == null || a.rb == b.rb) continue;
                    // Overlap uses world axis-aligned boxes, so a rotated box touches over more
                    // space than its shape; Unity tests the real shapes.
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y) continue;
                    int ia = a.c.GetInstanceID(), ib = b.c.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    nowTouching.Add(key);
                    if (!touching.Contains(key)) enter.Add(new KeyValuePair<Item, Item>(a, b));
                }
            }
            var swap = touching; touching = nowTouching; nowTouching = swap;
            // Only enter messages are sent; a pair that stops touching just leaves the set, with
            // no Stay or Exit messages as Unity sends.
            foreach (var p in enter)
            {
                var a = p.Key; var b = p.Value;
                if (!Live(a.c) || !Live(b.c)) continue;
                if (a.c.isTrigger || b.c.isTrigger)
                {
                    Send(a.c, a.rb, "OnTriggerEnter", b.c);
                    Send(b.c, b.rb, "OnTriggerEnter", a.c);
                }
                else if (a.rb != null && !a.rb.isKinematic || b.rb != null && !b.rb.isKinematic)
                {
                    Send(a.c, a.rb, "OnCollisionEnter", MakeCollision(a, b));
                    Send(b.c, b.rb, "OnCollisionEnter", MakeCollision(b, a));
                }
            }
        }

        // Contact at the centre of the overlap; the normal points out of the other box along the
        // axis of least penetration.
        static Collision MakeCollision(Item self, Item other)
        {
            var lo = new Vector3(Math.Max(self.min.x, other.min.x), Math.Max(self.min.y, other.min.y), Math.Max(self.min.z, other.min.z));
            var hi = new Vector3(Math.Min(self.max.x, other.max.x), Math.Min(self.max.y, other.max.y), Math.Min(self.max.z, other.max.z));
            var d = new Vector3(hi.x - lo.x, hi.y - lo.y, hi.z - lo.z);
            float sx = Math.Sign(self.min.x + self.max.x - other.min.x - other.max.x), sy = Math.Sign(self.min.y + self.max.y - other.min.y - other.max.y), sz = Math.Sign(self.min.z + self.max.z - other.min.z - other.max.z);
            var n = d.x <= d.y && d.x <= d.z ? new Vector3(sx == 0 ? 1 : sx, 0, 0) : d.y <= d.z ? new Vector3(0, sy == 0 ? 1 : sy, 0) : new Vector3(0, 0, sz == 0 ? 1 : sz);
            Vector3 va = self.rb != null ? self.rb.velocity : new Vector3(0, 0, 0), vb = other.rb != null ? other.rb.velocity : new Vector3(0, 0, 0);
            var cp = new ContactPoint { p = new Vector3((lo.x + hi.x) / 2, (lo.y + hi.y) / 2, (lo.z + hi.z) / 2), n = n };
            // Always one contact point here; Unity can report several.
            return new Collision { other = other.c, relVel = new Vector3(va.x - vb.x, va.y - vb.y, va.z - vb.z), points = new[] { cp } };
        }

        // To the scripts of the collider's object and of its rigidbody's object, disabled ones too.
        static void Send(Collider c, Rigidbody rb, string message, object arg)
        {
            c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var result = new List<Collider>();
            foreach (var c in colliders)
            {
                if (!Live(c)) continue;
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float dx = Math.Max(0, Math.Max(min.x - position.x, position.x - max.x));
                float dy = Math.Max(0, Math.Max(min.y - position.y, position.y - max.y));
                float dz = Math.Max(0, Math.Max(min.z - position.z, position.z - max.z));
                // Tested against each collider's world axis-aligned box, so it can return a
                // rotated box whose real shape, as Unity tests it, is out of reach.
                if (dx * dx + dy * dy + dz * dz <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        internal static void Reset()
        {
            bodies.Clear(); colliders.Clear(); touching.Clear(); items.Clear();
        }
    }
}
