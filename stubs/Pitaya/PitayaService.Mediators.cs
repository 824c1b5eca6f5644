// Stand-in for the game server's invite and account calls (Pitaya.Services). This run has no account on a server:
// no invites are known, so the invite count answers "not found", and there is no invite code to refresh.
using System;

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
            callBack(NOT_FOUND);
        }

        public void RefreshInviteCodeAfterBind()
        {
        }
    }
}
