/*
 * GameObject extensions that find components implementing an interface type T. Each method first
 * checks that T is an interface and throws a SystemException otherwise. It then keeps the
 * MonoBehaviours whose runtime type lists T among its interfaces, and returns them as T. The
 * single-result versions return the first match, or default(T) when there is none.
 */
using UnityEngine;
using System.Linq;

public static class GameObjectExtension
{
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
        // T is a class and it implements the interface required.
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        var mObjs = gObj.GetComponents<MonoBehaviour>();
        return (from a in mObjs
            where a.GetType().GetInterfaces().Any(k => k == typeof(T))
            select (T) (object) a).ToArray();
    }

    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        return GetInterfaces<T>(gObj).FirstOrDefault();
    }

    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");

        return GetInterfacesInChildren<T>(gObj).FirstOrDefault();
    }

    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        // Unity's GetComponentsInChildren includes the object itself, and by default it skips
        // inactive children.
        var mObjs = gObj.GetComponentsInChildren<MonoBehaviour>();
        return (from a in mObjs
            where a.GetType().GetInterfaces().Any(k => k == typeof(T))
            select (T) (object) a).ToArray();
    }
}
