using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        /// <summary>
        /// The unlockLevelIDs of the picture books unlocked.
        /// </summary>
        List<int> pictureBookUnlockList { get; }
    }

    public partial class User
    {
        public List<int> pictureBookUnlockList { get; set; } = new List<int>();
    }
}
