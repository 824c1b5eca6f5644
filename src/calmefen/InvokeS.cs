using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Runs an action after a delay in seconds, on the frame loop. An owner that has been
    /// destroyed cancels its action.
    /// </summary>
    public static class InvokeS
    {
        public static void Run(Action action, float delaySeconds, object owner = null)
        {
            Runner.Instance.Add(action, delaySeconds, () => {
                var unityOwner = owner as UnityEngine.Object;
                return !(owner is UnityEngine.Object) || unityOwner != null;
            });
        }
    }

    /// <summary>
    /// Runs coroutines on the owner one after another, each starting when the one before has ended.
    /// </summary>
    public static class InvokeSequeue
    {
        public static Coroutine InvokeSequeueEvent(this MonoBehaviour owner, params IEnumerator[] steps)
        {
            return owner.StartCoroutine(Sequence(steps));
        }

        private static IEnumerator Sequence(IEnumerator[] steps)
        {
            foreach (var step in steps) {
                yield return step;
            }
        }
    }

    /// <summary>
    /// Runs an action on the first frame its condition holds.
    /// </summary>
    public static class WaitFor
    {
        public static void Run(Func<bool> until, Action then)
        {
            Runner.Instance.AddWait(until, then);
        }
    }

    /// <summary>
    /// The hidden object whose Update runs the delayed and waiting actions of InvokeS, WaitFor and Loom.
    /// </summary>
    internal class Runner : MonoBehaviour
    {
        private class Entry
        {
            public float time;
            public Action action;
            public Func<bool> condition;
            public Func<bool> alive;
        }

        private static Runner instance;
        private readonly List<Entry> entries = new List<Entry>();

        public static Runner Instance
        {
            get {
                if (instance == null) {
                    var go = new GameObject("[calmefen.Runner]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<Runner>();
                }
                return instance;
            }
        }

        public void Add(Action action, float delay, Func<bool> alive = null)
        {
            lock (entries) {
                entries.Add(new Entry { time = Time.time + delay, action = action, alive = alive });
            }
        }

        public void AddWait(Func<bool> until, Action then)
        {
            lock (entries) {
                entries.Add(new Entry { time = float.MinValue, action = then, condition = until });
            }
        }

        void Update()
        {
            List<Entry> due;
            lock (entries) {
                due = entries.FindAll(e => e.condition != null ? e.condition() : Time.time >= e.time);
                entries.RemoveAll(due.Contains);
            }
            foreach (var entry in due) {
                if (entry.alive == null || entry.alive()) {
                    entry.action();
                }
            }
        }
    }
}

/// <summary>
/// Moves work to and from the main thread: queued actions run on the frame loop.
/// </summary>
public static class Loom
{
    public static void QueueOnMainThread(Action action, float delay = 0f)
    {
        calmefen.Runner.Instance.Add(action, delay);
    }

    /// <summary>
    /// Queues a close button's action.
    /// </summary>
    public static void QueueOnMainThreadForCloseButton(Action action, float delay = 0f)
    {
        QueueOnMainThread(action, delay);
    }

    /// <summary>
    /// Queues a plain button's action.
    /// </summary>
    public static void QueueOnMainThreadForDefaultButton(Action action, float delay = 0f)
    {
        QueueOnMainThread(action, delay);
    }

    /// <summary>
    /// Runs the work; it completes before the call returns.
    /// </summary>
    public static void RunAsync(Action action)
    {
        action();
    }
}
