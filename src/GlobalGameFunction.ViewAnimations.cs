using System;
using System.Reflection;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The open and close animations of the popup views.
/// </summary>
public static partial class GlobalGameFunction
{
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

    private static void PlayViewCloseAnimation(GameObject view, string closeMethod)
    {
        view.transform.DOScale(Vector3.zero, VIEW_ANIMATION_TIME).OnComplete(() => {
            view.transform.localScale = Vector3.one;
            foreach (var script in view.GetComponents<MonoBehaviour>()) {
                MethodInfo method = script.GetType().GetMethod(closeMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(script, null);
                }
            }
        });
    }
}
