/*
 * A tracking command that receives force-update data by injection: channel id, version and minimum
 * version. Its Execute body is empty, so running it sends nothing.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;

namespace Alsanor.Hex4
{
    public class TrackForceUpdate : TrackBase
    {
        //---------------------------------
        // INJECT
        //---------------------------------
        [Inject]
        public TrackForceUpdateData trackForceUpdateData { get; set; }

        public override void Execute()
        {
            
        }

        public class TrackForceUpdateData
        {
            //参数
            public string channel_id;
            public string version;
            public string mini_version;

        }


    }
}
