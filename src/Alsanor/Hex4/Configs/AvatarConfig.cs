using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One playable avatar of the "avatar_config" config: its texts, its pictures and its
    /// animation.
    /// </summary>
    public interface IAvatar
    {
        int id { get; }
        AvatarConfig.AvatarType type { get; }
        /// <summary>
        /// A localization key.
        /// </summary>
        string name { get; }
        string infor { get; }
        string lockInfor { get; }
        string icon { get; }
        string iconBg { get; }
        string lockIcon { get; }
        string animationBg { get; }
        string animtorName { get; }
    }

    public class Avatar : IAvatar, IUpdateable
    {
        public int id { get; private set; }

        public AvatarConfig.AvatarType type { get; private set; }

        public string name { get; private set; }

        public string infor { get; private set; }

        public string lockInfor { get; private set; }

        public string icon { get; private set; }

        public string iconBg { get; private set; }

        public string lockIcon { get; private set; }

        public string animationBg { get; private set; }

        public string animtorName { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            type = Item.ParseName<AvatarConfig.AvatarType>(data.GetString("type", null));
            name = data.GetString("name", null);
            infor = data.GetString("infor", null);
            lockInfor = data.GetString("lockInfor", null);
            icon = data.GetString("icon", null);
            iconBg = data.GetString("iconBg", null);
            lockIcon = data.GetString("lockIcon", null);
            animationBg = data.GetString("animationBg", null);
            animtorName = data.GetString("animtorName", null);
        }
    }

    /// <summary>
    /// The playable avatars, in config order.
    /// </summary>
    public class AvatarConfig : IUpdateable
    {
        /// <summary>
        /// Which of the two heroines the avatar is. The config names it by its member name.
        /// </summary>
        public enum AvatarType
        {
            Kiki,
            Lala
        }

        private static readonly AvatarConfig _instance = new AvatarConfig();

        private readonly List<IAvatar> _avatars = new List<IAvatar>();

        public static AvatarConfig Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public IAvatar GetAvatar(int id)
        {
            foreach (var avatar in _avatars)
            {
                if (avatar.id == id)
                {
                    return avatar;
                }
            }
            return null;
        }

        /// <summary>
        /// A new list of every avatar, in config order.
        /// </summary>
        public List<IAvatar> GetAvatarList()
        {
            return new List<IAvatar>(_avatars);
        }

        public void Update(JSONNode data)
        {
            _avatars.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var avatar = new Avatar();
                avatar.Update(node);
                _avatars.Add(avatar);
            }
        }
    }
}
