// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // Time.realtimeSinceStartup in this stub moves only when Engine.Frame runs, by
                // FrameTime each time, so this wait counts frames driven by the host rather than
                // wall-clock time as in Unity.
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until) return true;
                m_Until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame, Fixed, Custom, Child }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Wait m_Wait;
        float m_Until;
        int m_YieldFrame;
        int m_YieldTick;
        CustomYieldInstruction m_Custom;
        Coroutine m_Child;
        Coroutine m_Waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool IsReady(Coroutines.Phase phase)
        {
            switch (m_Wait)
            {
                case Wait.EndOfFrame: return phase == Coroutines.Phase.EndOfFrame && Coroutines.Tick > m_YieldTick;
                case Wait.Fixed: return phase == Coroutines.Phase.Fixed && Coroutines.Tick > m_YieldTick;
            }
            if (phase != Coroutines.Phase.Update || Time.frameCount <= m_YieldFrame) return false;
            switch (m_Wait)
            {
                case Wait.Seconds: return Time.time >= m_Until;
                case Wait.Custom: return !m_Custom.keepWaiting;
                case Wait.Child: return m_Child.m_Done;
            }
            return true;
        }

        // Runs the routine until its next yield (nested enumerators run at once, like Unity).
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        // A routine waiting on this one goes on at once, as in Unity.
                        Coroutine waiter = m_Waiter;
                        m_Waiter = null;
                        if (waiter != null && !waiter.m_Done && waiter.m_Wait == Wait.Child && waiter.m_Child == this) waiter.Step();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                m_YieldFrame = Time.frameCount;
                m_YieldTick = Coroutines.Tick;
                if (current is WaitForSeconds)
                {
                    m_Wait = Wait.Seconds;
                    m_Until = Time.time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame) m_Wait = Wait.EndOfFrame;
                else if (current is WaitForFixedUpdate) m_Wait = Wait.Fixed;
                else if (current is Coroutine)
                {
                    m_Wait = Wait.Child;
                    m_Child = (Coroutine)current;
                    if (!m_Child.m_Done) m_Child.m_Waiter = this;
                }
                else if (current is CustomYieldInstruction) { m_Wait = Wait.Custom; m_Custom = (CustomYieldInstruction)current; }
                else if (current is IEnumerator) { m_Stack.Push((IEnumerator)current); continue; }
                else m_Wait = Wait.NextFrame;
                return;
            }
        }
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> all = new List<Coroutine>();
        internal static int Tick;

        internal static void Add(Coroutine co) { all.Add(co); }

        internal static void Run(Phase phase)
        {
            Tick++;
            Coroutine[] snapshot = all.ToArray();
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done) continue;
                bool ready;
                try { ready = co.IsReady(phase); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); continue; }
                if (ready) co.Step();
            }
            all.RemoveAll(c => c.m_Done);
        }

        internal static void Clear() { all.Clear(); Tick = 0; }
    }

    internal static class Invokes
    {
        class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            all.Add(new Entry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in all)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
            all.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in all)
                if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method)) return true;
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in all.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.time < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else e.cancelled = true;
                Messages.Call(e.owner, e.method, null, false);
            }
            all.RemoveAll(e => e.cancelled);
        }

        internal static void Clear() { all.Clear(); }
    }
}
