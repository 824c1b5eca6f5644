using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        /// <summary>
        /// The day of the last counted login, as <see cref="GetCurLoginDay"/> gives it.
        /// </summary>
        string upLoginDay { get; set; }
        int totalLoginDay { get; set; }
        int seriesLoginDay { get; set; }

        /// <summary>
        /// True until the starter items are given.
        /// </summary>
        bool isFirstEnterGame { get; set; }

        /// <summary>
        /// When unlimited energy last counted down (seconds since 1970).
        /// </summary>
        int unlimitRecoverTime { get; set; }

        /// <summary>
        /// Today as a date string that DateTime.Parse reads.
        /// </summary>
        string GetCurLoginDay();

        /// <summary>
        /// Records an unlocked event-map reward once.
        /// </summary>
        void AddEventRewardId(int rewardId);
    }

    public partial class User
    {
        public string upLoginDay { get; set; }
        public int totalLoginDay { get; set; }
        public int seriesLoginDay { get; set; }
        public bool isFirstEnterGame { get; set; } = true;
        public int unlimitRecoverTime { get; set; }

        public string GetCurLoginDay()
        {
            return GlobalUtility.TimeNow.ToString("yyyy-MM-dd");
        }

        public void AddEventRewardId(int rewardId)
        {
            if (!allGetEventRewardIds.Contains(rewardId)) {
                allGetEventRewardIds.Add(rewardId);
            }
        }
    }
}
