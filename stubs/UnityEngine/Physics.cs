// Stand-in for Unity's physics (engine stand-in, not Unity's code): Rigidbody motion each frame and
// trigger overlaps of sphere and box colliders (OnTriggerEnter/OnTriggerExit); no solid collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Step moves each active, non-kinematic Rigidbody by gravity, velocity, drag and spin.
    /// It then calls Triggers, which bounds each enabled sphere and box collider, sweeps along x
    /// for overlapping pairs and keys each pair by both instance IDs. The result is compared with
    /// the previous frame's touching map, and exit and then enter messages go to both sides.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        static Vector3 Change(Vector3 f, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        /// <summary>
        /// Torque is divided by mass here, where Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
        public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));

        /// <summary>Applied as a force; the torque it would make is left out.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force, ForceMode.Force);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
    }

    public class Collider : Component
    {
        bool enabledField = true;
        public bool isTrigger;

        public bool enabled { get => enabledField; set => enabledField = value; }

        /// <summary>The nearest Rigidbody on this GameObject or a parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.parentField)
                    foreach (var c in t.go.comps)
                        if (c is Rigidbody rb && !rb.destroyed) return rb;
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    /// <summary>Gravity and the per-frame step: bodies move, then trigger pairs are found.</summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        struct Shape
        {
            public Collider c;
            public Rigidbody rb;
            public bool sphere;
            public Vector3 center, min, max;
            public float radius;
        }

        static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();
        static readonly List<Shape> shapes = new List<Shape>();

        internal static void Reset()
        {
            touching = new Dictionary<long, (Collider, Collider)>();
            gravity = new Vector3(0, -9.81f, 0);
        }

        internal static void Step()
        {
            // One step of the frame's deltaTime runs per call, where Unity integrates in fixed
            // steps of fixedDeltaTime.
            float dt = Time.deltaTime;
            foreach (var rb in Engine.rigidbodies.ToArray())
            {
                if (rb.destroyed || rb.isKinematic || !rb.go.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var tf = rb.transform;
                if (rb.velocity.sqrMagnitude > 0f) tf.position += rb.velocity * dt;
                rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
                float w = rb.angularVelocity.magnitude;
                if (w > 0f)
                {
                    tf.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity / w) * tf.rotation;
                    rb.angularVelocity *= Math.Max(0f, 1f - rb.angularDrag * dt);
                }
            }
            Triggers();
        }

        static void Triggers()
        {
            shapes.Clear();
            foreach (var c in Engine.colliders)
            {
                if (c.destroyed || !c.enabled || !c.go.activeInHierarchy) continue;
                var s = new Shape { c = c, rb = c.attachedRigidbody };
                var tf = c.transform;
                Vector3 ls = tf.lossyScale;
                ls = new Vector3(Math.Abs(ls.x), Math.Abs(ls.y), Math.Abs(ls.z));
                if (c is SphereCollider sc)
                {
                    s.sphere = true;
                    s.center = tf.TransformPoint(sc.center);
                    s.radius = sc.radius * Math.Max(ls.x, Math.Max(ls.y, ls.z));
                    var r = new Vector3(s.radius, s.radius, s.radius);
                    s.min = s.center - r;
                    s.max = s.center + r;
                }
                else if (c is BoxCollider bc)
                {
                    // Axis-aligned box around the rotated box.
                    s.center = tf.TransformPoint(bc.center);
                    Vector3 h = Vector3.Scale(bc.size * 0.5f, ls);
                    Quaternion q = tf.rotation;
                    Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
                    var e = new Vector3(
                        Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                        Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                        Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                    s.min = s.center - e;
                    s.max = s.center + e;
                }
                else continue;
                shapes.Add(s);
            }
            // Sweep along x: only pairs whose x ranges overlap are tested.
            shapes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
            var now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= a.max.x; j++)
                {
                    var b = shapes[j];
                    // Unlike Unity, neither collider needs a Rigidbody, so two static colliders
                    // with a trigger among them still get enter and exit messages.
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if (ReferenceEquals(a.c.go, b.c.go)) continue;
                    if (!(a.rb is null) && ReferenceEquals(a.rb, b.rb)) continue;
                    if (a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    if (!Overlap(a, b)) continue;
                    int ia = a.c.GetInstanceID(), ib = b.c.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    now[key] = ia < ib ? (a.c, b.c) : (b.c, a.c);
                }
            }
            var old = touching;
            touching = now;
            foreach (var kv in old)
            {
                if (now.ContainsKey(kv.Key)) continue;
                Engine.SendToScripts(kv.Value.a.go, m => m.OnTriggerExit, kv.Value.b);
                Engine.SendToScripts(kv.Value.b.go, m => m.OnTriggerExit, kv.Value.a);
            }
            foreach (var kv in now)
            {
                if (old.ContainsKey(kv.Key)) continue;
                Engine.SendToScripts(kv.Value.Item1.go, m => m.OnTriggerEnter, kv.Value.Item2);
                Engine.SendToScripts(kv.Value.Item2.go, m => m.OnTriggerEnter, kv.Value.Item1);
            }
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.sphere && b.sphere)
            {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude <= r * r;
            }
            if (a.sphere) return SphereBox(a, b);
            if (b.sphere) return SphereBox(b, a);
            // Rotated boxes are compared by their axis-aligned bounds, so they can count as
            // touching where Unity's exact test finds no overlap.
            return true; // box against box: the bounds test already passed
        }

        static bool SphereBox(Shape s, Shape box)
        {
            var p = new Vector3(
                Mathf.Clamp(s.center.x, box.min.x, box.max.x),
                Mathf.Clamp(s.center.y, box.min.y, box.max.y),
                Mathf.Clamp(s.center.z, box.min.z, box.max.z));
            return (p - s.center).sqrMagnitude <= s.radius * s.radius;
        }
    }
}
