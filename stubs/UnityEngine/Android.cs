// Stand-in for the Unity engine (Android Java bridge): calls go to Java classes that stand-ins register by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal AndroidJavaObject(string className, bool unused) { this.className = className; }

        public void Dispose() { }
    }

    // new AndroidJavaClass(name) throws unless a stand-in registered the class, like a device without it.
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Func<string, object[], object>> classes = new Dictionary<string, Func<string, object[], object>>();
        readonly Func<string, object[], object> handler;

        static AndroidJavaClass()
        {
            Register("com.unity3d.player.UnityPlayer", (member, args) =>
                member == "currentActivity" ? new AndroidJavaObject("android.app.Activity", true) : null);
        }

        public AndroidJavaClass(string className) : base(className, true)
        {
            if (!classes.TryGetValue(className, out handler))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>Stub-only: handler(memberName, args) answers CallStatic and GetStatic (args empty).</summary>
        public static void Register(string className, Func<string, object[], object> handler) { classes[className] = handler; }

        public void CallStatic(string methodName, params object[] args) { handler(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(handler(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Convert<T>(handler(fieldName, new object[0])); }

        static T Convert<T>(object v) { return v == null ? default(T) : (T)v; }
    }

    public static class AndroidJNI
    {
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
        public static void ExceptionDescribe() { }
        public static void ExceptionClear() { }
    }
}
