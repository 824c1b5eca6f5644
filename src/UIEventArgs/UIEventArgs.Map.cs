using System.Collections.Generic;

namespace UIEventArgs
{
    public class RefreshUnReadMailCountInMapScreen : calmefen.Base.BaseEventArg
    {
    }

    public class CloseLevelStoryEventArg : calmefen.Base.BaseEventArg
    {
    }

    public class CompleteChangeAvatorArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// Start the level after the loading view: its number, the start props chosen and those given by ad.
    /// </summary>
    public class DelayStartLevelArg : calmefen.Base.BaseEventArg
    {
        public int currentLevelIndex;
        public List<int> itemIDs;
        public List<int> adItemIDs;
        /// <summary>
        /// How long the loading view shows before the level starts; the level-start screen sets none.
        /// </summary>
        public float delaySecond = 0.5f;
    }
}
