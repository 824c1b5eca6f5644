using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The rewards of the event maps, from the "event_reward_config" config: which event level
    /// unlocks which reward.
    /// </summary>
    public class EventRewardConfig : IUpdateable
    {
        /// <summary>
        /// One event reward: its event map, the level that unlocks it and a localization key
        /// describing it.
        /// </summary>
        public class EventRewardInfo : IUpdateable
        {
            public int rewardId { get; private set; }

            public int eventId { get; private set; }

            public int unlockLevelId { get; private set; }

            public string rewardDesc { get; private set; }

            public void Update(JSONNode data)
            {
                rewardId = data.GetInt("rewardId", 0);
                eventId = data.GetInt("eventId", 0);
                unlockLevelId = data.GetInt("unlockLevelId", 0);
                rewardDesc = data.GetString("rewardDesc", null);
            }
        }

        private static readonly EventRewardConfig _instance = new EventRewardConfig();

        private readonly List<EventRewardInfo> _rewards = new List<EventRewardInfo>();

        public static EventRewardConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// A new list of the rewards of one event map, in config order.
        /// </summary>
        public static List<EventRewardInfo> GetAllEventRewardInfoByEventId(int eventId)
        {
            var list = new List<EventRewardInfo>();
            foreach (var info in _instance._rewards)
            {
                if (info.eventId == eventId)
                {
                    list.Add(info);
                }
            }
            return list;
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public static EventRewardInfo GetEventRewardInfo(int rewardId)
        {
            foreach (var info in _instance._rewards)
            {
                if (info.rewardId == rewardId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The id of the reward that the level unlocks, or -1 when it unlocks none.
        /// </summary>
        public static int UnlockRewardByLevelId(int levelId)
        {
            foreach (var info in _instance._rewards)
            {
                if (info.unlockLevelId == levelId)
                {
                    return info.rewardId;
                }
            }
            return -1;
        }

        public void Update(JSONNode data)
        {
            _rewards.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var info = new EventRewardInfo();
                info.Update(node);
                _rewards.Add(info);
            }
        }
    }
}
