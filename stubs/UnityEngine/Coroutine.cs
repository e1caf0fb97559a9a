// Stand-in for the Unity engine (coroutines and yield instructions): not the engine; enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Frame, Fixed, EndOfFrame }
        enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Www }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Wait wait;
        double until;
        int frame, pass;
        Coroutine waitOn;
        WWW www;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine is logged and gives null here, while Unity's StartCoroutine throws a
            // NullReferenceException.
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            owner.routines.Add(c);
            PlayerLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
        void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count > 0) continue;
                    Stop();
                    foreach (var c in PlayerLoop.coroutines.ToArray())
                        if (!c.done && c.wait == Wait.Routine && c.waitOn == this) c.Advance();
                    return;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { stack.Push(nested); continue; }
                frame = Time.frameCount;
                pass = PlayerLoop.pass;
                wait = Wait.Frame;
                if (y is WaitForSeconds) { wait = Wait.Seconds; until = Time.timeAsDouble + ((WaitForSeconds)y).seconds; }
                else if (y is WaitForFixedUpdate) wait = Wait.Fixed;
                else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
                else if (y is Coroutine) { wait = Wait.Routine; waitOn = (Coroutine)y; }
                else if (y is WWW) { wait = Wait.Www; www = (WWW)y; }
                return;
            }
        }

        // Called by the player loop at each resume point.
        internal void Tick(Phase phase)
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            bool ready;
            switch (wait)
            {
                case Wait.Fixed: ready = phase == Phase.Fixed && pass != PlayerLoop.pass; break;
                case Wait.EndOfFrame: ready = phase == Phase.EndOfFrame && pass != PlayerLoop.pass; break;
                default:
                    ready = phase == Phase.Frame && frame < Time.frameCount;
                    if (wait == Wait.Seconds) ready &= Time.timeAsDouble >= until - 1e-6;
                    else if (wait == Wait.Routine) ready &= waitOn.done;
                    else if (wait == Wait.Www) ready &= www.isDone;
                    break;
            }
            if (ready) Advance();
        }
    }
}
