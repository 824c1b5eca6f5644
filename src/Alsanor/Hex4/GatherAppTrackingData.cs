/*
 * Fills the shared injected AppTrackingData object in place from user, general config and level
 * list values, and adds a reason string taken from UI screen history. FillUserData in TrackBase
 * dispatches this with a call's appTracking object, so the results land on that call.
 */
namespace Alsanor.Hex4
{
    using strange.extensions.command.impl;

    /// <summary>
    /// Gathers the common app tracking data.
    /// </summary>
    public class GatherAppTrackingData : Command
    {
        //---------------------------------
        // INJECTIONS
        //---------------------------------
        [Inject]
        public AppTrackingData appTracking { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IGeneral general { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        public override void Execute()
        {
            appTracking.configVersion = this.general.configVersion;
            appTracking.currency = user.currency;
            appTracking.softCurrency = user.coin;
            appTracking.maxLevel = user.maxWillClearLevelID;
            appTracking.fp = user.friendPoint;
            // maxLevel is 1-based. With 5 levels, maxLevel 3 reads levels[2].name, while maxLevel
            // 0 or 6 yields an empty name.
            if ((appTracking.maxLevel > 0) && ((appTracking.maxLevel - 1) < levelList.levels.Count))
            {
                appTracking.maxLevelName = levelList.levels[appTracking.maxLevel - 1].name;
            }
            else
            {
                appTracking.maxLevelName = string.Empty;
            }

            appTracking.reason = this.GetReason();
        }

        /// <summary>
        /// Walks screenStackHistory from the last entry back and stops at the first screen whose
        /// lowercased name matches. For example, ["Home","WorldMap","ExtraMoves"] returns
        /// "out_of_moves". A null or empty history, or no match, returns an empty string.
        /// </summary>
        private string GetReason()
        {
            string reason = string.Empty;
            if (this.uiFlow.screenStackHistory != null && this.uiFlow.screenStackHistory.Count > 0)
            {
                var screenStackHistory = this.uiFlow.screenStackHistory;
                for (int i = screenStackHistory.Count - 1; i >= 0; --i)
                {
                    var screen = screenStackHistory[i];
                    // Within one screen name, "worldmap" is checked before the other two
                    // substrings, so it wins.
                    if (screen.ToLower().Contains("worldmap"))
                    {
                        reason = "World";
                    }
                    else if (screen.ToLower().Contains("extramoves"))
                    {
                        reason = "out_of_moves";
                    }
                    else if (screen.ToLower().Contains("addlives"))
                    {
                        reason = "out_of_life";
                    }

                    if (reason != string.Empty)
                    {
                        break;
                    }
                }
            }

            return reason;
        }
    }
}
