// Stand-in for the game server's friend calls (Pitaya.Services). It knows the players this run was told of, by id with
// the fields the server keeps for each, and answers from them: a code or uid names the player held under it, else
// nobody, so a search finds nothing and adding, deleting or mailing nobody answers "not found". This run has no
// account: the own invite code is empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        List<FriendData> allFriends { get; }
        string GetInviteID();
        void getFriendIdList(Action<string> callBack);
        void getPlayersDataList(List<string> uids, List<object> fields, Action<string> callBack);
        void getPlayerDatasByCode(Action<string> callBack, string inviteCode, List<object> fields);
        void addFriendByCode(string inviteCode, bool mutual, Action<string> callBack);
        void deleteFriend(string uid, bool mutual, Action<string> callBack);
        void sendMail(string type, string toUid, int count, Action<string> callBack);
    }

    public partial class PitayaService
    {
        private const string NOT_FOUND = "{\"status\":404}";

        public List<FriendData> allFriends { get; } = new List<FriendData>();

        /// <summary>The players this run was told of, by id (also their invite code): each field the server keeps.</summary>
        public Dictionary<string, Dictionary<string, string>> players { get; } = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The ids of this player's friends.</summary>
        private readonly List<string> friendIds = new List<string>();

        public string GetInviteID()
        {
            return "";
        }

        public void getFriendIdList(Action<string> callBack)
        {
            callBack(Answer(200, friendIds));
        }

        public void getPlayersDataList(List<string> uids, List<object> fields, Action<string> callBack)
        {
            callBack(Answer(200, uids.Where(players.ContainsKey).ToDictionary(uid => uid, uid => Fields(uid, fields))));
        }

        public void getPlayerDatasByCode(Action<string> callBack, string inviteCode, List<object> fields)
        {
            callBack(Answer(200, players.ContainsKey(inviteCode) ? Fields(inviteCode, fields) : new Dictionary<string, string>()));
        }

        public void addFriendByCode(string inviteCode, bool mutual, Action<string> callBack)
        {
            if (!players.ContainsKey(inviteCode)) {
                callBack(NOT_FOUND);
            } else if (friendIds.Contains(inviteCode)) {
                callBack(Answer(405, null));
            } else {
                friendIds.Add(inviteCode);
                callBack(Answer(200, new { added = new[] { inviteCode }, friends = friendIds }));
            }
        }

        public void deleteFriend(string uid, bool mutual, Action<string> callBack)
        {
            callBack(friendIds.Remove(uid) ? Answer(200, new { deleted = new[] { uid }, friends = friendIds }) : NOT_FOUND);
        }

        /// <summary>
        /// A mail to a friend is sent; nothing in this run reads the other player's mails.
        /// </summary>
        public void sendMail(string type, string toUid, int count, Action<string> callBack)
        {
            callBack(friendIds.Contains(toUid) ? Answer(200, null) : NOT_FOUND);
        }

        private Dictionary<string, string> Fields(string uid, List<object> fields)
        {
            return fields.Select(f => (string)f).Where(players[uid].ContainsKey).ToDictionary(f => f, f => players[uid][f]);
        }

        private static string Answer(int status, object data)
        {
            return JSON.Serialize(new { status, data });
        }
    }
}
