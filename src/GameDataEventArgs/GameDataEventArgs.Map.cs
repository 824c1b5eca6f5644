using System.Collections.Generic;
using Alsanor.Hex4;

namespace GameDataEventArgs
{
    public class AchievementCheckCanGet : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// Coins, gems or energy changed.
    /// </summary>
    public class CurrencyCoinEnergyArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// The energy timer: seconds to the next heart, or left of unlimited energy.
    /// </summary>
    public class RefreshEnergyArg : calmefen.Base.BaseEventArg
    {
        public int time;
    }

    public class DateChangeSaveArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// The start props of the level-start screen: bought, owned and given by ad.
    /// </summary>
    public class SaveTemporaryPropData : calmefen.Base.BaseEventArg
    {
        public List<int> useCurrencyPropData;
        public List<int> noUseCurrencyPropData;
        public List<int> useAdFreePropData;
    }

    /// <summary>
    /// Refund a bought start prop; -1 refunds them all.
    /// </summary>
    public class ReturnProp : calmefen.Base.BaseEventArg
    {
        public int propID = -1;
    }

    /// <summary>
    /// Buy a start prop on the level-start screen.
    /// </summary>
    public class LevelBuyPropArg : calmefen.Base.BaseEventArg
    {
        public int propConfId;
        public int propNum;
    }

    public class UnlockEventRewardArg : calmefen.Base.BaseEventArg
    {
        public EventRewardConfig.EventRewardInfo rewardInfo;
    }
}
