using System;
using System.Reflection;
using Alsanor.Environment;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Helpers the views and commands share.
/// </summary>
public static class GlobalGameFunction
{
    /// <summary>
    /// True when the running app version is below the given one; an empty version is never above it.
    /// </summary>
    public static bool IsApplicationVersionLessThan(string version)
    {
        if (string.IsNullOrEmpty(version) || !Version.TryParse(version, out var other)) {
            return false;
        }
        return Version.TryParse(BuildEnvironmentConfig.current.appVersion, out var current) && current < other;
    }

    /// <summary>
    /// Starts the customer-support service; no support service exists here.
    /// </summary>
    public static void InitZendeskService()
    {
    }

    /// <summary>
    /// Plays a Spine animation on track 0, or returns null when the skeleton has no state yet.
    /// </summary>
    public static TrackEntry PlaySpineAnimationSafe(SkeletonAnimation skeleton, string animationName, bool loop)
    {
        if (skeleton == null || skeleton.state == null) {
            return null;
        }
        return skeleton.state.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// Plays a Spine animation on track 0 (once unless looped), or returns null when the skeleton has no state yet.
    /// </summary>
    public static TrackEntry PlaySpineAnimationSafe(SkeletonGraphic skeleton, string animationName, bool loop = false)
    {
        if (skeleton == null || skeleton.AnimationState == null) {
            return null;
        }
        return skeleton.AnimationState.SetAnimation(0, animationName, loop);
    }

    const int OVERLAY_SORTING_ORDER = 100;

    /// <summary>
    /// Draws the object above the other views (its own sorted Canvas), or back in its place.
    /// </summary>
    public static void SetUIOverlaySorting(GameObject target, bool overlay)
    {
        var canvas = target.GetComponent<Canvas>();
        if (canvas == null) canvas = target.AddComponent<Canvas>();
        canvas.overrideSorting = overlay;
        canvas.sortingOrder = overlay ? OVERLAY_SORTING_ORDER : 0;
    }

    const float VIEW_ANIMATION_TIME = 0.2f;

    /// <summary>
    /// Shrinks the view away, then calls its SmallViewClose.
    /// </summary>
    public static void PlaySmallViewCloseAnimation(GameObject view)
    {
        PlayViewCloseAnimation(view, "SmallViewClose");
    }

    /// <summary>
    /// Shrinks the view away, then calls its LargeViewClose.
    /// </summary>
    public static void PlayLargeViewCloseAnimation(GameObject view)
    {
        PlayViewCloseAnimation(view, "LargeViewClose");
    }

    /// <summary>
    /// Grows the view from nothing to its size.
    /// </summary>
    public static void PlayLargeViewOpenAnimation(GameObject view)
    {
        view.transform.localScale = Vector3.zero;
        view.transform.DOScale(Vector3.one, VIEW_ANIMATION_TIME);
    }

    /// <summary>
    /// Once shrunk, the view's components get the close call; a panel with no such component is hidden.
    /// </summary>
    private static void PlayViewCloseAnimation(GameObject view, string closeMethod)
    {
        view.transform.DOScale(Vector3.zero, VIEW_ANIMATION_TIME).OnComplete(() => {
            view.transform.localScale = Vector3.one;
            bool closed = false;
            foreach (var script in view.GetComponents<MonoBehaviour>()) {
                MethodInfo method = script.GetType().GetMethod(closeMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(script, null);
                    closed = true;
                }
            }
            if (!closed) {
                view.SetActive(false);
            }
        });
    }
}

namespace Alsanor.Hex4
{
    /// <summary>
    /// Addresses of the game's services; set HEX4_RESOURCE_URL to point them elsewhere.
    /// </summary>
    public static class ServiceConsts
    {
        public static string GetResourceURL()
        {
            return System.Environment.GetEnvironmentVariable("HEX4_RESOURCE_URL") ?? "http://localhost/hex4";
        }
    }
}
