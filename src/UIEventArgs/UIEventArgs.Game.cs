using System.Collections.Generic;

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
