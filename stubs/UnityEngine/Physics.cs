// Stand-in for the Unity engine: rays, box colliders and raycasts, layers, camera projection, and a NavMesh that walks straight lines on the ground plane.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        /// <summary>Distance along the ray to the collider, or -1.</summary>
        internal virtual float Hit(Ray ray) => -1f;
    }

    /// <summary>An oriented box: center and size in the object's local space.</summary>
    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
        internal override float Hit(Ray ray)
        {
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), p = t.InverseTransformPoint(ray.origin + ray.direction), d = p - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - size[i] / 2f, hi = center[i] + size[i] / 2f;
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return -1f; continue; }
                float a = (lo - o[i]) / d[i], b = (hi - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                tmin = Math.Max(tmin, a); tmax = Math.Min(tmax, b);
                if (tmin > tmax) return -1f;
            }
            return tmax < 0 ? -1f : Math.Max(tmin, 0f);
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// This stub uses a fixed table of layer names and numbers; Unity reads the layer names
        /// from the project's tag and layer settings.
        /// </summary>
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "UICONT", 8 }, { "Terrain", 9 }, { "UIJoyStick", 20 } };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => s_layers.TryGetValue(name, out var l) ? l : -1;
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    /// <summary>Raycasts against the enabled colliders of active objects in the scene.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var r in Engine.Roots.ToList())
                foreach (var c in r.GetComponentsInChildren<Collider>())
                {
                    if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                    float d = c.Hit(ray);
                    if (d >= 0 && d <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
                }
            // The hits are sorted nearest first in this stub, while Unity gives RaycastAll results
            // in no guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
    }

    /// <summary>Screen (pixels, origin bottom-left) to world and back, for orthographic and perspective cameras.</summary>
    public static class CameraProjection
    {
        static Vector2 HalfExtent(Camera c, float depth)
        {
            float aspect = (float)Screen.width / Screen.height;
            float h = c.orthographic ? c.orthographicSize : depth * (float)Math.Tan(c.fieldOfView * Math.PI / 360.0);
            return new Vector2(h * aspect, h);
        }
        internal static Vector3 ScreenToWorld(Camera c, Vector3 s)
        {
            var e = HalfExtent(c, s.z);
            var local = new Vector3((s.x / Screen.width * 2f - 1f) * e.x, (s.y / Screen.height * 2f - 1f) * e.y, s.z);
            return c.transform.position + c.transform.rotation * local;
        }
        internal static Vector3 WorldToScreen(Camera c, Vector3 p)
        {
            var local = Quaternion.Inverse(c.transform.rotation) * (p - c.transform.position);
            var e = HalfExtent(c, local.z);
            if (e.x == 0 || e.y == 0) return new Vector3(0, 0, local.z);
            return new Vector3((local.x / e.x + 1f) / 2f * Screen.width, (local.y / e.y + 1f) / 2f * Screen.height, local.z);
        }
        internal static Ray ScreenRay(Camera c, Vector3 s)
        {
            if (c.orthographic) return new Ray(ScreenToWorld(c, new Vector3(s.x, s.y, c.nearClipPlane)), c.transform.forward);
            return new Ray(c.transform.position, ScreenToWorld(c, new Vector3(s.x, s.y, 1f)) - c.transform.position);
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; public bool hit; public float distance; }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    /// <summary>The walkable ground: the plane y = 0, without obstacles.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// The areaMask is ignored in this stub, and the hit is only the point straight below or
        /// above on y = 0; Unity searches the baked NavMesh.
        /// </summary>
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var p = new Vector3(source.x, 0f, source.z);
            float d = Math.Abs(source.y);
            hit = new NavMeshHit { position = p, hit = d <= maxDistance, distance = d };
            return hit.hit;
        }
        public static bool CalculatePath(Vector3 from, Vector3 to, int areaMask, NavMeshPath path)
        {
            // This stub always reports a complete two-corner straight path and ignores the
            // areaMask, whereas Unity routes around unwalkable areas and can report partial or
            // invalid paths.
            path.corners = new[] { new Vector3(from.x, 0f, from.z), new Vector3(to.x, 0f, to.z) };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>Walks its object in a straight line to the destination at speed, turning to face it.</summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f, stoppingDistance, angularSpeed = 120f;
        public bool updateRotation = true, isStopped;
        Vector3? m_dest;
        public bool hasPath => m_dest.HasValue;
        public Vector3 destination { get => m_dest ?? transform.position; set => SetDestination(value); }
        public float remainingDistance => m_dest.HasValue ? Vector3.Distance(Flat(transform.position), m_dest.Value) : 0f;
        public Vector3 velocity { get; private set; }
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        public bool SetDestination(Vector3 target) { m_dest = Flat(target); isStopped = false; return true; }
        public void ResetPath() { m_dest = null; velocity = Vector3.zero; }
        public bool CalculatePath(Vector3 target, NavMeshPath path) => enabled && NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);

        void Update()
        {
            if (!m_dest.HasValue || isStopped) { velocity = Vector3.zero; return; }
            var pos = Flat(transform.position);
            var to = m_dest.Value - pos;
            float step = speed * Time.deltaTime, dist = to.magnitude;
            if (dist <= Math.Max(step, stoppingDistance)) { transform.position = dist <= stoppingDistance ? pos : m_dest.Value; ResetPath(); return; }
            velocity = to / dist * speed;
            transform.position = pos + to / dist * step;
            // In this stub the agent faces the target at once and angularSpeed is never used;
            // Unity turns the agent at its angularSpeed.
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }
    }
}
