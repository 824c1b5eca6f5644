/*
 * A tracking command that receives a funnel step's int id and string name by injection; its
 * Execute body is empty.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Hex4;
using Alsanor.UnitySDK.Analytics;
using Alsanor.UnitySDK.Analytics.Serialization;

namespace Alsanor.Hex4
{
    public class TrackFunnel : TrackBase
    {
        [Inject]
        public int id { get; set; }
        [Inject]
        public string name { get; set; }
        public override void Execute()
        {
            
        }
    }
}
