using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        bool isNewDay { get; set; }
        bool isFirstLoginBonus { get; set; }
        List<int> allGetEventRewardIds { get; }
        List<string> sceneIds { get; }
    }

    /// <summary>
    /// What the map screens read besides level progress: the day's login-bonus state,
    /// collected event rewards and seen story scenes.
    /// </summary>
    public partial class User
    {
        public bool isNewDay { get; set; }
        /// <summary>
        /// A new player's first login bonus is still to be shown.
        /// </summary>
        public bool isFirstLoginBonus { get; set; } = true;
        public List<int> allGetEventRewardIds { get; set; } = new List<int>();
        public List<string> sceneIds { get; set; } = new List<string>();
    }
}
