namespace Alsanor.Hex4
{
    /// <summary>
    /// One avatar item (costume part) of the "avatar_item" config.
    /// </summary>
    public interface IAvatarItem : IUpdateable
    {
        int id { get; }
    }

    /// <summary>
    /// The avatar items of the "avatar_item" config, by id.
    /// </summary>
    public interface IAvatarItemDic : IUpdateable
    {
    }
}
