// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Colliders as shapes and queries by plain geometry against them (boxes axis-aligned, spheres); no simulation, but
// trigger messages for overlapping colliders. Navigation agents walk straight to their destination (no navigation mesh).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>World-space axis-aligned box around the shape.</summary>
        internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool IntersectRay(Ray ray, out float distance) { return RayBox(ray, WorldBounds, out distance); }
        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            Bounds b = WorldBounds;
            Vector3 min = b.min, max = b.max;
            float dx = Math.Max(min.x - center.x, Math.Max(0f, center.x - max.x));
            float dy = Math.Max(min.y - center.y, Math.Max(0f, center.y - max.y));
            float dz = Math.Max(min.z - center.z, Math.Max(0f, center.z - max.z));
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }

        private static bool RayBox(Ray ray, Bounds b, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            if (tMax < 0f) return false;
            distance = Math.Max(0f, tMin);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and stays axis-aligned in world space, while
        /// Unity's box turns with its transform, so rays and overlaps against a rotated box give
        /// other results here.
        /// </summary>
        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        private float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Bounds WorldBounds { get { float r = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
        internal override bool OverlapsSphere(Vector3 c, float r) { float sum = r + WorldRadius; return (transform.TransformPoint(center) - c).sqrMagnitude <= sum * sum; }
        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) t = -b + (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = q <= 0f ? 0f : t;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>Queries test the enabled colliders of active objects on the layers of the mask (triggers included, the engine's default).</summary>
    public static class Physics
    {
        private const int DefaultRaycastLayers = -5, AllLayers = -1;

        private static IEnumerable<Collider> Candidates(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            // A ray whose origin is inside a collider hits it here at distance 0, while Unity's
            // Raycast does not detect colliders that contain the ray's origin.
            foreach (Collider c in Candidates(layerMask))
                if (c.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                    found = true;
                }
            return found;
        }

        /// <summary>Every hit along the ray (nearest first), as many as the array holds; returns their count.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask))
                if (c.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
            int n = 0;
            // This stub sorts the hits by distance, while Unity documents the order of
            // RaycastNonAlloc results as undefined.
            foreach (RaycastHit hit in hits.OrderBy(h => h.distance))
                if (n < results.Length) results[n++] = hit;
            return n;
        }

        private static HashSet<(Collider, Collider)> s_TriggerPairs = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Once a frame, before Update: OnTriggerEnter/OnTriggerExit(other) to the behaviours of both objects when
        /// a pair of colliders on different objects, one of them a trigger, starts or stops overlapping (their
        /// world boxes, touching faces apart). As in the engine, a collider turned off or destroyed inside a trigger sends no exit.
        /// Every object counts as having a kinematic body.
        /// </summary>
        internal static void SendTriggerMessages()
        {
            Collider[] colliders = Candidates(AllLayers).ToArray();
            var pairs = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.WorldBounds, b.WorldBounds))
                        pairs.Add((a, b));
                }
            HashSet<(Collider, Collider)> previous = s_TriggerPairs;
            s_TriggerPairs = pairs;
            // Only enter and exit are sent; unlike Unity, no OnTriggerStay is sent while a pair
            // keeps overlapping.
            foreach (var pair in pairs.Where(p => !previous.Contains(p) && !previous.Contains((p.Item2, p.Item1))).ToList())
                Send(pair, "OnTriggerEnter");
            foreach (var pair in previous.Where(p => !pairs.Contains(p) && !pairs.Contains((p.Item2, p.Item1))).ToList())
                if (colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)) Send(pair, "OnTriggerExit");
        }

        internal static void ResetTriggers() { s_TriggerPairs.Clear(); }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        private static void Send((Collider, Collider) aPair, string aMessage)
        {
            foreach (MonoBehaviour mb in aPair.Item1.GetComponents<MonoBehaviour>()) Messages.Invoke(mb, aMessage, aPair.Item2);
            foreach (MonoBehaviour mb in aPair.Item2.GetComponents<MonoBehaviour>()) Messages.Invoke(mb, aMessage, aPair.Item1);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            int n = 0;
            foreach (Collider c in Candidates(layerMask))
                if (n < results.Length && c.OverlapsSphere(position, radius)) results[n++] = c;
            return n;
        }
    }

    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public static class NavMesh
    {
        /// <summary>
        /// Has no effect in this stub, since paths are never searched; in Unity it limits the
        /// pathfinding work done each frame.
        /// </summary>
        public static int pathfindingIterationsPerFrame { get; set; } = 100;
    }

    /// <summary>
    /// No navigation mesh: SetDestination gives a straight, complete path at once; each frame (after the
    /// Update calls, as the engine moves its agents) an enabled agent that is not stopped walks its
    /// transform straight toward the destination at its speed and stops on it.
    /// </summary>
    public partial class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;
        private bool m_HasPath;
        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// This stub never turns the transform, while Unity turns a true-flagged agent to face the
        /// way it moves.
        /// </summary>
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// This stub ignores it, because agents here do not steer around each other as Unity's
        /// agents do.
        /// </summary>
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 steeringTarget { get { return m_HasPath ? m_Destination : transform.position; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }
        /// <summary>True between Stop and Resume (a test reads it).</summary>
        public bool IsStopped { get; private set; }
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_Destination = target; m_HasPath = true;
            return true;
        }
        public void Stop() { IsStopped = true; }
        public void Resume() { IsStopped = false; }

        internal void Move(float deltaTime)
        {
            if (!m_HasPath || IsStopped || !isActiveAndEnabled) { velocity = Vector3.zero; return; }
            Vector3 toDestination = m_Destination - transform.position;
            if (toDestination.magnitude <= speed * deltaTime) { transform.position = m_Destination; velocity = Vector3.zero; return; }
            velocity = toDestination.normalized * speed;
            transform.position += velocity * deltaTime;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        /// <summary>
        /// Has no effect in this stub, while Unity cuts a hole in the navigation mesh for a carving
        /// obstacle.
        /// </summary>
        public bool carving { get; set; }
    }
}
