using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// What a level played so far: the props used (by prop id - 1), revives, how it ended, stars and
    /// score. Sent to the server when the level is left, then cleared.
    /// </summary>
    public class LevelInfo
    {
        public List<int> propInfo = new List<int>();
        public int reviveTimes, levelState, starsCount, overMoves, usedMoves, score, victoryDegree;
        public float progress;

        public LevelInfo()
        {
            ClearAllData();
        }

        /// <summary>
        /// Every count back to 0, with one prop slot per prop of the item config.
        /// </summary>
        public void ClearAllData()
        {
            reviveTimes = levelState = starsCount = overMoves = usedMoves = score = victoryDegree = 0;
            progress = 0;
            propInfo.Clear();
            var items = ModelInstance.Instance.itemConfig;
            int count = items == null ? 0 : items.GetAllItemID().Count;
            for (int i = 0; i < count; i++) propInfo.Add(0);
        }
    }

    /// <summary>
    /// The last win, for the victory view: the colours collected, score and stars.
    /// </summary>
    public class VictoryViewState
    {
        public Dictionary<ColorId, int> colorCounts = new Dictionary<ColorId, int>();
        public int totalScore, totalStars;

        public void AddColorCount(ColorId color, int count)
        {
            colorCounts[color] = count;
        }
    }

    public class UnlockLevel
    {
        public enum State { NotShowing, Showing }

        public int state;
    }

    public partial interface IUIState
    {
        LevelInfo levelInfo { get; }
        VictoryViewState victoryView { get; }
        UnlockLevel unlockLevel { get; }
    }

    public partial class UIState
    {
        LevelInfo _levelInfo;

        /// <summary>
        /// Made on first use, once the item config is loaded.
        /// </summary>
        public LevelInfo levelInfo { get { return _levelInfo ?? (_levelInfo = new LevelInfo()); } }
        public VictoryViewState victoryView { get; } = new VictoryViewState();
        public UnlockLevel unlockLevel { get; } = new UnlockLevel();
    }
}
