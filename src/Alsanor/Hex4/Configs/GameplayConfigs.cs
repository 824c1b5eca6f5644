using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The in-game tutorials of the "tutorials" config.
    /// </summary>
    public interface ITutorialList : IUpdateable
    {
    }

    public class TutorialList : ConfigEntries, ITutorialList
    {
    }

    /// <summary>
    /// The boosts of the "boosts" config.
    /// </summary>
    public interface IBoostsConfig : IUpdateable
    {
    }

    public class BoostsConfig : ConfigEntries, IBoostsConfig
    {
    }

    /// <summary>
    /// The buffs of the "buff_config" config.
    /// </summary>
    public interface IBuffDic : IUpdateable
    {
    }

    public class BuffDic : ConfigEntries, IBuffDic
    {
    }

    /// <summary>
    /// The login bonus days of the "login_activity_config" config.
    /// </summary>
    public interface ILoginActivityConfigList : IUpdateable
    {
        /// <summary>
        /// The reward of each bonus day, in day order.
        /// </summary>
        List<RewardConfig.RewardInfo> GetDayRewards();
    }

    public class LoginActivityConfigList : ConfigEntries, ILoginActivityConfigList
    {
        public List<RewardConfig.RewardInfo> GetDayRewards()
        {
            return entries.OrderBy(day => day.Key).Select(day => RewardConfig.GetRewardInfoByID(day.Value.GetInt("reward_id", 0))).ToList();
        }
    }

    /// <summary>
    /// The goods of the event shop, from the "event_shop" config.
    /// </summary>
    public interface IEventShopItemList : IUpdateable
    {
    }

    public class EventShopItemList : ConfigEntries, IEventShopItemList
    {
    }
}
