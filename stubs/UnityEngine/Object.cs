// Stand-in for the Unity engine: UnityEngine.Object with Unity's null/bool rules, Instantiate, Destroy and the Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        int instanceId = ++lastInstanceId;
        string objectName;
        internal bool isDestroyed;

        public string name
        {
            get { var component = this as Component; return component != null && (object)component.gameObject != null ? component.gameObject.name : objectName; }
            set { var component = this as Component; if (component != null && (object)component.gameObject != null) component.gameObject.name = value; else objectName = value; }
        }


        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            return copy;
        }

        public override int GetHashCode() { return instanceId; }

        public override bool Equals(object other)
        {
            var otherObject = other as Object;
            if (other != null && (object)otherObject == null) return false;
            return CompareObjects(this, otherObject);
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool CompareObjects(Object left, Object right)
        {
            bool leftNull = (object)left == null, rightNull = (object)right == null;
            if (leftNull && rightNull) return true;
            if (rightNull) return left.isDestroyed;
            if (leftNull) return right.isDestroyed;
            return ReferenceEquals(left, right);
        }

        public static bool operator ==(Object left, Object right) { return CompareObjects(left, right); }
        public static bool operator !=(Object left, Object right) { return !CompareObjects(left, right); }
        public static implicit operator bool(Object exists) { return (object)exists != null && !exists.isDestroyed; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, position, rotation, parent, true); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, null, null, parent, instantiateInWorldSpace); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, position, rotation, parent, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, null, null, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, null, null, parent, worldPositionStays); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// Both forms go straight to Engine.DestroyNow, and allowDestroyingAssets is ignored. Unity
        /// refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject) gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var found = Engine.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false).ToArray(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).ConvertAll(found => (T)found).ToArray(); }
    }

}
