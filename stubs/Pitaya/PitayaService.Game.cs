// Stand-in for the game server's log calls (Pitaya.Services): a log is kept in this run, nothing is sent.
using System.Collections.Generic;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        void SendLogInfo(string key, List<object> attrs);
    }

    public partial class PitayaService
    {
        /// <summary>The logs sent in this run, in order.</summary>
        public readonly List<KeyValuePair<string, List<object>>> sentLogs = new List<KeyValuePair<string, List<object>>>();

        public void SendLogInfo(string key, List<object> attrs)
        {
            sentLogs.Add(new KeyValuePair<string, List<object>>(key, attrs));
        }
    }
}
