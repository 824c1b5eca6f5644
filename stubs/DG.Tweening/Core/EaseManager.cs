// Stand-in for DOTween's easing functions (namespace DG.Tweening.Core.Easing): the eased position for a linear one (0..1).
namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        // t runs 0..1; Unset counts as DOTween's default, OutQuad.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
