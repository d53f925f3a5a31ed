// Stand-in for the Unity engine: ScriptableObject, a data asset; CreateInstance calls its Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var created = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(created, "Awake");
            Messages.Call(created, "OnEnable");
            return created;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
