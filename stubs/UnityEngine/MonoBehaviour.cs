// Stand-in for Unity's MonoBehaviour (UnityEngine): the script base class, with coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_OnEnableCalled;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_Destroying;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return CoroutineScheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = SceneRuntime.FindMethod(GetType(), methodName, 0) ?? SceneRuntime.FindMethod(GetType(), methodName, 1);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CoroutineScheduler.CanStart(this)) return null;
            var args = method.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return CoroutineScheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineScheduler.Stop(co => co.m_Owner == this && co.m_Root == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            CoroutineScheduler.Stop(co => co == routine);
        }

        public void StopCoroutine(string methodName)
        {
            CoroutineScheduler.Stop(co => co.m_Owner == this && co.m_MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            CoroutineScheduler.Stop(co => co.m_Owner == this);
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time)
        {
            InvokeScheduler.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            InvokeScheduler.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            InvokeScheduler.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            InvokeScheduler.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return InvokeScheduler.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return InvokeScheduler.IsInvoking(this, methodName);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    // Invoke/InvokeRepeating timers, run by the frame driver on scaled time.
    internal static class InvokeScheduler
    {
        private sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public int frame;
            public bool cancelled;
        }

        private static readonly List<Timer> timers = new List<Timer>();

        public static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.s_Time + Math.Max(0f, time), rate = rate, frame = Time.frameCount });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var t in timers)
                if (ReferenceEquals(t.owner, owner) && (method == null || t.method == method)) t.cancelled = true;
            timers.RemoveAll(t => t.cancelled);
        }

        public static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var t in timers)
                if (!t.cancelled && ReferenceEquals(t.owner, owner) && (method == null || t.method == method)) return true;
            return false;
        }

        public static void RunDue()
        {
            foreach (var t in timers.ToArray())
            {
                if (t.cancelled || t.frame >= Time.frameCount || t.due > Time.s_Time + 1e-6) continue;
                if (t.owner == null) { t.cancelled = true; continue; }
                if (t.rate > 0f) { t.due += t.rate; t.frame = Time.frameCount; }
                else t.cancelled = true;
                var m = SceneRuntime.FindMethod(t.owner.GetType(), t.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                    continue;
                }
                SceneRuntime.Call(t.owner, m);
            }
            timers.RemoveAll(t => t.cancelled);
        }

        public static void Clear()
        {
            timers.Clear();
        }
    }
}
