// Stand-in for Unity's coroutine scheduler and Invoke: a coroutine runs to its first yield at
// once, then resumes on what it yielded (null, WaitForSeconds scaled, WaitForSecondsRealtime,
// WaitForEndOfFrame, WaitForFixedUpdate, a Coroutine, a nested IEnumerator, AsyncOperation, WWW).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal bool done;
        internal Func<bool> ready;
        internal int resumeFrame;
        internal enum Phase { Frame, EndOfFrame, Fixed }
        internal Phase phase;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The deadline is fixed when the object is made, so a reused instance never waits again;
        /// Unity's class starts its wait on the first check and resets when done, so it can be
        /// reused.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }



    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    UnityHost.Report(ex, c.owner, "coroutine");
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = e.Current;
                c.resumeFrame = Time.frameCount + 1;
                c.phase = Coroutine.Phase.Frame;
                switch (y)
                {
                    case null:
                        c.ready = () => true;
                        return;
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        c.ready = () => Time.time >= until;
                        return;
                    case WaitForEndOfFrame _:
                        c.phase = Coroutine.Phase.EndOfFrame;
                        c.resumeFrame = Time.frameCount;
                        c.ready = () => true;
                        return;
                    case WaitForFixedUpdate _:
                        c.phase = Coroutine.Phase.Fixed;
                        c.ready = () => true;
                        return;
                    case Coroutine other:
                        c.ready = () => other.done;
                        return;
                    case AsyncOperation op:
                        c.ready = () => op.isDone;
                        return;
                    case WWW www:
                        c.ready = () => www.isDone;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.ready = () => true;
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        internal static void Resume(Coroutine.Phase phase)
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done || c.phase != phase || Time.frameCount < c.resumeFrame) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (!c.ready()) continue;
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == owner) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.Where(c => c.owner == owner).ToList()) Finish(c);
        }

        internal static void Reset() => running.Clear();
    }

    internal static class Invokes
    {
        class Pending { public MonoBehaviour owner; public string method; public float at; }
        static readonly List<Pending> pending = new List<Pending>();

        internal static void Add(MonoBehaviour owner, string method, float time)
            => pending.Add(new Pending { owner = owner, method = method, at = Time.time + time });

        internal static void Run()
        {
            foreach (Pending p in pending.Where(p => p.at <= Time.time).ToList())
            {
                pending.Remove(p);
                if (p.owner.destroyed) continue;
                Lifecycle.Call(p.owner, p.method);
            }
        }

        internal static void Reset() => pending.Clear();
    }
}
