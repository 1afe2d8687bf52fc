// Stand-in for Unity's 3D physics: colliders with world bounds, trigger messages, raycasts, layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// The base gives a zero-size box at the position here; Unity's Collider.bounds encloses
        /// the collider's actual shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min = bounds.min, max = bounds.max;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world axis-aligned box around the collider's eight transformed corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public class Collider2D : Behaviour { }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        /// <summary>
        /// Layers past UI always give an empty name here; Unity returns the names set in the
        /// project's layer settings.
        /// </summary>
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4;

        static Collider[] Active() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>Each fixed step: OnTriggerEnter/Exit when a trigger's bounds start or stop overlapping another collider's.</summary>
        internal static void Step()
        {
            var active = Active();
            var now = new HashSet<(Collider, Collider)>();
            // No Rigidbody or CharacterController is needed here, unlike Unity, where trigger
            // messages need one of them on either object.
            foreach (var a in active.Where(c => c.isTrigger))
                foreach (var b in active)
                    if (a != b && a.gameObject != b.gameObject && !now.Contains((b, a)) && a.bounds.Intersects(b.bounds)) now.Add((a, b));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Notify(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            var (a, b) = pair;
            foreach (var c in a.gameObject.components.ToArray()) if (a != null && b != null) Engine.Send(c, message, b);
            foreach (var c in b.gameObject.components.ToArray()) if (a != null && b != null) Engine.Send(c, message, a);
        }

        internal static void Reset() => touching.Clear();

        /// <summary>Hits the nearest active collider whose world bounds the ray crosses within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = maxDistance;
            // Colliders are tested by their world box, not their shape as in Unity.
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                if (!Slab(origin, dir, c.bounds, out float distance, out Vector3 normal) || distance > best) continue;
                best = distance;
                hitInfo = new RaycastHit { collider = c, distance = distance, point = origin + dir * distance, normal = normal };
            }
            return hitInfo.collider != null;
        }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float enter, out Vector3 normal)
        {
            // A ray starting inside a box hits it at distance 0 with a zero normal here, while
            // Unity's raycasts miss colliders that contain the origin.
            enter = 0; normal = Vector3.zero;
            float exit = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = o[axis], da = d[axis], lo = min[axis], hi = max[axis];
                if (Mathf.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                var n = Vector3.zero;
                n[axis] = da > 0 ? -1 : 1;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; normal = n; }
                exit = Mathf.Min(exit, t2);
                if (enter > exit) return false;
            }
            return true;
        }
    }
}
