using System;
using Spine;
using Spine.Unity;
using Alsanor.Environment;

/// <summary>
/// Helpers the views and commands share.
/// </summary>
public static partial class GlobalGameFunction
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
