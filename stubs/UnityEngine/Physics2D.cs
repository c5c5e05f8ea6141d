// Stand-in for the Unity engine (UnityEngine): 2D colliders (circles and axis-aligned boxes), rays,
// Rigidbody2D moves and the trigger and collision messages sent when two colliders begin to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// The center is the transform position alone: unlike Unity, there is no collider offset,
        /// and radius and box size ignore the transform's scale and rotation.
        /// </summary>
        internal Vector2 center => transform.position;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    /// <summary>
    /// Only the other object is carried; Unity's Collision2D also holds the colliders, rigidbodies,
    /// contacts and relative velocity.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        /// <summary>The other object of the contact.</summary>
        public GameObject gameObject { get; }
    }

    public class Rigidbody2D : Component
    {
        Vector2? next;
        /// <summary>Moves the body at the next fixed step.</summary>
        public void MovePosition(Vector2 position) => next = position;

        internal void Move()
        {
            if (next is Vector2 p) transform.position = new Vector3(p.x, p.y, transform.position.z);
            next = null;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.objects.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        /// <summary>The nearest collider on a layer in the mask that the ray meets within distance;
        /// a ray that starts inside a collider meets it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            Vector2 d = direction.normalized;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float? t = c is CircleCollider2D circle ? RayCircle(origin - c.center, d, circle.radius)
                    : c is BoxCollider2D box ? RayBox(origin - c.center, d, box.size / 2) : null;
                if (t <= distance && (hit.collider is null || t < hit.distance))
                    hit = new RaycastHit2D { collider = c, distance = t.Value };
            }
            return hit;
        }

        static float? RayCircle(Vector2 m, Vector2 d, float r)
        {
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - r * r;
            if (c <= 0) return 0;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return null;
            return -b - Mathf.Sqrt(disc);
        }

        static float? RayBox(Vector2 m, Vector2 d, Vector2 half)
        {
            float near = 0, far = float.MaxValue;
            foreach (var (o, dir, h) in new[] { (m.x, d.x, half.x), (m.y, d.y, half.y) })
            {
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (Math.Abs(o) > h) return null;
                    continue;
                }
                float t1 = (-h - o) / dir, t2 = (h - o) / dir;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : null;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (a.center - b.center).magnitude < ca.radius + cb.radius;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return Math.Abs(a.center.x - b.center.x) < (ba.size.x + bb.size.x) / 2 && Math.Abs(a.center.y - b.center.y) < (ba.size.y + bb.size.y) / 2;
            var circle = (CircleCollider2D)(a is CircleCollider2D ? a : b);
            var boxC = (BoxCollider2D)(a is BoxCollider2D ? a : b);
            Vector2 half = boxC.size / 2, gap = circle.center - boxC.center;
            var nearest = new Vector2(Mathf.Clamp(gap.x, -half.x, half.x), Mathf.Clamp(gap.y, -half.y, half.y));
            return (gap - nearest).magnitude < circle.radius;
        }

        /// <summary>The fixed step's physics: bodies moved, then a message for each overlap that began.</summary>
        internal static void Step()
        {
            foreach (var body in Engine.objects.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
                body.Move();
            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unlike Unity, every pair of live colliders on different objects is tested,
                    // with no Rigidbody2D needed and no layer collision matrix. Only enter
                    // messages go out: there are no stay or exit messages, and overlapping
                    // non-triggers are never pushed apart.
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                        Send(b, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                    }
                }
            touching = now;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            foreach (var mb in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (mb.Running) mb.Send(message, arg);
        }

        internal static void Reset() => touching.Clear();
    }
}
