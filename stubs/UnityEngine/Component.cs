// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): not the engine; enough for the game's scripts to run.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }

        internal override string GetName() { return go == null ? base.GetName() : go.name; }
        internal override void SetName(string value) { if (go == null) base.SetName(value); else go.name = value; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        // Engine hooks: attached to a GameObject, its hierarchy became active / inactive, removed.
        internal virtual void OnAttached() { }
        internal virtual void Activate() { }
        internal virtual void Deactivate() { }
        internal virtual void OnRemoved() { }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            Deactivate();
            OnRemoved();
            destroyed = true;
            if (go != null) go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool awoken, live;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go == null || !go.activeInHierarchy || destroyed) return;
                if (value) { if (!live) { live = true; OnEnabled(); } }
                else if (live) { live = false; OnDisabled(); }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }

        internal override void Activate()
        {
            if (!awoken) { awoken = true; OnAwake(); }
            if (isEnabled && !live && !destroyed && go.activeInHierarchy) { live = true; OnEnabled(); }
        }

        internal override void Deactivate()
        {
            if (live) { live = false; OnDisabled(); }
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }
}
