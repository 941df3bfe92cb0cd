// A plain stand-in for the Unity engine, not the engine: boxes that fall, float, stop on solid
// ground and send the contact messages, stepped by the host. No general physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        internal Vector2 force;
        public Vector2 position { get { return transform.position; } }

        // Mass 1: the force accelerates the body over the next step.
        public void AddForce(Vector2 force) { this.force += force; }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        internal readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();
        /// <summary>
        /// Only a Rigidbody2D on the collider's own object counts here; Unity's attachedRigidbody
        /// also finds one on a parent object.
        /// </summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        // Its box is the transform's position plus and minus localScale / 2.
        internal Vector2 size { get { return transform.localScale; } }
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
    }

    public class BuoyancyEffector2D : Component
    {
        public float density;
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Friction = 0.4f, ContactDistance = 0.01f;

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            Vector2 size = new Vector2(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y));
            return Colliders().Where(c => Distance(Gaps(c.transform.position, c.size, (pointA + pointB) / 2, size)) < 0).ToArray();
        }

        // Host side, once a frame: moves each body, then sends the contact messages.
        public static void Simulate(float step)
        {
            List<Collider2D> colliders = Colliders().ToList();
            // Bodies are pushed out only of solids, colliders without a body, so two bodies pass
            // through each other here, where Unity would collide two non-trigger bodies.
            foreach (Collider2D body in colliders.Where(c => c.attachedRigidbody != null))
            {
                Rigidbody2D rb = body.attachedRigidbody;
                Vector2 v = rb.velocity + (new Vector2(0, -Gravity * rb.gravityScale) + rb.force) * step;
                rb.force = Vector2.zero;
                foreach (Collider2D water in colliders.Where(c => c.isTrigger && c.GetComponent<BuoyancyEffector2D>() != null))
                {
                    if (Distance(Gaps(rb.position, Vector2.zero, water.transform.position, water.size)) < 0)
                    {
                        // Lift here is density times gravity whenever the body's centre lies in
                        // the box; Unity's effector weighs instead how much of the collider is
                        // under its surface level.
                        v.y += water.GetComponent<BuoyancyEffector2D>().density * Gravity * step;
                    }
                }
                Vector2 p = rb.position + v * step;
                foreach (Collider2D solid in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null))
                {
                    // Pushed out along the axis of least overlap; friction while on top.
                    Vector2 d = p - solid.transform.position;
                    Vector2 gap = Gaps(p, body.size, solid.transform.position, solid.size);
                    if (gap.x < 0 && gap.y < 0)
                    {
                        if (gap.x > gap.y)
                        {
                            p.x -= Math.Sign(d.x) * gap.x;
                            v.x = 0;
                        }
                        else
                        {
                            p.y -= Math.Sign(d.y) * gap.y;
                            v.y = 0;
                            gap.y = 0;
                        }
                    }
                    if (gap.x < 0 && d.y > 0 && Math.Abs(gap.y) <= ContactDistance)
                    {
                        v.x = Math.Sign(v.x) * Math.Max(0, Math.Abs(v.x) - Friction * Gravity * step);
                    }
                }
                rb.transform.position = p;
                rb.velocity = v;
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D body = colliders[i];
                if (body.attachedRigidbody == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider2D other = colliders[j];
                    if (j == i || (j < i && other.attachedRigidbody != null)) continue;
                    bool wasTouching = body.touching.Contains(other);
                    bool isTouching = Distance(Gaps(body.transform.position, body.size, other.transform.position, other.size)) <= ContactDistance;
                    if (isTouching) body.touching.Add(other); else body.touching.Remove(other);
                    if (isTouching && !wasTouching) Send(body, other, "Enter");
                    if (isTouching) Send(body, other, "Stay");
                    if (wasTouching && !isTouching) Send(body, other, "Exit");
                }
            }
        }

        static IEnumerable<Collider2D> Colliders()
        {
            return GameObject.all.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null);
        }

        // The gaps between two boxes along x and y, negative where they overlap.
        static Vector2 Gaps(Vector2 a, Vector2 aSize, Vector2 b, Vector2 bSize)
        {
            return new Vector2(Math.Abs(a.x - b.x) - (aSize.x + bSize.x) / 2, Math.Abs(a.y - b.y) - (aSize.y + bSize.y) / 2);
        }

        static float Distance(Vector2 gaps)
        {
            return Math.Max(gaps.x, gaps.y);
        }

        // Both objects hear of it, each naming the other.
        static void Send(Collider2D a, Collider2D b, string when)
        {
            Tell(a, b, when);
            Tell(b, a, when);
        }

        // A trigger on either side makes it a trigger message.
        static void Tell(Collider2D to, Collider2D other, string when)
        {
            bool trigger = to.isTrigger || other.isTrigger;
            to.gameObject.SendMessage((trigger ? "OnTrigger" : "OnCollision") + when + "2D", trigger ? (object)other : new Collision2D { gameObject = other.gameObject });
        }
    }
}
