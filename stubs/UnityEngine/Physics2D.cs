// Stand-in for the Unity engine's 2D physics: axis-aligned boxes, bodies that fall and stop on
// solid colliders (one way where a platform effector is used) and are pushed out of those they
// overlap, overlap queries and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
    }

    public class PlatformEffector2D : Behaviour { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal bool Usable => !destroyed && enabled && gameObject.activeInHierarchy;
        internal virtual Rect Box => new Rect(transform.position.x + offset.x, transform.position.y + offset.y, 0, 0);

        public bool IsTouching(Collider2D other) => Physics2D.IsTouching(this, other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>The box follows its object's position and own scale; rotation is not applied.</summary>
        internal override Rect Box
        {
            get
            {
                Vector3 s = transform.localScale;
                float w = size.x * Math.Abs(s.x), h = size.y * Math.Abs(s.y);
                Vector3 p = transform.position;
                return new Rect(p.x + offset.x * s.x - w / 2, p.y + offset.y * s.y - h / 2, w, h);
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        const float Skin = 0.001f;

        static bool Overlap(Rect a, Rect b) => a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;

        /// <summary>
        /// Touching here is a fresh box overlap test in which shared edges count, unlike Unity,
        /// which answers from the contacts of the last physics step.
        /// </summary>
        public static bool IsTouching(Collider2D a, Collider2D b) => a != null && b != null && a.Usable && b.Usable && Overlap(a.Box, b.Box);

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = -1)
        {
            var hits = new Collider2D[1];
            return OverlapBoxNonAlloc(point, size, angle, hits, layerMask) > 0 ? hits[0] : null;
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = -1)
        {
            // The angle argument is never read, so the query box stays axis-aligned, unlike Unity,
            // which rotates the box by that angle.
            var box = new Rect(point.x - Math.Abs(size.x) / 2, point.y - Math.Abs(size.y) / 2, Math.Abs(size.x), Math.Abs(size.y));
            int n = 0;
            foreach (Collider2D c in colliders)
            {
                if (n >= results.Length) break;
                if (c.Usable && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(box, c.Box)) results[n++] = c;
            }
            return n;
        }

        static bool Solid(Collider2D c, Rigidbody2D body) => c.Usable && !c.isTrigger && c.attachedRigidbody != body;
        static bool OneWay(Collider2D c) => c.usedByEffector && c.GetComponent<PlatformEffector2D>() != null;

        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in colliders)
            {
                Rigidbody2D b = c.Usable ? c.attachedRigidbody : null;
                if (b != null && !bodies.Contains(b)) bodies.Add(b);
            }
            foreach (Rigidbody2D body in bodies) Move(body, dt);
            // Only trigger enter and exit messages follow a step; unlike Unity, no collision or
            // stay message ever reaches a script.
            Triggers();
        }

        static void Move(Rigidbody2D body, float dt)
        {
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) body.velocity.y = 0;
            else body.velocity.y += gravity.y * body.gravityScale * dt;
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) body.velocity.x = 0;

            var own = colliders.FindAll(c => c.Usable && !c.isTrigger && c.attachedRigidbody == body);
            var others = colliders.FindAll(c => Solid(c, body));
            // A box that overlaps a solid is pushed out first, along the axis of least overlap.
            foreach (Collider2D a in own)
                foreach (Collider2D s in others)
                {
                    Rect r = a.Box, o = s.Box;
                    float px = Math.Min(r.xMax - o.xMin, o.xMax - r.xMin), py = Math.Min(r.yMax - o.yMin, o.yMax - r.yMin);
                    if (OneWay(s) || px <= Skin || py <= Skin) continue;
                    if (px < py) { body.transform.position += new Vector3(r.xMin + r.xMax < o.xMin + o.xMax ? -px : px, 0, 0); body.velocity.x = 0; }
                    else { body.transform.position += new Vector3(0, r.yMin + r.yMax < o.yMin + o.yMax ? -py : py, 0); body.velocity.y = 0; }
                }
            float dx = body.velocity.x * dt, dy = body.velocity.y * dt;
            foreach (Collider2D a in own)
            {
                Rect r = a.Box;
                foreach (Collider2D s in others)
                {
                    if (OneWay(s)) continue;
                    Rect o = s.Box;
                    if (r.yMin >= o.yMax - Skin || r.yMax <= o.yMin + Skin) continue;
                    if (dx > 0 && r.xMax <= o.xMin + Skin) dx = Math.Min(dx, o.xMin - r.xMax);
                    if (dx < 0 && r.xMin >= o.xMax - Skin) dx = Math.Max(dx, o.xMax - r.xMin);
                }
            }
            if (dx != body.velocity.x * dt) body.velocity.x = 0;
            body.transform.position += new Vector3(dx, 0, 0);
            foreach (Collider2D a in own)
            {
                Rect r = a.Box;
                foreach (Collider2D s in others)
                {
                    Rect o = s.Box;
                    if (r.xMin >= o.xMax - Skin || r.xMax <= o.xMin + Skin) continue;
                    if (dy < 0 && r.yMin >= o.yMax - Skin) dy = Math.Max(dy, o.yMax - r.yMin);
                    if (dy > 0 && !OneWay(s) && r.yMax <= o.yMin + Skin) dy = Math.Min(dy, o.yMin - r.yMax);
                }
            }
            if (dy != body.velocity.y * dt) body.velocity.y = 0;
            body.transform.position += new Vector3(0, dy, 0);
        }

        /// <summary>Enter and exit messages for pairs with a trigger and a body, to each collider's object and its body's object.</summary>
        static void Triggers()
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            var usable = colliders.FindAll(c => c.Usable);
            for (int i = 0; i < usable.Count; i++)
            {
                Collider2D a = usable[i];
                Rigidbody2D ba = a.attachedRigidbody;
                if (ba == null) continue;
                for (int j = 0; j < usable.Count; j++)
                {
                    Collider2D b = usable[j];
                    if (i == j || !(a.isTrigger || b.isTrigger)) continue;
                    Rigidbody2D bb = b.attachedRigidbody;
                    if (bb == ba) continue;
                    // Two colliders on bodies are paired once, from the first in the list.
                    if (bb != null && j < i) continue;
                    if (Overlap(a.Box, b.Box)) now.Add((a, b));
                }
            }
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (var p in now) if (!contacts.Contains(p)) entered.Add(p);
            var exited = new List<(Collider2D, Collider2D)>();
            // A pair whose collider was disabled or destroyed is dropped without an exit message,
            // unlike Unity, whose 2D physics by default sends OnTriggerExit2D when a collider is
            // disabled.
            foreach (var p in contacts) if (!now.Contains(p) && p.Item1.Usable && p.Item2.Usable) exited.Add(p);
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var p in exited) Notify(p.Item1, p.Item2, "OnTriggerExit2D");
            foreach (var p in entered) Notify(p.Item1, p.Item2, "OnTriggerEnter2D");
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            Deliver(a, b, message);
            Deliver(b, a, message);
        }
        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (!to.Usable || !other.Usable) return;
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody2D body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed && to.Usable && other.Usable)
                        Engine.Send(mb, message, other);
        }
    }
}
