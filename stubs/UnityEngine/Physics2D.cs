// Stand-in for the Unity engine's 2-D physics: Rigidbody2D falls under gravity on fixed steps, BoxCollider2D is an
// axis-aligned box, a body entering a trigger box sends OnTriggerEnter2D (and leaving it OnTriggerExit2D).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        internal bool Contains(Vector2 p)
        {
            Bounds b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 centre = transform.position + Vector3.Scale(s, offset);
                return new Bounds(new Vector3(centre.x, centre.y, transform.position.z), new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
    }

    public static class Physics2D
    {
        static Dictionary<(int, int), (Collider2D, Collider2D)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (Collider2D c in Colliders())
            {
                if (c.Contains(point))
                {
                    return c;
                }
            }
            return null;
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Collider2D col && col.enabled)
                        {
                            all.Add(col);
                        }
                    }
                }
            }
            return all;
        }

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody2D body = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
                if (body != null)
                {
                    body.velocity += gravity * (body.gravityScale * dt);
                    go.transform.position += (Vector3)(body.velocity * dt);
                }
            }
            List<Collider2D> colliders = Colliders();
            Rigidbody2D[] bodies = colliders.ConvertAll(c => c.GetComponent<Rigidbody2D>()).ToArray();
            Dictionary<(int, int), (Collider2D, Collider2D)> now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D own = colliders[i];
                if (bodies[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider2D other = colliders[j];
                    if ((own.isTrigger || other.isTrigger) && other.go != own.go && (bodies[j] == null || i < j) && own.Overlaps(other))
                    {
                        now[(own.id, other.id)] = (own, other);
                    }
                }
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in now)
            {
                if (!touching.ContainsKey(pair.Key))
                {
                    Send(pair.Value.Item2, "OnTriggerEnter2D", pair.Value.Item1);
                    Send(pair.Value.Item1, "OnTriggerEnter2D", pair.Value.Item2);
                }
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in touching)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Send(pair.Value.Item2, "OnTriggerExit2D", pair.Value.Item1);
                    Send(pair.Value.Item1, "OnTriggerExit2D", pair.Value.Item2);
                }
            }
            touching = now;
        }

        static void Send(Collider2D target, string message, Collider2D other)
        {
            if (target && target.go.activeInHierarchy)
            {
                Engine.SendMessage(target.go, message, other);
            }
        }
    }
}
