// Stand-in for Unity (UnityEngine): 2D physics on axis-aligned boxes, with the layers and the collision
// matrix read from the project's ProjectSettings. Own code written from src/'s calls; no solver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Layer names from ProjectSettings/TagManager.asset, and which layers collide from
    /// ProjectSettings/Physics2DSettings.asset (m_LayerCollisionMatrix).
    /// </summary>
    public static class LayerMask
    {
        static readonly string[] names = new string[32];
        static readonly uint[] matrix = new uint[32];

        static LayerMask()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "ProjectSettings");
            string[] tags = File.ReadAllLines(Path.Combine(dir, "TagManager.asset"));
            int first = Array.IndexOf(tags, "  layers:") + 1;
            for (int i = 0; i < 32; i++)
            {
                names[i] = tags[first + i].Substring(3).Trim();
            }
            string hex = File.ReadAllLines(Path.Combine(dir, "Physics2DSettings.asset"))
                .Single(l => l.Contains("m_LayerCollisionMatrix:")).Split(':')[1].Trim();
            for (int i = 0; i < 32; i++)
            {
                matrix[i] = BitConverter.ToUInt32(Convert.FromHexString(hex.Substring(i * 8, 8)));
            }
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] : "";

        internal static bool Collide(int a, int b) => (matrix[a] & (1u << b)) != 0;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        /// <summary>
        /// A PolygonCollider2D keeps this empty box at its position, so the strict Overlap test
        /// never matches it, where Unity uses the polygon's points.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// In world units: position and scale.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Offset and rotation are ignored; Unity's BoxCollider2D has an offset, and its
                // bounds grow when the collider is rotated.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float angularVelocity;
        [NonSerialized] internal Vector2 force;

        /// <summary>
        /// A Force spreads over the next step; an Impulse acts at once. The mass is 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                this.force += force;
            }
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// Only collider and point are filled; Unity's hit also carries distance, fraction and
        /// normal.
        /// </summary>
        public Collider2D collider;
        public Vector2 point;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fixed and read-only here; Unity's Physics2D.gravity can be set.
        /// </summary>
        public static Vector2 gravity => new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => EngineHost.Live().SelectMany(go => go.components.OfType<Collider2D>()).ToList();

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        /// <summary>
        /// The first live collider on the layers of layerMask along the ray; triggers are hit too, and
        /// a ray that starts inside a collider hits it at its origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction * (1f / direction.magnitude);
            var best = new RaycastHit2D();
            float bestT = distance;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float tMin = 0f;
                float tMax = bestT;
                for (int axis = 0; axis < 2 && tMin <= tMax; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y;
                    float d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? b.min.x : b.min.y;
                    float hi = axis == 0 ? b.max.x : b.max.y;
                    if (d == 0f)
                    {
                        if (o < lo || o > hi)
                        {
                            tMax = -1f;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                }
                if (tMin <= tMax && (best.collider == null || tMin < bestT))
                {
                    bestT = tMin;
                    best = new RaycastHit2D { collider = c, point = origin + dir * tMin };
                }
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
                if (dx * dx + dy * dy < radius * radius)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// One physics step: gravity and forces, moves, landings on solid colliders, then the trigger
        /// messages for the pairs that started or stopped overlapping.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = EngineHost.Live().SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in bodies)
            {
                // angularVelocity is never read, so bodies never turn, unlike Unity.
                body.velocity += gravity * (body.gravityScale * dt) + body.force * dt;
                body.force = default;
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (Collider2D other in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject))
                    {
                        Bounds a = own.bounds;
                        Bounds b = other.bounds;
                        // Only a body whose box center is above the other's is lifted onto it;
                        // side and underneath overlaps stay, and no OnCollisionEnter2D or
                        // OnCollisionExit2D is sent, unlike Unity's solver.
                        if (LayerMask.Collide(body.gameObject.layer, other.gameObject.layer) && Overlap(a, b) && a.center.y > b.center.y)
                        {
                            body.transform.position += new Vector3(0, b.max.y - a.min.y, 0);
                            body.velocity = new Vector2(body.velocity.x, Math.Max(0f, body.velocity.y));
                        }
                    }
                }
            }
            foreach (Rigidbody2D body in bodies)
            {
                foreach (Collider2D own in colliders.Where(c => c.gameObject == body.gameObject))
                {
                    foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject))
                    {
                        if ((own.isTrigger || other.isTrigger) &&
                            LayerMask.Collide(own.gameObject.layer, other.gameObject.layer) &&
                            Overlap(own.bounds, other.bounds))
                        {
                            now.Add(own.id < other.id ? (own, other) : (other, own));
                        }
                    }
                }
            }
            var entered = now.Except(touching).ToList();
            var exited = touching.Except(now).Where(p => p.Item1 != null && p.Item2 != null).ToList();
            touching = now;
            foreach ((Collider2D a, Collider2D b) in exited)
            {
                EngineHost.Send(a.gameObject, "OnTriggerExit2D", b);
                EngineHost.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                EngineHost.Send(a.gameObject, "OnTriggerEnter2D", b);
                EngineHost.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }
}
