// Unity engine stand-in (engine code that cannot be had here): coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress here is only ever 0.9 before completion and 1 after, unlike Unity, where it
        /// climbs from 0 as the load goes on.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0.9f; } }
        internal void Complete() { m_done = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_finished;
        object m_wait;            // what the routine yielded
        float m_resumeAt;
        int m_resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; }

        internal void Stop()
        {
            m_finished = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return !m_finished && m_wait is WaitForEndOfFrame; } }

        // Runs the routine up to its next yield.
        internal void MoveNext()
        {
            if (m_finished) return;
            bool more;
            try { more = m_routine.MoveNext(); }
            catch (Exception e) { Stop(); Debug.LogException(e); return; }
            if (m_finished) return;
            if (!more) { Stop(); return; }
            m_wait = m_routine.Current;
            m_resumeFrame = Time.frameCount + 1;
            if (m_wait is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
            else if (m_wait is IEnumerator nested && !(m_wait is CustomYieldInstruction)) m_wait = m_owner.StartCoroutine(nested);
        }

        // Whether the routine may go on this frame (not called for WaitForEndOfFrame).
        internal bool Ready()
        {
            switch (m_wait)
            {
                case WaitForSeconds _: return Time.time >= m_resumeAt - 1e-5f;
                case Coroutine c: return c.m_finished;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case WaitForEndOfFrame _: return false;
                default: return Time.frameCount >= m_resumeFrame;
            }
        }
    }
}
