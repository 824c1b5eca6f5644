using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        bool isNewDay { get; set; }
        bool isFirstLoginBonus { get; set; }
        List<int> allGetEventRewardIds { get; }
        List<int> pictureBookUnlockList { get; }
        List<string> sceneIds { get; }
        int GetCurrentAvatar();
    }

    /// <summary>
    /// What the map screens read besides level progress: the day's login-bonus state, unlimited
    /// energy, collected event rewards, unlocked picture books, seen story scenes and avatar.
    /// </summary>
    public partial class User
    {
        public bool isNewDay { get; set; }
        public bool isFirstLoginBonus { get; set; }
        public List<int> allGetEventRewardIds { get; set; } = new List<int>();
        public List<int> pictureBookUnlockList { get; set; } = new List<int>();
        public List<string> sceneIds { get; set; } = new List<string>();
        public int currentAvatarId { get; set; } = 1;

        public int GetCurrentAvatar()
        {
            return currentAvatarId;
        }
    }
}
