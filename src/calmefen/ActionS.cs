using System;
using System.Collections;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A timed action on a game object, stepped each frame from 0 to 1 over Duration: onFrameFunc gets
    /// the progress, onCompleteFunc runs at the end.
    /// </summary>
    public class ActionS
    {
        /// <summary>
        /// In seconds. A Duration of 0 or less finishes on the first frame.
        /// </summary>
        public float Duration;
        public float Elapsed;
        public GameObject Target;
        public Action<float> onFrameFunc;
        public Action<ActionS> onCompleteFunc;

        /// <summary>
        /// The object whose coroutines run the actions.
        /// </summary>
        public static MonoBehaviour GetActionDelegate()
        {
            return Runner.Instance;
        }

        /// <summary>
        /// Begin runs now, so subclasses capture the target's state at this call, not at Create.
        /// </summary>
        public ActionS RunAction(GameObject target)
        {
            Target = target;
            Begin();
            GetActionDelegate().StartCoroutine(Run());
            return this;
        }

        IEnumerator Run()
        {
            float t = 0;
            while (t < 1)
            {
                // Yields first, so the first step comes on the next frame, and Step never sees t =
                // 0.
                yield return null;
                // Time.deltaTime is scaled, so a time scale of 0 holds the action.
                Elapsed += Time.deltaTime;
                // Clamped so the last step lands exactly on 1. Example: Duration 0.5 and Elapsed
                // 0.2 give t = 0.4.
                t = Duration <= 0 ? 1 : Mathf.Min(1, Elapsed / Duration);
                // With no target (destroyed in Unity compares as null), Step is skipped, but
                // onFrameFunc and onCompleteFunc still run.
                if (Target != null) Step(t);
                if (onFrameFunc != null) onFrameFunc(t);
            }
            // Runs once, after the step with t = 1.
            if (onCompleteFunc != null) onCompleteFunc(this);
        }

        protected virtual void Begin() { }

        protected internal virtual void Step(float t) { }
    }

    public class MoveTo : ActionS
    {
        Vector3 from, to;

        public static MoveTo Create(Vector3 to, float duration) { return new MoveTo { to = to, Duration = duration }; }

        /// <summary>
        /// The start point is the position when the action runs, not when it was created.
        /// </summary>
        protected override void Begin() { from = Target.transform.position; }

        /// <summary>
        /// Linear: t = 0.5 puts the target halfway.
        /// </summary>
        protected internal override void Step(float t) { Target.transform.position = from + (to - from) * t; }
    }

    public class ScaleTo : ActionS
    {
        Vector3 from, to;

        public static ScaleTo Create(Vector3 to, float duration) { return new ScaleTo { to = to, Duration = duration }; }

        protected override void Begin() { from = Target.transform.localScale; }

        protected internal override void Step(float t) { Target.transform.localScale = from + (to - from) * t; }
    }

    /// <summary>
    /// A move along the curve from one point to another bent by the control point.
    /// </summary>
    public class CurveMoveTo : ActionS
    {
        Vector3 from, to, control;

        public static CurveMoveTo Create(Vector3 from, Vector3 to, float duration, Vector3[] controls)
        {
            // Without a control point the midpoint is used, which makes the curve a straight line.
            return new CurveMoveTo { from = from, to = to, control = controls.Length > 0 ? controls[0] : (from + to) * 0.5f, Duration = duration };
        }

        protected internal override void Step(float t)
        {
            // Quadratic Bézier weights. At t = 0.5 they are 0.25 from, 0.5 control, 0.25 to, and
            // they always sum to 1.
            Target.transform.position = from * ((1 - t) * (1 - t)) + control * (2 * t * (1 - t)) + to * (t * t);
        }
    }

    /// <summary>
    /// Runs another action with its speed following the curve through three (time, speed) points.
    /// </summary>
    public class Accelerate : ActionS
    {
        public struct ControlPoint
        {
            public float time, speed;

            public ControlPoint(float time, float speed)
            {
                this.time = time;
                this.speed = speed;
            }
        }

        public enum AccelerateMode { ParabolaMode }

        ActionS inner;
        ControlPoint p0, p1, p2;
        float total;

        public static Accelerate Create(ActionS inner, ControlPoint p0, ControlPoint p1, ControlPoint p2, AccelerateMode mode)
        {
            // Takes inner's duration. Inner is stepped by this action rather than run on its own.
            var action = new Accelerate { inner = inner, p0 = p0, p1 = p1, p2 = p2, Duration = inner.Duration };
            // The distance at t = 1 normalizes progress so inner reaches 1 exactly at the end. The
            // speeds must make it nonzero.
            action.total = action.Distance(1);
            return action;
        }

        protected internal override void Step(float t)
        {
            inner.Target = Target;
            // Example: speed 1 at all three points gives Distance(t) = t and total = 1, so inner
            // gets t unchanged.
            inner.Step(Distance(t) / total);
        }

        // The distance covered by time t at the speed through the three points.
        float Distance(float t)
        {
            float d = 0;
            // Midpoint rule over 20 equal slices of width t / 20.
            for (int i = 0; i < 20; i++)
            {
                float s = t * (i + 0.5f) / 20;
                d += Speed(s) * t / 20;
            }
            return d;
        }

        /// <summary>
        /// The quadratic through the three (time, speed) points. The three times must differ, or a
        /// denominator is zero.
        /// </summary>
        float Speed(float s)
        {
            return p0.speed * (s - p1.time) * (s - p2.time) / ((p0.time - p1.time) * (p0.time - p2.time))
                + p1.speed * (s - p0.time) * (s - p2.time) / ((p1.time - p0.time) * (p1.time - p2.time))
                + p2.speed * (s - p0.time) * (s - p1.time) / ((p2.time - p0.time) * (p2.time - p1.time));
        }
    }

    /// <summary>
    /// Game objects made from prefabs by path and kept for reuse when recycled.
    /// </summary>
    public static class PrefabExtensions
    {
        static readonly System.Collections.Generic.Dictionary<GameObject, string> paths = new System.Collections.Generic.Dictionary<GameObject, string>();

        /// <summary>
        /// Reuses the first inactive object made from this path and activates it. Only objects made
        /// here are in the pool.
        /// </summary>
        public static GameObject InstantiateWithPool(string path)
        {
            foreach (var pair in paths)
            {
                if (pair.Value == path && pair.Key != null && !pair.Key.activeSelf)
                {
                    pair.Key.SetActive(true);
                    return pair.Key;
                }
            }
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
            // Kept registered until DestroyAllGameObjectsWithPool. Objects destroyed elsewhere
            // stay listed but are skipped by the null check above.
            paths[go] = path;
            return go;
        }

        public static void RecyclingWithPool(GameObject go)
        {
            // Only deactivates. The object stays registered and can be handed out again.
            if (go != null) go.SetActive(false);
        }

        public static void DestroyWithPool(this GameObject go)
        {
            RecyclingWithPool(go);
        }

        public static void DestroyAllGameObjectsWithPool(string path)
        {
            // Iterates a copy, because removing from the dictionary while enumerating it would
            // throw.
            foreach (var pair in new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<GameObject, string>>(paths))
            {
                if (pair.Value != path) continue;
                paths.Remove(pair.Key);
                UnityEngine.Object.Destroy(pair.Key);
            }
        }

        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            // Includes inactive children and the object itself.
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = layer;
        }

        public static MoveTo MoveTo(this GameObject go, Vector3 to, float duration)
        {
            // The cast holds because RunAction returns this.
            return (MoveTo)calmefen.MoveTo.Create(to, duration).RunAction(go);
        }
    }
}
