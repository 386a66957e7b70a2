// Stand-in for the Unity engine (UnityEngine): 2D box and circle colliders, point overlaps and trigger-enter messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, a trigger pair here needs no Rigidbody2D, and only OnTriggerEnter2D is ever
    /// sent; Unity also sends stay and exit messages.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Vector3 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
            }
        }

        public virtual bool OverlapPoint(Vector2 point) => bounds.Contains(point);

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Box bounds here are axis-aligned and ignore rotation, whereas Unity's
                // BoxCollider2D turns with its object.
                return new Bounds(Center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2, WorldRadius * 2, 0));

        public override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, Center) <= WorldRadius;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.ActiveComponents<Collider2D>().FindAll(c => c.Live);

        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapPointAll(point, -1);

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            List<Collider2D> all = Colliders();
            all.Reverse();
            return all.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)).ToArray();
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return Vector2.Distance(ca.Center, cb.Center) <= ca.WorldRadius + cb.WorldRadius;
            }
            // Any pair other than two circles is tested by bounding boxes, so a circle meets a box
            // at its corners too; Unity tests the true shapes.
            return a.bounds.Intersects(b.bounds);
        }

        internal static void CheckTriggers()
        {
            List<Collider2D> all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Send(a, b, "OnTriggerEnter2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a.Live && b.Live)
            {
                a.gameObject.SendMessage(message, b);
            }
            if (a.Live && b.Live)
            {
                b.gameObject.SendMessage(message, a);
            }
        }

        internal static void Clear() => touching.Clear();
    }
}
