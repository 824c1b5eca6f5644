/*
 * A tracking command that receives the language before and after a change by injection. Execute is
 * empty, so running it only performs the injection.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;
using Alsanor.Hex4.Analytics;


namespace Alsanor.Hex4
{
    public class TrackChangeLan : TrackBase
    {

        [Inject]
        public TrackChangLangData trackData { get; set; }

        public override void Execute()
        {

        }

        public class TrackChangLangData
        {
            public string frm; //修改之前
            public string to;  //修改之后
        }
    }
}
