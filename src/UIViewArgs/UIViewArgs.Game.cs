using Alsanor.Hex4;
using strange.extensions.signal.impl;

// What the level opens views with.
namespace UIViewArgs
{
    /// <summary>
    /// A prop's effect on a cell: the boost, the cell and the signal to send once it is applied.
    /// </summary>
    public class BoostEffectStartArg : calmefen.Base.BaseEventArg { public IBoost boost; public int index; public Signal signal; }
    public class BoostEffectEndtArg : calmefen.Base.BaseEventArg { public IBoost boost; public int index; public Signal signal; }
    public class OpenVictoryViewArg : calmefen.Base.BaseEventArg { public int firstClearedRewardCount, starCount, gameScore, rewardCount; }
    public class OpenMapTreasureBoxStartViewArg : calmefen.Base.BaseEventArg { public int unlockLevelID, clearLevelID, starCount; public bool isClearLevel; }
}
