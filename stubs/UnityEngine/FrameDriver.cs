// Stand-in for Unity's player loop (UnityEngine): FrameDriver, the static frame stepper the host and tests drive frames with.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class FrameDriver
    {
        private static bool s_InFrame;

        // Exceptions thrown by scripts (lifecycle messages, coroutines, Invoke, scene builds) during frames; Unity logs
        // them and goes on, and so does the driver. Cleared by Reset.
        public static IReadOnlyList<Exception> Exceptions => SceneRuntime.exceptions;

        // One frame: Time advances (scaled by Time.timeScale; unscaled and realtime by deltaTime), pending Starts run,
        // then Update, async operations, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines and finally
        // the objects destroyed with Destroy (and delayed Destroys that came due).
        public static void Step(float deltaTime)
        {
            if (s_InFrame) throw new InvalidOperationException("FrameDriver.Step called from inside a frame.");
            s_InFrame = true;
            try
            {
                SceneRuntime.Compact();
                Time.Advance(deltaTime);
                SceneRuntime.QueueDueTimedDestroys();
                SceneRuntime.RunStarts();
                SceneRuntime.RunUpdate("Update");
                AsyncOperation.RunFrame();
                CoroutineScheduler.RunPass();
                InvokeScheduler.RunDue();
                SceneRuntime.RunUpdate("LateUpdate");
                CoroutineScheduler.RunEndOfFrame();
                SceneRuntime.RunPendingDestroys();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        // Destroys every object (their OnDisable/OnDestroy run), drops prefab templates and cached assets, registered
        // and loaded scenes, coroutines, Invoke timers, the PlayerPrefs cache (reloaded from its file on next use),
        // Time, the Application/Screen settings and the keys pressed, so that each test starts clean.
        public static void Reset()
        {
            if (s_InFrame) throw new InvalidOperationException("FrameDriver.Reset called from inside a frame.");
            SceneRuntime.Reset();
            CoroutineScheduler.Clear();
            InvokeScheduler.Clear();
            AsyncOperation.Clear();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.ClearCache();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Input.Reset();
            SceneRuntime.exceptions.Clear();
        }
    }
}
