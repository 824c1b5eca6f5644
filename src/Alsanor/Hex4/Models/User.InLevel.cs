using System;
using System.Linq;

namespace Alsanor.Hex4
{
    public partial interface IUser
    {
        int GetCurrentBuyStepCount();
        int GetCurrentBuyStepDiamondCost();
        int GetMaxCompleteTutorial();
        void AddTutorialId(int tutorialID);
    }

    public partial class User
    {
        /// <summary>
        /// The moves a continue buys.
        /// </summary>
        public int GetCurrentBuyStepCount()
        {
            return ModelInstance.Instance.settings.buyStepCount;
        }

        /// <summary>
        /// The gems the next continue costs: none for the first in a level, then the settings' price for the
        /// paid continues so far (the last price once they are used up).
        /// </summary>
        public int GetCurrentBuyStepDiamondCost()
        {
            var costs = ModelInstance.Instance.settings.buyStepDiamondCosts;
            return isFirstBuyStepInLevel ? 0 : costs[Math.Min(currentBuyStepTimes, costs.Count - 1)];
        }

        /// <summary>
        /// The highest completed UI tutorial id, 0 when none is.
        /// </summary>
        public int GetMaxCompleteTutorial()
        {
            return completedTutorials.DefaultIfEmpty().Max();
        }

        public void AddTutorialId(int tutorialID)
        {
            if (!completedTutorials.Contains(tutorialID)) completedTutorials.Add(tutorialID);
        }
    }
}
