// Stand-in for the game's server layer (Pitaya.Services): the mailbox and the play logs. No server exists here,
// so the mailbox holds no mail and a log is only written to the console.
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        List<JSONNode> mailDatas { get; }
        void SendLogInfo(string key, List<object> data);
    }

    public partial class PitayaService
    {
        public List<JSONNode> mailDatas { get; } = new List<JSONNode>();

        public void SendLogInfo(string key, List<object> data)
        {
            Debug.Log("Server log " + key + ": " + string.Join(",", data));
        }
    }
}
