// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject; there is no Java VM here: the player's activity answers the device id (Settings.Secure "android_id"), other calls log and answer the type's default.
using System;
using System.Security.Cryptography;
using System.Text;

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

        // The device this host stands for: the player's activity, its content resolver, and the
        // "android_id" secure setting, which is this machine's id (from its name and user).
        object Device(string member, object[] args)
        {
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getContentResolver": return new AndroidJavaObject("android.content.ContentResolver");
                case "android.provider.Settings$Secure.getString":
                    if (args.Length == 2 && (args[1] as string) == "android_id")
                        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)), 0, 8).ToLowerInvariant();
                    break;
            }
            return null;
        }

        T Answer<T>(string member, object[] args) { var answer = Device(member, args); return answer is T ? (T)answer : Missing<T>(member); }

        public void Call(string methodName, params object[] args) { Missing<object>(methodName); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Missing<object>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Missing<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
