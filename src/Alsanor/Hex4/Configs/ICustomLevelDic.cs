using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The per-level settings of the "levels_custom" config: energy cost, awards, the hard mark
    /// and the item slots offered before and during the level.
    /// </summary>
    public interface ICustomLevel : IUpdateable
    {
        int level { get; }
        int energy { get; }
        int hard_mark { get; }
        int first_award { get; }
        int coin_award { get; }
        List<StartItemDiscountInfo> GetStartItems();
        List<LevelItemDiscountInfo> GetLevelItems();
        LevelItemDiscountInfo GetLevelItemByPropID(int propID);
    }

    /// <summary>
    /// The custom level settings by level number.
    /// </summary>
    public interface ICustomLevelDic : IUpdateable
    {
        ICustomLevel GetItemByLevel(int level);
    }
}
