using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        bool isNewDay { get; set; }
        bool isFirstLoginBonus { get; set; }
        int unlimitEnergyTime { get; set; }
        List<int> allGetEventRewardIds { get; }
        List<int> pictureBookUnlockList { get; }
        List<string> sceneIds { get; }
        int GetCurrentAvatar();
        int GetItemNum(int itemID);
    }

    /// <summary>
    /// What the map screens read besides level progress: the day's login-bonus state, unlimited
    /// energy, collected event rewards, unlocked picture books, seen story scenes, avatar and props.
    /// </summary>
    public partial class User
    {
        public bool isNewDay { get; set; }
        public bool isFirstLoginBonus { get; set; }
        /// <summary>
        /// Seconds of unlimited energy left.
        /// </summary>
        public int unlimitEnergyTime { get; set; }
        public List<int> allGetEventRewardIds { get; set; } = new List<int>();
        public List<int> pictureBookUnlockList { get; set; } = new List<int>();
        public List<string> sceneIds { get; set; } = new List<string>();
        public int currentAvatarId { get; set; } = 1;
        /// <summary>
        /// Owned props by item id.
        /// </summary>
        public Dictionary<int, int> itemNums { get; set; } = new Dictionary<int, int>();

        public int GetCurrentAvatar()
        {
            return currentAvatarId;
        }

        public int GetItemNum(int itemID)
        {
            int num;
            return itemNums.TryGetValue(itemID, out num) ? num : 0;
        }
    }
}
