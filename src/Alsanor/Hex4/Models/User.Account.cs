using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        Dictionary<int, DateTime> noticePopUpMask { get; }
        int saveVer { get; set; }
        bool isMergered { get; set; }
        void Init();
        void InitLorvoviaData();
    }

    public partial class User
    {
        /// <summary>
        /// Notices muted for a day: notice id to the date (no time) they were muted on.
        /// </summary>
        public Dictionary<int, DateTime> noticePopUpMask { get; set; } = new Dictionary<int, DateTime>();

        /// <summary>
        /// Raised on each account switch, so switched-in data counts as newer than what was stored.
        /// </summary>
        public int saveVer { get; set; }

        /// <summary>
        /// The data came from another account.
        /// </summary>
        public bool isMergered { get; set; }

        /// <summary>
        /// Resets every saved member to a new player's value.
        /// </summary>
        public void Init()
        {
            UpdateLocal(new User().ExportLocal());
        }

        /// <summary>
        /// The game's own data is part of the saved whole that Init resets; nothing is kept apart from it.
        /// </summary>
        public void InitLorvoviaData()
        {
        }
    }
}
