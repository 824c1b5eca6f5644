using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The rewards of the "reward_config" config, which mails, achievements and events hand out.
    /// </summary>
    public class RewardConfig : IUpdateable
    {
        /// <summary>
        /// What a reward gives. The config names it by its member name.
        /// </summary>
        public enum RewardType
        {
            Coin,
            Diamond,
            Energy,
            AddEnergyLimit,
            FriendHeart,
            ADHeart,
            HeadIcon
        }

        /// <summary>
        /// One reward: what it gives, how much, its icon and a localization key describing it.
        /// </summary>
        public class RewardInfo : IUpdateable
        {
            public int id { get; private set; }

            public RewardType rewardType { get; private set; }

            public int amount { get; private set; }

            public string icon { get; private set; }

            public string description { get; private set; }

            public void Update(JSONNode data)
            {
                id = data.GetInt("id", 0);
                rewardType = Item.ParseName<RewardType>(data.GetString("rewardType", null));
                amount = data.GetInt("amount", 0);
                icon = data.GetString("icon", null);
                description = data.GetString("description", null);
            }
        }

        private static readonly RewardConfig _instance = new RewardConfig();

        private readonly Dictionary<int, RewardInfo> _rewards = new Dictionary<int, RewardInfo>();

        public static RewardConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public static RewardInfo GetRewardInfoByID(int id)
        {
            RewardInfo info = null;
            _instance._rewards.TryGetValue(id, out info);
            return info;
        }

        public void Update(JSONNode data)
        {
            _rewards.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var info = new RewardInfo();
                info.Update(node);
                _rewards[info.id] = info;
            }
        }
    }
}
