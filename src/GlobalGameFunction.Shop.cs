using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;

public static partial class GlobalGameFunction
{
    /// <summary>
    /// Plays a Spine animation on track 0, or returns null when the skeleton has no state yet.
    /// </summary>
    public static TrackEntry PlaySpineAnimationSafe(SkeletonGraphic skeleton, string animationName, bool loop)
    {
        if (skeleton == null || skeleton.AnimationState == null) {
            return null;
        }
        return skeleton.AnimationState.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// Plays a small view's close animation; at its end the view's SmallViewClose closes it.
    /// </summary>
    public static void PlaySmallViewCloseAnimation(GameObject view)
    {
        calmefen.InvokeS.Run(() => {
            foreach (var component in view.GetComponents<MonoBehaviour>()) {
                component.GetType().GetMethod("SmallViewClose", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }, 0.2f, view);
    }
}
