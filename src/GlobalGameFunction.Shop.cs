using Spine;
using Spine.Unity;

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

}
