using System;
using System.Collections.Generic;
using UnityEngine;
using Achievement;
using Alsanor.Hex4;

namespace GameDataEventArgs
{
    /// <summary>
    /// Progress for the achievements of one type: set (never lowered) or added. A non-empty list
    /// narrows the rows refreshed to those types.
    /// </summary>
    public class AchievementDataRefresh : calmefen.Base.BaseEventArg
    {
        public Achievement_Type achievementType;
        public int num;
        public bool isSetNum;
        public List<Achievement_Type> onlyRefreshAchievementTypes = new List<Achievement_Type>();

        public AchievementDataRefresh()
        {
        }

        public AchievementDataRefresh(Achievement_Type achievementType, int num, bool isSetNum)
        {
            this.achievementType = achievementType;
            this.num = num;
            this.isSetNum = isSetNum;
        }
    }

    public class AchievementSaveArg : calmefen.Base.BaseEventArg
    {
    }

    public class SettingUserNameArg : calmefen.Base.BaseEventArg
    {
        public string name;
    }

    public class SettingLanguageArg : calmefen.Base.BaseEventArg
    {
        public SystemLanguage language;
    }

    public class SearchFriendArg : calmefen.Base.BaseEventArg
    {
        public string inviteCode;
    }

    public class AddFriendArg : calmefen.Base.BaseEventArg
    {
        public string inviteCode;
        public string name;
    }

    public class RefreshFriendDataArg : calmefen.Base.BaseEventArg
    {
    }

    public class PrepareDeleteFriendArg : calmefen.Base.BaseEventArg
    {
        public string friendID;
    }

    public class GiveFriendEnergyArg : calmefen.Base.BaseEventArg
    {
        public string friendID;
    }

    public class AskFriendEnergyArg : calmefen.Base.BaseEventArg
    {
        public List<string> friendIDs = new List<string>();
    }

    /// <summary>
    /// Pay a configured reward, then run callBack.
    /// </summary>
    public class RewardHandleArg : calmefen.Base.BaseEventArg
    {
        public RewardConfig.RewardInfo rewardInfo;
        public Action callBack;
    }

    /// <summary>
    /// Pay rewardCount of rewardType; a bought one (isFreeBuy false) counts as bought currency.
    /// </summary>
    public class BaseRewardHandleArg : calmefen.Base.BaseEventArg
    {
        public RewardConfig.RewardType rewardType;
        public int rewardCount;
        public bool allowedOverEnergyLimit;
        public bool isFreeBuy = true;
    }

    /// <summary>
    /// An in-level prop was bought.
    /// </summary>
    public class BuyPropSuccess : calmefen.Base.BaseEventArg
    {
        public IItem item;
    }
}
