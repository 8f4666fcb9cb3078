// Stand-in for the Unity engine (UnityEngine), written for this project: colliders, Rigidbody, overlap callbacks and ray casts on axis-aligned bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation is ignored, so the box stays aligned with the world axes, while Unity turns a
        /// BoxCollider with its transform.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, z = Transform.Mul(s, size);
                return new Bounds(transform.position + Transform.Mul(s, center), new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is treated as the cube around it, so its corners catch rays and overlaps that
        /// would miss in Unity, which tests the true sphere.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.position, Vector3.one * (2f * radius * m));
            }
        }
    }

    /// <summary>
    /// Nothing is simulated: useGravity and constraints are only stored, while Unity's Rigidbody
    /// moves the body.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        internal static HashSet<(Rigidbody, Rigidbody)> contacts = new HashSet<(Rigidbody, Rigidbody)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            // A mask of -1 includes the Ignore Raycast layer, which Unity's default mask leaves
            // out.
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, -1);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray.origin, ray.direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        /// <summary>As in the engine, the hits come in no set order: here, the scene's.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = -1)
        {
            return Cast(origin, direction, maxDistance, layerMask, false).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 n = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return (n - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        /// <summary>Hits sorted by distance unless not asked; colliders the ray starts inside are not hit.</summary>
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool sorted = true)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if (c.gameObject.layer < 0 || c.gameObject.layer > 31 || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                if (Slab(origin.x, d.x, b.min.x, b.max.x, ref t0, ref t1) && Slab(origin.y, d.y, b.min.y, b.max.y, ref t0, ref t1)
                    && Slab(origin.z, d.z, b.min.z, b.max.z, ref t0, ref t1) && t0 >= 0 && t0 <= maxDistance)
                {
                    var hit = new RaycastHit();
                    hit.point = origin + d * t0;
                    hit.distance = t0;
                    hit.collider = c;
                    hits.Add(hit);
                }
            }
            return sorted ? hits.OrderBy(h => h.distance).ToList() : hits;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }

        static bool Live(Collider c) { return c.enabled && !c.dying && !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy; }

        static List<Collider> Colliders()
        {
            return SceneRunner.objects.Where(g => g.activeInHierarchy && !g.dying).SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList();
        }

        internal static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb && !rb.dying) return rb;
            return null;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }

        /// <summary>Sends the trigger and collision callbacks for this frame.</summary>
        internal static void Step()
        {
            List<Collider> all = Colliders();
            Rigidbody[] bodies = all.Select(Body).ToArray();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Rigidbody, Rigidbody)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !Overlap(a.bounds, b.bounds)) continue;
                    // Triggers fire here between any two overlapping colliders, whereas Unity
                    // needs a Rigidbody on at least one of them.
                    if (a.isTrigger || b.isTrigger)
                        nowTriggers.Add(triggers.Contains((b, a)) ? (b, a) : (a, b));
                    else if (ra != null && rb != null)
                        nowContacts.Add(contacts.Contains((rb, ra)) || nowContacts.Contains((rb, ra)) ? (rb, ra) : (ra, rb));
                }
            foreach (var (a, b) in nowTriggers)
            {
                string m = triggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                SceneRunner.Send(a.gameObject, m, b);
                SceneRunner.Send(b.gameObject, m, a);
            }
            foreach (var (a, b) in triggers)
                if (!nowTriggers.Contains((a, b)) && Live(a) && Live(b))
                {
                    SceneRunner.Send(a.gameObject, "OnTriggerExit", b);
                    SceneRunner.Send(b.gameObject, "OnTriggerExit", a);
                }
            // Collisions need a Rigidbody on both sides here, while Unity also reports a body
            // striking a collider that has none.
            foreach (var (a, b) in nowContacts)
                if (!contacts.Contains((a, b))) Touch(a, b, "OnCollisionEnter");
            foreach (var (a, b) in contacts)
                if (!nowContacts.Contains((a, b)) && !a.dying && !a.destroyed && !b.dying && !b.destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                    Touch(a, b, "OnCollisionExit");
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        static void Touch(Rigidbody a, Rigidbody b, string message)
        {
            SceneRunner.Send(a.gameObject, message, new Collision { gameObject = b.gameObject });
            SceneRunner.Send(b.gameObject, message, new Collision { gameObject = a.gameObject });
        }
    }
}
