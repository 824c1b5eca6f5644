// Stand-in for the UI tween library's TweenAlpha: fades the object's CanvasGroup from its alpha to the given one
// over the duration, on the frame driver (a tween of the DOTween stand-in).
using UnityEngine;

public static class TweenAlpha
{
    public static void Begin(GameObject go, float duration, float alpha)
    {
        var group = go.GetComponent<CanvasGroup>();
        float start = 0f;
        new DG.Tweening.Tweener(group, duration, () => start = group.alpha, e => group.alpha = start + (alpha - start) * e);
    }
}
