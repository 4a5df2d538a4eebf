// Stand-in for Unity's coroutine types: Coroutine, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running routine: a stack of enumerators (nested ones run to their end first) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int yieldFrame;
        float resumeAt;
        internal bool m_Done, m_Stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Root = routine; stack.Push(routine); }

        internal void Tick()
        {
            if (m_Done || m_Stopped) return;
            if (m_Owner.m_Destroyed || !m_Owner.m_GameObject.activeInHierarchy) { m_Stopped = true; return; }
            if (Time.frameCount <= yieldFrame) return;
            switch (wait)
            {
                case WaitForSeconds _: if (Time.time < resumeAt) return; break;
                case Coroutine c: if (!c.m_Done && !c.m_Stopped) return; break;
                case AsyncOperation op: if (!op.isDone) return; break;
            }
            Run();
        }

        internal void Run()
        {
            while (!m_Stopped)
            {
                if (stack.Count == 0) { m_Done = true; return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, m_Owner); m_Done = true; return; }
                if (!moved) { stack.Pop(); continue; }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                yieldFrame = Time.frameCount;
                if (wait is WaitForSeconds w) resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>Waits on unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < until) return true;
                until = -1f;
                return false;
            }
        }
        public override void Reset() { until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>A scene load in progress; stops at progress 0.9 while allowSceneActivation is false.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// There is no public completed event here, unlike Unity's AsyncOperation, so callers
        /// cannot attach a handler for Complete to run.
        /// </summary>
        Action<AsyncOperation> onCompleted;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            try { onCompleted?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
