// Stand-in for the game server's share and log calls (Pitaya.Services): a log is kept in this run's list and sent
// nowhere; the share page host is the resource address.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pitaya.Services
{
    public partial interface IPitayaService
    {
        void SendLogInfo(string eventName, List<object> data, Action<string> callBack = null, bool immediately = false);
    }

    public partial class PitayaService
    {
        /// <summary>
        /// The logs sent in this run: each event name with its values.
        /// </summary>
        public readonly List<KeyValuePair<string, List<object>>> sentLogs = new List<KeyValuePair<string, List<object>>>();

        public string user_data_server_host
        {
            get { return Alsanor.Hex4.ServiceConsts.GetResourceURL(); }
        }

        /// <summary>
        /// Where a screenshot to share is written.
        /// </summary>
        public static string ScreenshotFileName()
        {
            return System.IO.Path.Combine(Application.persistentDataPath, "screenshot.jpg");
        }

        public void SendLogInfo(string eventName, List<object> data, Action<string> callBack = null, bool immediately = false)
        {
            sentLogs.Add(new KeyValuePair<string, List<object>>(eventName, data));
        }
    }
}
