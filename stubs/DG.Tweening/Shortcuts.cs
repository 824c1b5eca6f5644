// Stand-in for DOTween's DOTween class and shortcut/settings extensions (namespace DG.Tweening): the calls the game makes.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens only the alpha of the colour the getter gives, keeping its other channels.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter().a, e =>
            {
                var c = getter();
                c.a = start + (endValue - start) * e;
                setter(c);
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween; with complete, it first jumps to its end value and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false) => t.End(complete);
    }

    public static class ShortcutExtensions
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.position, e =>
            {
                var p = Lerp(start, endValue, e);
                target.position = snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return new Tweener(target, duration, () => start = target.localScale, e => target.localScale = Lerp(start, endValue, e));
        }

        // Moves along the waypoints from the current position at an even speed, ending on the last one; CatmullRom
        // bends through them, sampled `resolution` times per segment. The mode only orients objects in DOTween.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            // gizmoColor is never read here, whereas DOTween uses it to colour the path it draws
            // as a gizmo in the editor while the tween runs.
            return new Tweener(target, duration, () =>
            {
                var knots = new List<Vector3> { target.position };
                knots.AddRange(path ?? new Vector3[0]);
                Sample(knots, pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1, points, lengths);
            }, e => target.position = PointAt(points, lengths, e));
        }

        private static void Sample(List<Vector3> k, int perSegment, List<Vector3> points, List<float> lengths)
        {
            points.Add(k[0]);
            lengths.Add(0f);
            for (int i = 0; i + 1 < k.Count; i++)
            {
                Vector3 p0 = k[Math.Max(0, i - 1)], p1 = k[i], p2 = k[i + 1], p3 = k[Math.Min(k.Count - 1, i + 2)];
                for (int s = 1; s <= perSegment; s++)
                {
                    float u = (float)s / perSegment, u2 = u * u, u3 = u2 * u;
                    var p = perSegment == 1 ? p2 : 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
                    lengths.Add(lengths[lengths.Count - 1] + Vector3.Distance(points[points.Count - 1], p));
                    points.Add(p);
                }
            }
        }

        private static Vector3 PointAt(List<Vector3> points, List<float> lengths, float e)
        {
            float total = lengths[lengths.Count - 1];
            if (e >= 1f || total <= 0f) return points[points.Count - 1];
            float d = Math.Max(0f, e) * total;
            int i = lengths.FindIndex(l => l >= d);
            if (i <= 0) return points[0];
            float span = lengths[i] - lengths[i - 1];
            return Lerp(points[i - 1], points[i], span <= 0f ? 1f : (d - lengths[i - 1]) / span);
        }
    }
}
