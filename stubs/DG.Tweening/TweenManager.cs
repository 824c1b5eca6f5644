// Stand-in for DOTween's internal tween manager (namespace DG.Tweening): the running tweens, advanced each frame by the stand-in updater.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            StandInUpdater.Register(Update, Clear);
            StandInUpdater.Ensure();
            s_Tweens.Add(t);
        }

        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        private static void Clear()
        {
            foreach (var t in s_Tweens) t.m_Ended = true;
            s_Tweens.Clear();
        }

        private static void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.m_Ended || t.m_Frame == Time.frameCount) continue;
                try
                {
                    if (t.TargetDestroyed) t.End(false);
                    else if (t.Step(Time.deltaTime)) t.End(true);
                }
                catch (Exception e)
                {
                    t.m_Ended = true;
                    Remove(t);
                    SceneRuntime.Report(e);
                }
            }
        }
    }
}
