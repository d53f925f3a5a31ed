using UnityEngine;

namespace Assets.Dranolio.PanObjectPool
{
    /// <summary>
    /// Pool calls written on the object itself: prefab.Spawn(parent) and obj.Recycle(), the same as
    /// PanObjectPoolManager.Spawn and Recycle.
    /// </summary>
    public static class PanObjectPool
    {
        public static T Spawn<T>(this T prefab, Transform parent) where T : Component
        {
            return PanObjectPoolManager.Spawn(prefab, parent);
        }

        public static void Recycle<T>(this T obj) where T : Component
        {
            PanObjectPoolManager.Recycle(obj);
        }
    }
}
