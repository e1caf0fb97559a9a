// Stand-in for the Unity engine (UnityEngine.Object): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyPending;
        [NonSerialized] string objName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objName; }
        internal virtual void SetName(string value) { objName = value; }

        internal Object CloneRaw()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = o.destroyPending = false;
            return o;
        }

        /// <summary>
        /// Internal here, so scripts cannot call it; Unity's GetInstanceID is public.
        /// </summary>
        internal int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return this == (other as Object) && (other == null || other is Object); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyPending) return;
            obj.destroyPending = true;
            // Destruction waits for the end of the frame, after LateUpdate, rendering callbacks
            // and end-of-frame coroutines; Unity destroys after the current Update loop, before
            // rendering.
            PlayerLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        // Engine side of destruction; GameObject and Component add their messages.
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// Does nothing here; Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in FindAll(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        // Active objects only, as in Unity.
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in PlayerLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }
    }
}
