// Stand-in helper (UnityEngine): a hidden object whose Update runs the per-frame work of stand-ins that are no scripts (tweens, video players).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The updater object "[StandInUpdater]" is made on first use, kept across scene loads (DontDestroyOnLoad) and
    // runs every registered hook in its Update. When it is destroyed (FrameDriver.Reset destroys everything) the
    // reset hooks run, so the stand-ins drop their state, and the next use makes a new one.
    internal static class StandInUpdater
    {
        private static readonly List<Action> s_Updates = new List<Action>();
        private static readonly List<Action> s_Resets = new List<Action>();
        private static StandInUpdaterBehaviour s_Runner;

        internal static void Register(Action onUpdate, Action onReset)
        {
            if (!s_Updates.Contains(onUpdate)) s_Updates.Add(onUpdate);
            if (!s_Resets.Contains(onReset)) s_Resets.Add(onReset);
        }

        internal static void Ensure()
        {
            if (s_Runner != null) return;
            var go = new GameObject("[StandInUpdater]", true);
            Object.DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<StandInUpdaterBehaviour>();
        }

        // Each hook runs on its own: an exception is reported as the frame driver reports script exceptions.
        internal static void RunUpdates()
        {
            foreach (var hook in s_Updates.ToArray())
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    SceneRuntime.Report(e);
                }
            }
        }

        internal static void Gone(StandInUpdaterBehaviour runner)
        {
            if (!ReferenceEquals(runner, s_Runner)) return;
            s_Runner = null;
            foreach (var reset in s_Resets.ToArray()) reset();
        }
    }

    internal sealed class StandInUpdaterBehaviour : MonoBehaviour
    {
        private void Update() => StandInUpdater.RunUpdates();

        private void OnDestroy() => StandInUpdater.Gone(this);
    }
}
