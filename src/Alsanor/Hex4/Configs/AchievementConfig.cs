using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One achievement of the "achievement_config" config: its type, the count that completes it
    /// and its reward.
    /// </summary>
    public interface IAchievement
    {
        int id { get; }
        int type { get; }
        int count { get; }
        int rewardId { get; }
        bool isLimitedTime { get; }
        bool JudgeComplete(int progressNum);
    }

    /// <summary>
    /// The achievements by id and by type.
    /// </summary>
    public interface IAchievementConfig : IUpdateable
    {
        IAchievement GetAchievementConfig(int id);
        List<IAchievement> GetAchievementTypeConfig(int type);
        Dictionary<int, List<IAchievement>> GetAchievementTypeConfigs();
    }

    public class AchievementEntry : IAchievement, IUpdateable
    {
        public int id { get; private set; }

        public int type { get; private set; }

        public int count { get; private set; }

        public int rewardId { get; private set; }

        public bool isLimitedTime { get; private set; }

        /// <summary>
        /// Complete once the progress reaches count.
        /// </summary>
        public bool JudgeComplete(int progressNum)
        {
            return progressNum >= count;
        }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            type = data.GetInt("type", 0);
            count = data.GetInt("count", 0);
            rewardId = data.GetInt("rewardId", 0);
            isLimitedTime = data.GetBoolean("isLimitedTime", false);
        }
    }

    public class AchievementConfig : IAchievementConfig
    {
        private readonly Dictionary<int, IAchievement> _achievements = new Dictionary<int, IAchievement>();
        private readonly Dictionary<int, List<IAchievement>> _achievementsByType = new Dictionary<int, List<IAchievement>>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public IAchievement GetAchievementConfig(int id)
        {
            IAchievement achievement = null;
            _achievements.TryGetValue(id, out achievement);
            return achievement;
        }

        /// <summary>
        /// The achievements of one type in config order; null for a type with none.
        /// </summary>
        public List<IAchievement> GetAchievementTypeConfig(int type)
        {
            List<IAchievement> list = null;
            _achievementsByType.TryGetValue(type, out list);
            return list;
        }

        public Dictionary<int, List<IAchievement>> GetAchievementTypeConfigs()
        {
            return _achievementsByType;
        }

        public void Update(JSONNode data)
        {
            _achievements.Clear();
            _achievementsByType.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var achievement = new AchievementEntry();
                achievement.Update(node);
                _achievements[achievement.id] = achievement;
                List<IAchievement> list;
                if (!_achievementsByType.TryGetValue(achievement.type, out list))
                {
                    list = new List<IAchievement>();
                    _achievementsByType[achievement.type] = list;
                }
                list.Add(achievement);
            }
        }
    }
}
