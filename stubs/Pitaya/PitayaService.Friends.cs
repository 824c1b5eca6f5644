// Stand-in for the game server's friend calls (Pitaya.Services). This run knows no other player and has no
// account: the own invite code is empty, the friend list is empty, a code or uid names nobody, so adding,
// deleting and mailing a player answer "not found".
using System;
using System.Collections.Generic;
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

        public string GetInviteID()
        {
            return "";
        }

        public void getFriendIdList(Action<string> callBack)
        {
            callBack("{\"status\":200,\"data\":[]}");
        }

        public void getPlayersDataList(List<string> uids, List<object> fields, Action<string> callBack)
        {
            callBack("{\"status\":200,\"data\":{}}");
        }

        public void getPlayerDatasByCode(Action<string> callBack, string inviteCode, List<object> fields)
        {
            callBack("{\"status\":200,\"data\":{}}");
        }

        public void addFriendByCode(string inviteCode, bool mutual, Action<string> callBack)
        {
            callBack(NOT_FOUND);
        }

        public void deleteFriend(string uid, bool mutual, Action<string> callBack)
        {
            callBack(NOT_FOUND);
        }

        public void sendMail(string type, string toUid, int count, Action<string> callBack)
        {
            callBack(NOT_FOUND);
        }
    }
}
