// Stand-in for the Unity engine (UnityEngine.dll): physics queries; nothing is simulated. A ray hits the world bounds
// of the enabled box and sphere colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
        }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(ray, distance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                    hitInfo = hit;
                found = true;
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return RaycastAll(ray, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Player.SceneObjects())
            {
                if (go.m_destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components)
                {
                    Collider col = c as Collider;
                    RaycastHit hit;
                    if (col != null && HitBounds(col, ray, distance, out hit))
                        hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        // Slab test against the collider's world bounds; a ray starting inside does not hit.
        internal static bool HitBounds(Collider col, Ray ray, float distance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (!col.enabled || !(col is BoxCollider || col is SphereCollider))
                return false;
            // Unity tests the collider's real shape. Here a sphere or rotated box is hit at its
            // axis-aligned world bounds instead. A ray through a corner region outside a sphere
            // still counts as a hit, and the point, distance and single-axis normal can differ
            // from Unity's.
            Bounds b = col.bounds;
            Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axisNear = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis])
                        return false;
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axisNear = axis;
                }
                tFar = Mathf.Min(tFar, t2);
            }
            if (tNear > tFar || tNear < 0f || tNear > distance)
                return false;
            Vector3 normal = Vector3.zero;
            normal[axisNear] = d[axisNear] > 0f ? -1f : 1f;
            hitInfo.point = ray.GetPoint(tNear);
            hitInfo.normal = normal;
            hitInfo.distance = tNear;
            hitInfo.collider = col;
            return true;
        }
    }
}
