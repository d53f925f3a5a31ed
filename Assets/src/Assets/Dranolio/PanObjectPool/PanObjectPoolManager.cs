using System.Collections.Generic;
using UnityEngine;

namespace Assets.Dranolio.PanObjectPool
{
    /// <summary>
    /// Keeps spawned copies of a prefab for reuse: Recycle hides a copy, Spawn shows a hidden copy
    /// again under the given parent, and makes a new one only when none is free.
    /// </summary>
    public static class PanObjectPoolManager
    {
        private static readonly Dictionary<Component, List<Component>> FreeObjects = new Dictionary<Component, List<Component>>();
        private static readonly Dictionary<Component, Component> SpawnedObjects = new Dictionary<Component, Component>();

        /// <summary>
        /// Makes the pool of the prefab hold at least initialPoolSize hidden copies.
        /// </summary>
        public static void CreatePool<T>(T prefab, int initialPoolSize) where T : Component
        {
            List<Component> free;
            if (!FreeObjects.TryGetValue(prefab, out free))
            {
                free = new List<Component>();
                FreeObjects.Add(prefab, free);
            }

            while (free.Count < initialPoolSize)
            {
                T obj = Object.Instantiate(prefab);
                obj.gameObject.SetActive(false);
                free.Add(obj);
            }
        }

        public static T Spawn<T>(T prefab, Transform parent) where T : Component
        {
            List<Component> free;
            if (!FreeObjects.TryGetValue(prefab, out free))
            {
                free = new List<Component>();
                FreeObjects.Add(prefab, free);
            }

            T obj = null;
            while (obj == null && free.Count > 0)
            {
                // A copy destroyed while hidden is dropped from the pool.
                obj = (T)free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }

            if (obj == null)
            {
                obj = Object.Instantiate(prefab);
            }

            obj.transform.parent = parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = prefab.transform.localScale;
            obj.gameObject.SetActive(true);
            SpawnedObjects[obj] = prefab;
            return obj;
        }

        /// <summary>
        /// Hides a spawned copy and gives it back to its pool; an object the pool did not spawn is
        /// destroyed.
        /// </summary>
        public static void Recycle<T>(T obj) where T : Component
        {
            Component prefab;
            if (!SpawnedObjects.TryGetValue(obj, out prefab))
            {
                Object.Destroy(obj.gameObject);
                return;
            }

            SpawnedObjects.Remove(obj);
            obj.gameObject.SetActive(false);
            obj.transform.parent = null;
            FreeObjects[prefab].Add(obj);
        }

        public static void RecycleAll<T>(T prefab) where T : Component
        {
            var spawned = new List<Component>();
            foreach (KeyValuePair<Component, Component> pair in SpawnedObjects)
            {
                if (pair.Value == prefab)
                {
                    spawned.Add(pair.Key);
                }
            }

            foreach (Component obj in spawned)
            {
                Recycle(obj);
            }
        }
    }
}
