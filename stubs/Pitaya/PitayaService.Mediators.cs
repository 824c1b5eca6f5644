// Stand-in for the game server's invite and account calls (Pitaya.Services). The invite count is the number of players
// held whose "icode" field is this player's invite code; this run has no account, so it has no code, no one joined by
// it, and there is no invite code to refresh.
using System;
using System.Linq;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        void GetInviteFriendCount(Action<string> callBack);
    }

    public partial class PitayaService
    {
        public void GetInviteFriendCount(Action<string> callBack)
        {
            string code = GetInviteID();
            callBack(Answer(200, players.Values.Count(p => code != "" && p.TryGetValue("icode", out var by) && by == code).ToString()));
        }

        public void RefreshInviteCodeAfterBind()
        {
        }
    }
}
