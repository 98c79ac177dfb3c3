// Stand-in for the Unity engine (UnityEngine.dll): coroutines and what they wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Resumes once this much game time (scaled by Time.timeScale) has passed.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumes at the end of the current frame.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running IEnumerator of a MonoBehaviour, resumed once a frame by Player.Step.
    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_waitUntil;
        int m_frame;
        internal bool m_done;

        Coroutine()
        {
        }

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine();
            co.m_owner = owner;
            co.m_routine = routine;
            co.m_methodName = methodName;
            co.m_stack.Push(routine);
            co.m_frame = Time.frameCount;
            s_running.Add(co);
            co.Advance();
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_running)
            {
                if ((object)co.m_owner == owner && !co.m_done && match(co))
                    co.m_done = true;
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }

        // Resumes, once per frame, every coroutine whose wait is over.
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co.m_done)
                    continue;
                // Only a destroyed owner ends a coroutine in this stub. Unity also stops every
                // coroutine of a MonoBehaviour whose GameObject is deactivated, and that is not
                // checked here.
                if (co.m_owner.m_destroyed)
                {
                    co.m_done = true;
                    continue;
                }
                if (co.m_wait is WaitForEndOfFrame)
                {
                    if (!endOfFrame)
                        continue;
                }
                else if (endOfFrame || co.m_frame >= Time.frameCount || !co.Ready())
                    continue;
                co.m_frame = Time.frameCount;
                co.Advance();
            }
            s_running.RemoveAll(co => co.m_done);
        }

        bool Ready()
        {
            if (m_wait is WaitForSeconds)
                return Time.time >= m_waitUntil;
            WWW www = m_wait as WWW;
            if (www != null)
                return www.WaitDone();
            AsyncOperation op = m_wait as AsyncOperation;
            if (op != null)
                return op.isDone;
            Coroutine co = m_wait as Coroutine;
            if (co != null)
                return co.m_done;
            return true;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested at once.
        void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        m_done = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = current;
                WaitForSeconds wfs = current as WaitForSeconds;
                if (wfs != null)
                    m_waitUntil = Time.time + wfs.m_Seconds;
                Coroutine other = current as Coroutine;
                if (other != null && other.m_done)
                    continue;
                return;
            }
        }
    }
}
