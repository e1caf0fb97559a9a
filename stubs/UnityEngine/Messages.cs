// Stand-in for the Unity engine (message methods found by name): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Per script type: the message methods, found as Unity does (any access; the most derived
    // declaration, walking up to base classes, private ones included).
    internal sealed class Messages
    {
        internal sealed class Handler
        {
            readonly MethodInfo method;
            readonly int argc;

            public Handler(MethodInfo m) { method = m; argc = m.GetParameters().Length; }
            public Type ReturnType { get { return method.ReturnType; } }

            public object Call(MonoBehaviour target, object arg)
            {
                try
                {
                    return method.Invoke(target, argc == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
                catch (ArgumentException e)
                {
                    Debug.LogError(method.Name + ": " + e.Message);
                    return null;
                }
            }
        }

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        readonly Type type;
        readonly Dictionary<string, Handler> byName = new Dictionary<string, Handler>();
        public readonly Handler Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;

        Messages(Type t)
        {
            type = t;
            Awake = Find("Awake"); OnEnable = Find("OnEnable"); Start = Find("Start");
            FixedUpdate = Find("FixedUpdate"); Update = Find("Update"); LateUpdate = Find("LateUpdate");
            OnDisable = Find("OnDisable"); OnDestroy = Find("OnDestroy");
        }

        public static Messages For(Type t)
        {
            Messages m;
            if (!cache.TryGetValue(t, out m)) cache[t] = m = new Messages(t);
            return m;
        }

        public Handler Find(string name)
        {
            Handler h;
            if (byName.TryGetValue(name, out h)) return h;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && h == null; t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && (best == null || m.GetParameters().Length > best.GetParameters().Length))
                        best = m;
                if (best != null) h = new Handler(best);
            }
            byName[name] = h;
            return h;
        }
    }
}
