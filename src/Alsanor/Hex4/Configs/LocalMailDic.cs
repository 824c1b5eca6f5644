using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One local mail of the "local_mail" config. Its id is the key the user's mail list holds.
    /// </summary>
    public class LocalMailData : IUpdateable
    {
        public string id { get; private set; }

        /// <summary>
        /// The id of the reward_config entry the mail hands out.
        /// </summary>
        public int reward_id { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetString("id", null);
            reward_id = data.GetInt("reward_id", 0);
        }
    }

    /// <summary>
    /// The local mails by id.
    /// </summary>
    public interface ILocalMailDic : IUpdateable
    {
        LocalMailData GetMailByID(string id);
    }

    public class LocalMailDic : ILocalMailDic
    {
        private readonly Dictionary<string, LocalMailData> _mails = new Dictionary<string, LocalMailData>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public LocalMailData GetMailByID(string id)
        {
            LocalMailData mail = null;
            if (id != null)
            {
                _mails.TryGetValue(id, out mail);
            }
            return mail;
        }

        public void Update(JSONNode data)
        {
            _mails.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var mail = new LocalMailData();
                mail.Update(node);
                _mails[mail.id] = mail;
            }
        }
    }
}
