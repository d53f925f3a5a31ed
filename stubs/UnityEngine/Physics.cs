// Stand-in for the Unity engine: colliders, rigidbodies and raycasts; no simulation, but rays are tested against box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        int mask;

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        // The project's layer names are not in the source: a name asked for the first time takes the next free user layer (8 to 31), unless the host named it (EngineHost.SetLayerName).
        public static int NameToLayer(string layerName)
        {
            int layer = Array.IndexOf(names, layerName);
            if (layer >= 0) return layer;
            for (layer = 8; layer < 32; layer++)
                if (names[layer] == null) { names[layer] = layerName; return layer; }
            return -1;
        }

        internal static void SetName(int layer, string name)
        {
            int previous = Array.IndexOf(names, name);
            if (previous >= 0) names[previous] = null;
            names[layer] = name;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal virtual bool Raycast(Ray ray, float maxDistance, out float distance) { distance = 0f; return false; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float distance;
            hitInfo = default(RaycastHit);
            if (!Raycast(ray, maxDistance, out distance)) return false;
            // normal is never set here, so it stays Vector3.zero. Unity fills it with the surface
            // normal at the hit point.
            hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.GetPoint(distance) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The ray in the box's own space, against its faces.
        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            var origin = transform.InverseTransformPoint(ray.origin) - center;
            var end = transform.InverseTransformPoint(ray.GetPoint(1f)) - center;
            var direction = end - origin;
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float half = Math.Abs(size[axis]) / 2f;
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < -half || origin[axis] > half) return false;
                    continue;
                }
                float t1 = (-half - origin[axis]) / direction[axis], t2 = (half - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            // A ray whose origin lies inside the box keeps near at 0, so the stub reports a hit at
            // distance 0. Unity's Physics raycasts do not detect a collider the ray starts inside.
            distance = near;
            return near <= maxDistance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return (object)collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)))
            {
                RaycastHit hit;
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            // Unity leaves the order of RaycastAll results undefined. This stub sorts them nearest
            // first, and Physics.Raycast relies on that order to take hits[0] as the closest hit.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray, maxDistance, layerMask).Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal virtual bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance) { distance = 0f; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // The ray in the box's own plane, against its sides; a ray without direction tests its origin.
        internal override bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Vector2 start = (Vector2)transform.InverseTransformPoint(origin) - offset;
            Vector2 step = (Vector2)transform.InverseTransformPoint(origin + direction) - offset - start;
            float near = 0f, far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float half = Math.Abs(size[axis]) / 2f;
                if (Math.Abs(step[axis]) < 1e-8f)
                {
                    if (start[axis] < -half || start[axis] > half) return false;
                    continue;
                }
                float t1 = (-half - start[axis]) / step[axis], t2 = (half - start[axis]) / step[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return near <= maxDistance;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return (object)collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return (object)hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = default(RaycastHit2D);
            direction = direction.normalized;
            foreach (Collider2D collider in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                float hitDistance;
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.Raycast(origin, direction, distance, out hitDistance)) continue;
                if ((object)best.collider == null || hitDistance < best.distance)
                    best = new RaycastHit2D { collider = collider, distance = hitDistance, point = origin + direction * hitDistance };
            }
            return best;
        }
    }
}
