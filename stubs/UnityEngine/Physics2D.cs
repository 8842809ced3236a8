// Stand-in for the Unity engine: plain 2D physics (bodies, box/circle colliders, triggers, resting contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        /// Moves by its velocity but gets no gravity, forces or pushes.
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        /// Not simulated: frozen, no contacts.
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;

        /// The change of velocity is force / mass over one fixed step, applied at once.
        public void AddForce(Vector2 force)
        {
            if (simulated && !isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// The body on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.m_Parent)
                {
                    Rigidbody2D rb = t.m_GameObject.GetComponent<Rigidbody2D>();
                    if (rb is not null) return rb;
                }
                return null;
            }
        }

        internal Vector2 WorldCenter(out Vector3 scale)
        {
            scale = transform.lossyScale;
            Vector3 p = transform.position;
            return new Vector2(p.x + offset.x * scale.x, p.y + offset.y * scale.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        /// The other body's object when it has a body, else the other collider's object.
        public Transform transform { get { Rigidbody2D rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    internal static class Physics2D
    {
        /// Trigger pairs now overlapping (by collider ids, lower first).
        internal static readonly HashSet<(int, int)> s_Contacts = new HashSet<(int, int)>();

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is Rigidbody2D rb) bodies.Add(rb);
                    else if (c is Collider2D col) colliders.Add(col);
                }
            }

            foreach (Rigidbody2D rb in bodies)
            {
                if (!rb.simulated) continue;
                if (!rb.isKinematic) rb.velocity += new Vector2(0, -9.81f) * rb.gravityScale * dt;
                if (rb.velocity.x != 0 || rb.velocity.y != 0) rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            HashSet<(int, int)> overlapping = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.isActiveAndEnabled || !b.isActiveAndEnabled) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra is null && rb is null) continue;
                    if ((ra is not null && !ra.simulated) || (rb is not null && !rb.simulated) || ReferenceEquals(ra, rb)) continue;
                    if (!Overlap(a, b, out Vector2 n, out float depth)) continue;
                    // Triggers get only OnTriggerEnter2D here, sent once when a pair starts to
                    // overlap. Unity also sends OnTriggerStay2D while they overlap and
                    // OnTriggerExit2D when they part.
                    if (a.isTrigger || b.isTrigger)
                    {
                        (int, int) key = a.m_Id < b.m_Id ? (a.m_Id, b.m_Id) : (b.m_Id, a.m_Id);
                        overlapping.Add(key);
                        if (!s_Contacts.Add(key)) continue;
                        Send(a, "OnTriggerEnter2D", typeof(Collider2D), b);
                        Send(b, "OnTriggerEnter2D", typeof(Collider2D), a);
                    }
                    else if (ra is null || rb is null)
                    {
                        // A pair is resolved only when just one of them has a body. Two
                        // non-trigger colliders that both have bodies are neither pushed apart nor
                        // sent a message, unlike Unity, where two dynamic bodies collide.
                        Rigidbody2D body = ra ?? rb;
                        if (body.isKinematic) continue;
                        if (rb is not null) n = -n;
                        body.transform.position += (Vector3)(n * depth);
                        float into = body.velocity.x * n.x + body.velocity.y * n.y;
                        if (into < 0) body.velocity -= n * into;
                        Collider2D self = ra is not null ? a : b, other = ra is not null ? b : a;
                        // Only OnCollisionStay2D is sent, on every step the pair overlaps. This
                        // stub never sends the OnCollisionEnter2D and OnCollisionExit2D that Unity
                        // sends.
                        Send(self, "OnCollisionStay2D", typeof(Collision2D), new Collision2D { collider = other });
                        Send(other, "OnCollisionStay2D", typeof(Collision2D), new Collision2D { collider = self });
                    }
                }
            }
            s_Contacts.IntersectWith(overlapping);
        }

        /// To the scripts of the collider's object and, if different, of its body's object.
        static void Send(Collider2D self, string message, Type argType, object arg)
        {
            GameObject go = self.m_GameObject;
            Rigidbody2D rb = self.attachedRigidbody;
            SendTo(go, message, argType, arg);
            if (rb is not null && !ReferenceEquals(rb.m_GameObject, go)) SendTo(rb.m_GameObject, message, argType, arg);
        }

        static void SendTo(GameObject go, string message, Type argType, object arg)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Scene.Send(mb, message, argType, arg);
        }

        /// Whether a and b overlap; n (unit) and depth move a out of b. Boxes stay axis-aligned.
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 n, out float depth)
        {
            Vector2 ca = a.WorldCenter(out Vector3 sa), cb = b.WorldCenter(out Vector3 sb);
            n = Vector2.up;
            depth = 0;
            if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
            {
                float r = Radius(circleA, sa) + Radius(circleB, sb);
                Vector2 d = ca - cb;
                float dist = d.magnitude;
                if (dist >= r) return false;
                if (dist > 0) n = d / dist;
                depth = r - dist;
                return true;
            }
            if (a is BoxCollider2D boxA && b is BoxCollider2D boxB)
            {
                Vector2 ha = Half(boxA, sa), hb = Half(boxB, sb), d = ca - cb;
                float ox = ha.x + hb.x - Math.Abs(d.x), oy = ha.y + hb.y - Math.Abs(d.y);
                if (ox <= 0 || oy <= 0) return false;
                if (ox < oy) { n = new Vector2(d.x < 0 ? -1 : 1, 0); depth = ox; }
                else { n = new Vector2(0, d.y < 0 ? -1 : 1); depth = oy; }
                return true;
            }
            if (a is CircleCollider2D circle && b is BoxCollider2D box)
                return CircleBox(ca, Radius(circle, sa), cb, Half(box, sb), out n, out depth);
            if (a is BoxCollider2D box2 && b is CircleCollider2D circle2)
            {
                bool hit = CircleBox(cb, Radius(circle2, sb), ca, Half(box2, sa), out n, out depth);
                n = -n;
                return hit;
            }
            return false;
        }

        /// n and depth push the circle out of the box.
        static bool CircleBox(Vector2 c, float r, Vector2 boxCenter, Vector2 half, out Vector2 n, out float depth)
        {
            Vector2 local = c - boxCenter;
            Vector2 closest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            Vector2 diff = local - closest;
            float dist = diff.magnitude;
            n = Vector2.up;
            depth = 0;
            if (dist > 0)
            {
                if (dist >= r) return false;
                n = diff / dist;
                depth = r - dist;
                return true;
            }
            float dx = half.x - Math.Abs(local.x), dy = half.y - Math.Abs(local.y);
            if (dx < dy) { n = new Vector2(local.x < 0 ? -1 : 1, 0); depth = dx + r; }
            else { n = new Vector2(0, local.y < 0 ? -1 : 1); depth = dy + r; }
            return true;
        }

        static float Radius(CircleCollider2D c, Vector3 s) { return c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        static Vector2 Half(BoxCollider2D b, Vector3 s) { return new Vector2(Math.Abs(b.size.x * s.x) / 2, Math.Abs(b.size.y * s.y) / 2); }
    }
}
