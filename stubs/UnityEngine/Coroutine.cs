// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, YieldInstruction, the Wait* instructions and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal bool m_WaitDoneAtYield;
        internal bool m_Done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_Until;

        public WaitForSecondsRealtime(float time)
        {
            // The deadline is fixed when the object is built, so one instance cannot be reused.
            // Unity's WaitForSecondsRealtime starts timing at its first keepWaiting check and
            // resets once the wait ends.
            m_Until = Time.s_Realtime + time;
        }

        public override bool keepWaiting => Time.s_Realtime + 1e-6 < m_Until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    // Runs coroutines the way Unity does: the first step inside StartCoroutine, later steps after Update
    // (WaitForEndOfFrame ones at the end of the frame); a coroutine ends with its owner's destruction or deactivation.
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        public static bool CanStart(MonoBehaviour owner)
        {
            var go = owner.m_GameObject;
            if (go == null || !go.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (go == null ? "" : go.name) + "' is inactive!");
                return false;
            }
            return true;
        }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!CanStart(owner)) return null;
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        public static void Stop(Predicate<Coroutine> match)
        {
            foreach (var co in running)
                if (match(co)) co.m_Done = true;
            running.RemoveAll(co => co.m_Done);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            if (running.Count > 0) Stop(co => ReferenceEquals(co.m_Owner, owner));
        }

        public static void Clear()
        {
            foreach (var co in running) co.m_Done = true;
            running.Clear();
        }

        // The pass after Update: everything but WaitForEndOfFrame.
        public static void RunPass()
        {
            foreach (var co in running.ToArray())
            {
                if (co.m_Done || co.m_Wait is WaitForEndOfFrame) continue;
                if (!OwnerAlive(co)) continue;
                if (IsReady(co)) Advance(co);
            }
            running.RemoveAll(co => co.m_Done);
        }

        public static void RunEndOfFrame()
        {
            foreach (var co in running.ToArray())
            {
                if (co.m_Done || !(co.m_Wait is WaitForEndOfFrame)) continue;
                if (!OwnerAlive(co)) continue;
                Advance(co);
            }
            running.RemoveAll(co => co.m_Done);
        }

        private static bool OwnerAlive(Coroutine co)
        {
            var owner = co.m_Owner;
            if (owner == null || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                co.m_Done = true;
                return false;
            }
            return true;
        }

        private static bool IsReady(Coroutine co)
        {
            bool nextFrame = Time.frameCount > co.m_WaitFrame;
            switch (co.m_Wait)
            {
                case WaitForSeconds _:
                    return nextFrame && Time.s_Time + 1e-6 >= co.m_WaitUntil;
                case Coroutine other:
                    return other.m_Done && (nextFrame || !co.m_WaitDoneAtYield);
                case AsyncOperation op:
                    return op.isDone && (nextFrame || !co.m_WaitDoneAtYield);
                case CustomYieldInstruction custom:
                    return nextFrame && !custom.keepWaiting;
                default:
                    return nextFrame;
            }
        }

        private static void Advance(Coroutine co)
        {
            HashSet<IEnumerator> pushedNow = null;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.m_Done = true;
                    SceneRuntime.Report(e);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        ResumeWaiters(co);
                        return;
                    }
                    // A nested routine that ended within this same step lets its parent go on next frame.
                    if (pushedNow != null && pushedNow.Contains(top))
                    {
                        SetWait(co, null);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    (pushedNow ??= new HashSet<IEnumerator>()).Add(nested);
                    co.m_Stack.Push(nested);
                    continue;
                }
                SetWait(co, current);
                return;
            }
        }

        // As in Unity, a coroutine waiting on another one goes on as soon as that one ends.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (var co in running.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Wait, finished) && OwnerAlive(co)) Advance(co);
        }

        private static void SetWait(Coroutine co, object wait)
        {
            co.m_Wait = wait;
            co.m_WaitFrame = Time.frameCount;
            if (wait is WaitForSeconds w) co.m_WaitUntil = Time.s_Time + w.m_Seconds;
            else if (wait is Coroutine c) co.m_WaitDoneAtYield = c.m_Done;
            else if (wait is AsyncOperation op) co.m_WaitDoneAtYield = op.isDone;
        }
    }
}
