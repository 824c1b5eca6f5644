using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class GlobalGameFunction
{
    const int OVERLAY_SORTING_ORDER = 100;

    /// <summary>
    /// Plays a Spine animation once on track 0.
    /// </summary>
    public static TrackEntry PlaySpineAnimationSafe(SkeletonGraphic skeleton, string animationName)
    {
        return PlaySpineAnimationSafe(skeleton, animationName, false);
    }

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
}
