using System.Reflection;
using UnityEngine;

/// <summary>
/// The views' close animations.
/// </summary>
public static partial class GlobalGameFunction
{
    /// <summary>
    /// Plays a small view's close animation; at its end the view's SmallViewClose closes it.
    /// </summary>
    public static void PlaySmallViewCloseAnimation(GameObject view)
    {
        PlayViewCloseAnimation(view, "SmallViewClose");
    }

    /// <summary>
    /// Plays a large view's close animation; at its end the view's LargeViewClose closes it.
    /// </summary>
    public static void PlayLargeViewCloseAnimation(GameObject view)
    {
        PlayViewCloseAnimation(view, "LargeViewClose");
    }

    private static void PlayViewCloseAnimation(GameObject view, string onEnd)
    {
        calmefen.InvokeS.Run(() => {
            foreach (var component in view.GetComponents<MonoBehaviour>()) {
                component.GetType().GetMethod(onEnd, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }, 0.2f, view);
    }
}
