/*
 * A tracking command that receives a boost payload by injection: action, boost name, price and
 * currency type. Its Execute body is empty.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;

namespace Alsanor.Hex4
{
    public class TrackBoosts : TrackBase
    {
        [Inject]
        public TrackBoostData trackBoostData { get; set; }

        public override void Execute()
        {

        }

        public class TrackBoostData
        {
            //参数
            public string action_made { get; set; }
            public string boost_name { get; set; }
            public int price { get; set; }
            public string currency_type { get; set; }

        }


    }
}
