// Stand-in for DOTween's Tween, Tweener, TweenCallback, Ease and path enums (namespace DG.Tweening): tweens run on the frame driver.
using System;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InQuad = 2,
        OutQuad = 3,
        InOutQuad = 4
    }

    public enum PathType
    {
        Linear = 0,
        CatmullRom = 1
    }

    public enum PathMode
    {
        Ignore = 0,
        Full3D = 1
    }

    // A tween starts on the frame after it is made: its start value is read then, and each frame moves it along its
    // eased course on scaled time; after its duration (0: on that first frame) it sets its end value, ends, and calls
    // OnComplete. A tween whose target Unity object is destroyed is killed without completing.
    public abstract class Tween
    {
        internal readonly object m_Target;
        internal readonly float m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal int m_Frame = Time.frameCount;
        internal float m_Elapsed;
        internal bool m_Started;
        internal bool m_Ended;

        internal Tween(object target, float duration)
        {
            m_Target = target;
            m_Duration = Math.Max(0f, duration);
            TweenManager.Add(this);
        }

        internal bool TargetDestroyed => m_Target is UnityEngine.Object o && o == null;

        internal abstract void Begin();

        internal abstract void Apply(float eased);

        // Advances by dt seconds; true when the tween has reached its end.
        internal bool Step(float dt)
        {
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            m_Elapsed += dt;
            float t = m_Duration <= 0f || m_Elapsed >= m_Duration - 1e-5f ? 1f : m_Elapsed / m_Duration;
            Apply(EaseManager.Evaluate(m_Ease, t));
            return t >= 1f;
        }

        // Ends the tween; with complete, it sets its end value and calls OnComplete.
        internal void End(bool complete)
        {
            if (m_Ended) return;
            m_Ended = true;
            TweenManager.Remove(this);
            if (!complete) return;
            if (!m_Started) Begin();
            m_Started = true;
            Apply(1f);
            m_OnComplete?.Invoke();
        }
    }

    // A tween of one value, set through the given actions: begin reads the start value, apply sets the value for an
    // eased position 0..1 between start and end.
    public class Tweener : Tween
    {
        private readonly Action m_Begin;
        private readonly Action<float> m_Apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply) : base(target, duration)
        {
            m_Begin = begin;
            m_Apply = apply;
        }

        internal override void Begin() => m_Begin();

        internal override void Apply(float eased) => m_Apply(eased);
    }
}
