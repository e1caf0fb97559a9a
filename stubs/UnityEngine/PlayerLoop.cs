// Stand-in for the Unity engine (the player loop; stub-only class that the example steps): not the engine; enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Stub-only: Unity's frame loop, stepped by the example and the tests.
    public static class PlayerLoop
    {
        /// <summary>Every frame lasts 0.02 s, with one fixed step at time scale 1.</summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> fixedList = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> updateList = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateList = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static int pass;
        static double fixedAccum;

        /// <summary>Stub-only: the last exception logged (scripts' exceptions are logged and the loop goes on, as in Unity); cleared by Reset.</summary>
        public static Exception lastException { get; internal set; }

        internal static void Register(MonoBehaviour mb)
        {
            all.Add(mb);
            if (mb.messages.FixedUpdate != null) fixedList.Add(mb);
            if (mb.messages.Update != null) updateList.Add(mb);
            if (mb.messages.LateUpdate != null) lateList.Add(mb);
            if (mb.messages.Find("OnWillRenderObject") != null) Camera.willRender.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            all.Remove(mb);
            if (mb.messages.FixedUpdate != null) fixedList.Remove(mb);
            if (mb.messages.Update != null) updateList.Remove(mb);
            if (mb.messages.LateUpdate != null) lateList.Remove(mb);
            Camera.willRender.Remove(mb);
        }

        /// <summary>Stub-only: a GameObject standing for a prefab asset (see GameObject.CreatePrefab).</summary>
        public static GameObject CreatePrefab(string name) { return GameObject.CreatePrefab(name); }

        /// <summary>Steps ceil(seconds / FrameTime) frames.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: Start of new scripts, fixed steps (FixedUpdate, physics and its messages,
        /// WaitForFixedUpdate), Update, coroutines, LateUpdate, rendering callbacks, end of frame,
        /// deferred destroys; the input edge flags end with it.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            fixedAccum += FrameTime * Time.timeScale;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call(fixedList, m => m.FixedUpdate);
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                Coroutines(Coroutine.Phase.Fixed);
            }
            RunStarts();
            Call(updateList, m => m.Update);
            Coroutines(Coroutine.Phase.Frame);
            AudioSource.UpdateAll(Time.deltaTime);
            Call(lateList, m => m.LateUpdate);
            Camera.RenderAll();
            Coroutines(Coroutine.Phase.EndOfFrame);
            FlushDestroys();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            for (int guard = 0; startQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    var h = mb.messages.Start;
                    if (h == null) continue;
                    var routine = h.Call(mb, null) as System.Collections.IEnumerator;
                    if (routine != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
            }
        }

        static readonly List<MonoBehaviour> scratch = new List<MonoBehaviour>();

        static void Call(List<MonoBehaviour> list, Func<Messages, Messages.Handler> pick)
        {
            scratch.Clear();
            scratch.AddRange(list);
            foreach (var mb in scratch)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) pick(mb.messages).Call(mb, null);
        }

        static void Coroutines(Coroutine.Phase phase)
        {
            pass++;
            coroutines.RemoveAll(c => c.done);
            foreach (var c in coroutines.ToArray()) c.Tick(phase);
        }

        static void FlushDestroys()
        {
            for (int guard = 0; pendingDestroy.Count > 0 && guard < 100; guard++)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) if (!o.destroyed) o.DestroyNow();
            }
        }

        /// <summary>Stub-only: sends an application message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every active script.</summary>
        public static void SendApplicationMessage(string name, object arg)
        {
            foreach (var mb in all.ToArray())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                var h = mb.messages.Find(name);
                if (h != null) h.Call(mb, arg);
            }
        }

        /// <summary>Drops every object at once (no messages) and clears time, input, cameras, physics,
        /// coroutines, opened URLs and sign-in; Java class registrations stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                go.destroyed = true;
                go.transform.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            foreach (var c in coroutines) c.done = true;
            objects.Clear(); pendingDestroy.Clear(); startQueue.Clear(); coroutines.Clear();
            fixedList.Clear(); updateList.Clear(); lateList.Clear(); all.Clear();
            fixedAccum = 0;
            lastException = null;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Camera.Reset();
            AudioSource.Reset();
            Application.Reset();
            Social.Reset();
            RenderTexture.active = null;
        }
    }
}
