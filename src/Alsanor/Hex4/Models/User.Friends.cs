using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        /// <summary>
        /// Friend uid to when a heart was last sent to them (DateTime text).
        /// </summary>
        Dictionary<string, string> friend_send_cd { get; }

        /// <summary>
        /// Friend uid to when hearts were last asked of them (DateTime text).
        /// </summary>
        Dictionary<string, string> friend_request_cd { get; }
    }

    public partial class User
    {
        public Dictionary<string, string> friend_send_cd { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> friend_request_cd { get; set; } = new Dictionary<string, string>();
    }
}
