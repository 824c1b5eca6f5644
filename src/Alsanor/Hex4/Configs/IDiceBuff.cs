namespace Alsanor.Hex4
{
    /// <summary>
    /// One buff a dice roll can give, with its weight.
    /// </summary>
    public interface IDiceBuff : IUpdateable
    {
        int item_id { get; }
        int percent { get; set; }
        int rare_type { get; }
        int flag { get; }
        bool boss_only { get; }
    }

    /// <summary>
    /// The dice buff tables. Nothing calls them through this interface, and no
    /// config fills them.
    /// </summary>
    public interface IDiceBuffDic
    {
    }
}
