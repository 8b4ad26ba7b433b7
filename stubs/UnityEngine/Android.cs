// Stand-in for Unity's Android bridge: there is no Java side, so AndroidJavaClass and
// AndroidJavaObject answer with default values, and a Java object asked for is a blank one that
// answers the same way (no intent is shown; an app is installed only if the host lists it in
// UnityHost.installedApps).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args)
            => methodName == "getLaunchIntentForPackage" && !UnityHost.installedApps.Contains(args[0] as string) ? default : Answer<T>();
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
        public T GetStatic<T>(string fieldName) => Answer<T>();
        public void Dispose() { }

        static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
