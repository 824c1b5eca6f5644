using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The views' open and close animations. A close animation ends by calling the view's LargeViewClose or
/// SmallViewClose, which closes it.
/// </summary>
public static partial class GlobalGameFunction
{
    public static void PlayLargeViewOpenAnimation(GameObject view)
    {
        PlayViewAnimation(view, null);
    }

    public static void PlayLargeViewCloseAnimation(GameObject view)
    {
        PlayViewAnimation(view, "LargeViewClose");
    }

    public static void PlaySmallViewCloseAnimation(GameObject view)
    {
        PlayViewAnimation(view, "SmallViewClose");
    }

    /// <summary>
    /// Plays a Spine animation on track 0 of a UI skeleton, or returns null when it has no state yet.
    /// </summary>
    public static TrackEntry PlaySpineAnimationSafe(SkeletonGraphic skeleton, string animationName, bool loop)
    {
        if (skeleton == null || skeleton.AnimationState == null) {
            return null;
        }
        return skeleton.AnimationState.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// When the view's animator has played, the named method of its components runs, public or private.
    /// </summary>
    private static void PlayViewAnimation(GameObject view, string endCallBack)
    {
        calmefen.UnityHelper.CallOnAnimationEnd(view.GetComponent<Animator>(), () => {
            if (endCallBack == null || view == null) {
                return;
            }
            foreach (var component in view.GetComponents<MonoBehaviour>()) {
                var method = component.GetType().GetMethod(endCallBack, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(component, null);
                }
            }
        });
    }
}
