using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The progress of one achievement and whether its reward was claimed.
    /// </summary>
    public class AchievementData
    {
        public int id;
        public int progressNum;
        public bool isClear;

        public AchievementData(int id)
        {
            this.id = id;
        }
    }

    public partial interface IUser
    {
        /// <summary>
        /// Achievement id to its progress; an achievement never counted has no entry.
        /// </summary>
        Dictionary<int, AchievementData> achievementDatas { get; }
    }

    public partial class User
    {
        public Dictionary<int, AchievementData> achievementDatas { get; set; } = new Dictionary<int, AchievementData>();
    }
}
