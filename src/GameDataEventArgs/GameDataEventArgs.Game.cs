using System.Collections.Generic;
using Achievement;

namespace GameDataEventArgs
{
    /// <summary>
    /// Extra moves bought on the continue view.
    /// </summary>
    public class BuyGameStepArg : calmefen.Base.BaseEventArg
    {
        public int buyStepCount;
        public int buyStepDiamondCost;
    }

    public class LevelFirstScore : calmefen.Base.BaseEventArg { }

    /// <summary>
    /// The start items chosen for a level that was left go back.
    /// </summary>
    public class ReturnAllProp : calmefen.Base.BaseEventArg { }

    /// <summary>
    /// An achievement count changed: set to num (isSetNum) or raised by it.
    /// </summary>
    public class AchievementDataRefresh : calmefen.Base.BaseEventArg
    {
        public Achievement_Type achievementType;
        public int num;
        public bool isSetNum;
        public List<Achievement_Type> onlyRefreshAchievementTypes = new List<Achievement_Type>();

        public AchievementDataRefresh() { }

        public AchievementDataRefresh(Achievement_Type achievementType, int num, bool isSetNum)
        {
            this.achievementType = achievementType;
            this.num = num;
            this.isSetNum = isSetNum;
        }
    }

    public class AchievementSaveArg : calmefen.Base.BaseEventArg { }
}

namespace Achievement
{
    public enum Achievement_Type
    {
        Achievement_Type_Star = 1,
        Achievement_Type_Avatar,
        Achievement_Type_Pass_Level,
        Achievement_Type_Pass_Special_Level,
        Achievement_Type_Login,
        Achievement_Type_Use_Boost,
        Achievement_Type_Friend,
        Achievement_Type_Invite_Friend,
        Achievement_Type_Send_Energy,
        Achievement_Type_Share,
        Achievement_Type_Task,
        Achievement_Type_Normal_Clear_Times
    }
}
