using System.Collections.Generic;

namespace UIViewArgs
{
    /// <summary>
    /// The achievements that have just reached their goal.
    /// </summary>
    public class OpenAchievementHintViewArg : calmefen.Base.BaseEventArg
    {
        public List<int> clearAchievementIds;
    }
}
