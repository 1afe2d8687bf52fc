// Stand-in for Unity's coroutines and yield instructions (WaitForSeconds, WaitUntil, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        float resumeAt;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>True once what the coroutine yielded lets it go on (never in the frame it yielded).</summary>
        internal bool Ready => frame < Time.frameCount && wait switch
        {
            WaitForSeconds _ => Time.time >= resumeAt,
            WaitForSecondsRealtime _ => Time.realtimeSinceStartup >= resumeAt,
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            _ => true
        };

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
                wait = yielded;
                frame = Time.frameCount;
                if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (yielded is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            Engine.coroutines.Remove(this);
        }
    }

    /// <summary>Stateless: the deadline is taken when it is yielded, so one instance can be reused.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity's WaitForSecondsRealtime is a CustomYieldInstruction with keepWaiting. Here it is a
    /// plain YieldInstruction, and Coroutine.Advance records its deadline when it is yielded.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>
    /// Unity's AsyncOperation also has progress, priority, allowSceneActivation and a completed
    /// event, but this stub offers only isDone.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
    }
}
