// Stand-in for the Unity engine's physics and camera (UnityEngine): box colliders as
// axis-aligned boxes, ray and sphere casts, trigger messages, solid boxes that stop a nav agent,
// and a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract (Vector3 min, Vector3 max) Bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override (Vector3 min, Vector3 max) Bounds
        {
            // Bounds here are the position plus center, with half the size each way, and rotation
            // and scale of the transform are ignored; Unity's BoxCollider turns and scales with
            // its transform.
            get { Vector3 c = transform.position + center, h = size / 2; return (c - h, c + h); }
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics() { Engine.reset += touching.Clear; }

        static IEnumerable<Collider> Live(int mask) =>
            Engine.FindAll<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy && (mask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, 0, out hit, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, 0, out hit, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, radius, out hit, maxDistance, layerMask);

        // The nearest box (grown by the radius) that the ray enters within the distance; boxes that
        // hold the origin are not hit, as in Unity.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Live(layerMask))
            {
                var (min, max) = c.Bounds;
                // Growing the box by the radius on each axis makes the sweep a box with square
                // corners, so near edges and corners it reports hits where Unity's true sphere
                // sweep would pass by.
                Vector3 grow = new Vector3(radius, radius, radius);
                float? t = Enter(origin, d, min - grow, max + grow);
                if (t is float e && e <= maxDistance && e < best)
                {
                    best = e;
                    // For a sphere cast this point is where the sphere's centre stops, not the
                    // contact point on the collider surface that Unity gives.
                    hit = new RaycastHit { collider = c, distance = e, point = origin + d * e };
                }
            }
            return hit.collider != null;
        }

        static float? Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return null;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0 ? tmin : null;
        }

        static bool Overlap(Collider a, Collider b) => Overlap(a.Bounds, b.Bounds);

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

        /// <summary>Whether a move by the offset takes the object (its box, else its point) into an active solid box.</summary>
        internal static bool Blocked(GameObject mover, Vector3 offset)
        {
            var own = mover.GetComponent<Collider>();
            var (min, max) = own != null ? own.Bounds : (mover.transform.position, mover.transform.position);
            return Live(~0).Any(c => !c.isTrigger && c.gameObject != mover && Overlap((min + offset, max + offset), c.Bounds) && !Overlap((min, max), c.Bounds));
        }

        /// <summary>
        /// Sends OnTriggerEnter / OnTriggerExit to both objects when two enabled colliders on active
        /// objects start or stop overlapping; a collider switched off or hidden leaves silently.
        /// </summary>
        internal static void UpdateTriggers()
        {
            var live = Live(~0).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) { Message(a, b, "OnTriggerEnter"); Message(b, a, "OnTriggerEnter"); }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToList())
            { Message(a, b, "OnTriggerExit"); Message(b, a, "OnTriggerExit"); }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Message(Collider to, Collider other, string message)
        {
            if (!to.gameObject.activeInHierarchy) return;
            foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, other);
        }
    }

    /// <summary>A pinhole camera on a fixed screen.</summary>
    public class Camera : Behaviour
    {
        public const float width = 1280, height = 720;
        public float fieldOfView = 60;
        float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Ray ScreenPointToRay(Vector3 p)
        {
            var local = new Vector3((p.x / width * 2 - 1) * Tan * width / height, (p.y / height * 2 - 1) * Tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (l.z * Tan * width / height) + 1) / 2 * width, (l.y / (l.z * Tan) + 1) / 2 * height, l.z);
        }
    }
}
