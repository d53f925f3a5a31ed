// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject; there is no Java VM here, so calls log and answer the type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected string ClassName { get { return className; } }

        protected T Missing<T>(string member)
        {
            Debug.LogWarning("AndroidJavaObject: no Java VM; " + className + "." + member + " is not called.");
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Missing<object>(methodName); }
        public T Call<T>(string methodName, params object[] args) { return Missing<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Missing<object>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Missing<T>(methodName); }
        public T Get<T>(string fieldName) { return Missing<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Missing<T>(fieldName); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
