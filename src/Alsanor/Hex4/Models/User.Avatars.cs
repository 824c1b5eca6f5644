using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        int GetCurrentAvatar();
        void SetCurrentAvatar(int avatarId);
        /// <summary>
        /// The ids of the avatars owned.
        /// </summary>
        List<int> GetAvatarList();
    }

    public partial class User
    {
        /// <summary>
        /// The starting avatar, the config's first: a new player owns it and plays with it.
        /// </summary>
        private const int STARTING_AVATAR = 1;

        public User()
        {
            avatarIds.Add(STARTING_AVATAR);
        }

        public int currentAvatar { get; set; } = STARTING_AVATAR;

        public int GetCurrentAvatar()
        {
            return currentAvatar;
        }

        public void SetCurrentAvatar(int avatarId)
        {
            currentAvatar = avatarId;
        }

        public List<int> GetAvatarList()
        {
            return avatarIds;
        }
    }
}
