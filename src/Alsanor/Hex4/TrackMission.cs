/*
 * A tracking command that receives mission data by injection: mission id, period, action, level
 * and mission type. Its Execute body is empty, so running it only injects the payload.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics.Serialization;
using Alsanor.Hex4.Analytics;

namespace Alsanor.Hex4
{
    public class TrackMission : TrackBase
    {
        //---------------------------------
        // INJECT
        //---------------------------------
        [Inject]
        public TrackMissionData trackMissionData { get; set; }

        public override void Execute()
        {

        }

        public class TrackMissionData
        {
            //参数
            public int mission_id;
            public int days;//0 daily 1 weekly
            public string action_made;
            public int lvl;
            public int mission_type;
        }

    }
}
