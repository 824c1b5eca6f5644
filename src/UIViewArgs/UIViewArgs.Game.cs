using System.Collections.Generic;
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
    public class OpenEventMapArg : calmefen.Base.BaseEventArg { public int eventMapId; }
    public class OpenMapScreenViewArg : calmefen.Base.BaseEventArg { public int levelID; }
    public class OpenMapLevelSelectArgs : calmefen.Base.BaseEventArg { public int level; }
    public class OpenVictoryViewArg : calmefen.Base.BaseEventArg { public int firstClearedRewardCount, starCount, gameScore, rewardCount; }
    public class OpenMapTreasureBoxStartViewArg : calmefen.Base.BaseEventArg { public int unlockLevelID, clearLevelID, starCount; public bool isClearLevel; }
}

namespace UIEventArgs
{
    /// <summary>
    /// The level start screen starts a level with the chosen start items.
    /// </summary>
    public class StartLevelArg : calmefen.Base.BaseEventArg
    {
        public int currentLevelIndex;
        public List<int> itemIDs = new List<int>();
        public List<int> adItemIDs = new List<int>();
    }

    public class GMWinLevelArg : calmefen.Base.BaseEventArg { }
}
