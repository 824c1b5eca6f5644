// Stand-in for the game server's log call in the form the menu uses (Pitaya.Services): kept like the others.
using System;
using System.Collections.Generic;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        void SendLogInfo(string eventName, List<object> data, Action<string> callBack, bool immediately);
    }

    public partial class PitayaService
    {
        public void SendLogInfo(string eventName, List<object> data, Action<string> callBack, bool immediately)
        {
            SendLogInfo(eventName, data, callBack);
        }
    }
}
