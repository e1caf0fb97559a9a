// Stand-in for the Unity engine (UnityEngine.GameObject): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform tr;
        bool selfActive = true;
        internal bool hierarchyActive = true;
        bool isPrefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            PlayerLoop.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        // Clone constructor: no activation yet, Cloner activates the hierarchy when done.
        internal GameObject(string name, bool active)
        {
            this.name = name;
            selfActive = active;
            hierarchyActive = false;
            tr = new Transform();
            Attach(tr);
            PlayerLoop.objects.Add(this);
        }

        // A prefab asset: active itself, but it and its children never live in the scene (no messages,
        // not found); Instantiate makes live copies.
        internal static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name, false) { isPrefab = true };
            go.selfActive = true;
            PlayerLoop.objects.Remove(go);
            return go;
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any value is kept here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag the project does not define is
        /// assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return hierarchyActive && !destroyed; } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            RefreshActive();
        }

        // Recomputes activeInHierarchy for this subtree and sends Awake/OnEnable or OnDisable.
        // As in Unity, the whole subtree's state changes before the first message is sent.
        internal void RefreshActive()
        {
            var changed = new List<GameObject>();
            MarkActive(changed);
            foreach (var g in changed)
            {
                bool now = g.hierarchyActive;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed || c.gameObject != g) continue;
                    if (now) c.Activate(); else c.Deactivate();
                    if (g.hierarchyActive != now) break;
                }
            }
        }

        private void MarkActive(List<GameObject> changed)
        {
            var p = tr.parent;
            bool now = selfActive && (p == null || p.gameObject.hierarchyActive) && !destroyed && !isPrefab;
            if (now == hierarchyActive) return;
            hierarchyActive = now;
            changed.Add(this);
            foreach (var child in tr.children) child.gameObject.MarkActive(changed);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            c.OnAttached();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && req != typeof(Component) && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (hierarchyActive) c.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, l, false, false); return l.ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, true, includeInactive, true); return l.Count > 0 ? l[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, true, includeInactive); return l.ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        static void Collect<T>(GameObject go, List<T> l, bool children, bool includeInactive, bool firstOnly = false)
        {
            var tmp = new List<Component>();
            CollectType(go, typeof(T), tmp, children, includeInactive, firstOnly);
            foreach (var c in tmp) l.Add((T)(object)c);
        }

        static bool CollectType(GameObject go, Type type, List<Component> l, bool children, bool includeInactive, bool firstOnly = false)
        {
            if (children && !includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    l.Add(c);
                    if (firstOnly) return true;
                }
            if (children)
                foreach (var ch in go.tr.children)
                    if (CollectType(ch.gameObject, type, l, true, includeInactive, firstOnly) && firstOnly) return true;
            return false;
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed) continue;
                    var h = mb.messages.Find(methodName);
                    if (h == null) continue;
                    received = true;
                    h.Call(mb, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in PlayerLoop.objects)
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (hierarchyActive)
            {
                selfActive = false;
                RefreshActive();
            }
            DestroyTree();
            if (tr.parent != null) tr.parent.children.Remove(tr);
            tr.parentTr = null;
        }

        void DestroyTree()
        {
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            foreach (var ch in tr.children.ToArray()) ch.gameObject.DestroyTree();
            tr.destroyed = true;
            destroyed = true;
            PlayerLoop.objects.Remove(this);
        }
    }
}
