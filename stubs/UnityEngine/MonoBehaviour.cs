// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): not the engine; enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly Messages messages;
        [NonSerialized] internal bool started, startQueued;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        public MonoBehaviour() { messages = Messages.For(GetType()); }

        internal override void OnAttached() { PlayerLoop.Register(this); }
        internal override void OnAwake() { Call(messages.Awake); }

        internal override void OnEnabled()
        {
            Call(messages.OnEnable);
            if (!started && !startQueued && !destroyed) { startQueued = true; PlayerLoop.startQueue.Add(this); }
        }

        internal override void OnDisabled() { Call(messages.OnDisable); }

        internal override void Deactivate()
        {
            base.Deactivate();
            StopAllCoroutines();
        }

        internal override void OnRemoved()
        {
            if (awoken) Call(messages.OnDestroy);
            StopAllCoroutines();
            PlayerLoop.Unregister(this);
        }

        internal void Call(Messages.Handler h, object arg = null) { if (h != null) h.Call(this, arg); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

        /// <summary>
        /// No value argument: Unity's StartCoroutine(string, object) passes one to the method, but
        /// here a one-parameter method gets null.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var h = messages.Find(methodName);
            if (h == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, h.Call(this, null) as IEnumerator, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines.ToArray()) if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray()) c.Stop();
        }
    }
}
