namespace Alsanor.Hex4
{
    /// <summary>
    /// The corner animations of the "corner_anim" config.
    /// </summary>
    public interface ICornerAnimList : IUpdateable
    {
    }

    public class CornerAnimList : ConfigEntries, ICornerAnimList
    {
    }

    /// <summary>
    /// The level locks of the "level_lock" config.
    /// </summary>
    public interface ILevelUnlockList : IUpdateable
    {
    }

    public class LevelUnlockList : ConfigEntries, ILevelUnlockList
    {
    }

    /// <summary>
    /// The feature unlocks of the "unlock_config" config.
    /// </summary>
    public interface IUnlockConfigList : IUpdateable
    {
    }

    public class UnlockConfigList : ConfigEntries, IUnlockConfigList
    {
    }

    /// <summary>
    /// The avatar animations of the "animation" config.
    /// </summary>
    public interface IAvatarAnimationList : IUpdateable
    {
    }

    public class AvatarAnimationList : ConfigEntries, IAvatarAnimationList
    {
    }
}
