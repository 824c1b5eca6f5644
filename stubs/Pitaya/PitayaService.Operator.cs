// Stand-in for what the game server's operator sets (Pitaya.Services): the live activities and the notices, read at
// the stand-in's start from one file in the data folder, as the server would send them; none when it is absent.
using System.IO;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Pitaya.Services
{
    public partial class PitayaService
    {
        /// <summary>
        /// The operator's file: {"activities": [the activity list], "notices": [the notice list]}.
        /// </summary>
        public static string OperatorFile
        {
            get { return Path.Combine(Application.persistentDataPath, "pitaya_server.json"); }
        }

        private void Awake()
        {
            if (File.Exists(OperatorFile)) {
                JSONNode data = JSON.Deserialize(File.ReadAllText(OperatorFile));
                activityArray = data.GetNode("activities");
                noticeArray = data.GetNode("notices");
            }
        }
    }
}
