/*
 * A tracking command built on TrackBase; its Execute is empty. IsBoughtBuff reports whether the
 * round included a purchase of climber_continue, extra_moves, or an extra boost.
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
    public class Track : TrackBase
    {
        [Inject]
        public TrackingCallId trackingCallId { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        public override void Execute()
        {
            
        }
        /// <summary>
        /// Missing keys are written into roundStats.itemsBought as 0 so the reads below don't
        /// throw, which changes the shared dictionary. For example, {"extra_moves":2} returns true.
        /// </summary>
        private bool IsBoughtBuff()
        {
            if (!roundStats.itemsBought.ContainsKey("climber_continue"))
                roundStats.itemsBought["climber_continue"] = 0;
            if (!roundStats.itemsBought.ContainsKey("extra_moves"))
                roundStats.itemsBought["extra_moves"] = 0;

            if (roundStats.itemsBought["climber_continue"] > 0 || roundStats.itemsBought["extra_moves"] > 0 || roundStats.extraBoostBought > 0)
                return true;
            return false;
        }
    }
}
