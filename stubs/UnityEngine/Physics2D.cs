// Stand-in for Unity's 2D physics, not a real engine: bodies integrate gravity, forces, drag and
// velocity each fixed step; a DistanceJoint2D keeps its body within `distance` of the connected
// body (the rope); colliders are circles and axis-aligned boxes in world space, and a trigger
// overlap starting or ending sends OnTriggerEnter2D / OnTriggerExit2D to both objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        [NonSerialized] Vector2 force;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f; else force += f;
        }

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + force) * dt;
                velocity *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    /// <summary>
    /// The joint only pulls the bodies together when they are farther apart than distance, as Unity
    /// does with maxDistanceOnly on; Unity's default keeps the distance fixed in both directions.
    /// enableCollision has no effect here.
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float distance = 1f;
        public bool enableCollision;
    }

    public struct ContactFilter2D { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }

        internal Vector2 center => transform.TransformPoint(offset);
        internal abstract Vector2 halfSize { get; }
        internal virtual bool isCircle => false;
        internal bool active => enabled && !destroyed && gameObject.activeInHierarchy;

        public Bounds bounds => new Bounds(center, new Vector3(halfSize.x * 2, halfSize.y * 2, 0));

        /// <summary>
        /// Tests the colliders' current geometry at call time, whereas Unity answers from the
        /// contacts found in the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => other != null && active && other.active && Physics2D.Overlap(this, other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 halfSize => new Vector2(worldRadius, worldRadius);
        internal override bool isCircle => true;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 halfSize { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    /// <summary>Tested as its bounding box.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        internal override Vector2 halfSize { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching = new HashSet<(Collider2D, Collider2D)>();

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ca = a.center, cb = b.center, ha = a.halfSize, hb = b.halfSize;
            if (a.isCircle && b.isCircle) return (ca - cb).magnitude < ha.x + hb.x;
            if (a.isCircle || b.isCircle)
            {
                var (circle, cc, r, box, hbox) = a.isCircle ? (a, ca, ha.x, b, hb) : (b, cb, hb.x, a, ha);
                var boxCenter = a.isCircle ? cb : ca;
                var nearest = new Vector2(Mathf.Clamp(cc.x, boxCenter.x - hbox.x, boxCenter.x + hbox.x), Mathf.Clamp(cc.y, boxCenter.y - hbox.y, boxCenter.y + hbox.y));
                return (nearest - cc).magnitude < r;
            }
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        static bool SameBody(Collider2D a, Collider2D b)
        {
            var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
            return ra != null ? ra == rb : a.gameObject == b.gameObject;
        }

        static List<Collider2D> Colliders() => Engine.physics.OfType<Collider2D>().Where(c => c.active).ToList();

        /// <summary>
        /// The filter is ignored, and every active collider on another body is returned, triggers
        /// included, whereas Unity applies the filter's settings.
        /// </summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in Colliders())
            {
                if (n >= results.Length) break;
                if (c != collider && !SameBody(c, collider) && Overlap(c, collider)) results[n++] = c;
            }
            return n;
        }

        static void Message(Collider2D to, string message, Collider2D other)
        {
            foreach (var mb in to.gameObject.GetComponents<MonoBehaviour>())
                if (!mb.destroyed) Engine.Call(mb, message, other);
        }

        internal static void Step(float dt)
        {
            var bodies = Engine.physics.OfType<Rigidbody2D>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList();
            foreach (var b in bodies) b.Integrate(dt);
            var joints = Engine.physics.OfType<DistanceJoint2D>().Where(j => j.isActiveAndEnabled && !j.destroyed).ToList();
            for (int iteration = 0; iteration < 8; iteration++)
                foreach (var j in joints) Solve(j);

            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    var a = colliders[i]; var b = colliders[k];
                    if (!a.isTrigger && !b.isTrigger || SameBody(a, b)) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (Overlap(a, b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            // Only enter and exit messages are sent, whereas Unity also sends OnTriggerStay2D for
            // each pair that is still overlapping.
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            // Pairs in which a collider has gone inactive are dropped without an exit message,
            // whereas Unity by default still sends OnTriggerExit2D when a collider is disabled or
            // destroyed.
            var exited = touching.Where(p => !now.Contains(p) && p.Item1.active && p.Item2.active).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (!a.active || !b.active) continue;
                Message(a, "OnTriggerEnter2D", b);
                Message(b, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in exited)
            {
                Message(a, "OnTriggerExit2D", b);
                Message(b, "OnTriggerExit2D", a);
            }
        }

        static void Solve(DistanceJoint2D j)
        {
            var body = j.GetComponent<Rigidbody2D>();
            if (body == null || j.connectedBody == null) return;
            var other = j.connectedBody;
            float wa = body.bodyType == RigidbodyType2D.Dynamic ? 1 : 0, wb = other.bodyType == RigidbodyType2D.Dynamic ? 1 : 0;
            if (wa + wb == 0) return;
            Vector2 pa = body.transform.position, pb = other.transform.position;
            var d = pa - pb;
            float len = d.magnitude;
            if (len <= j.distance || len < 1e-6f) return;
            var dir = d / len;
            float corr = len - j.distance;
            body.position = pa - dir * (corr * wa / (wa + wb));
            other.position = pb + dir * (corr * wb / (wa + wb));
            float outward = Vector2.Dot(body.velocity - other.velocity, dir);
            if (outward > 0)
            {
                if (wa > 0) body.velocity -= dir * (outward * wa / (wa + wb));
                if (wb > 0) other.velocity += dir * (outward * wb / (wa + wb));
            }
        }
    }
}
