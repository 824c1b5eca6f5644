/*
 * Event argument classes for UI events. Each is a BaseEventArg subclass that carries only the
 * fields its listeners read, and several carry no fields and act purely as signals.
 */
using UnityEngine;
using Alsanor.UnityFramework;
using System;
using System.Collections.Generic;
using calmefen.Base;
using Alsanor.Core;
using Alsanor.Hex4;
using Alsanor.Unity;
using DG.Tweening;

namespace UIEventArgs
{
    public class RefreshFriendView:calmefen.Base.BaseEventArg
    {
        
    }

    /// <summary>
    /// searchResult defaults to SearchFail, so a search counts as a success only when the sender
    /// sets it.
    /// </summary>
    public class FriendSearchDataArg : calmefen.Base.BaseEventArg
    {
        public enum SearchResult
        {
            Success,
            SearchFail,
        }
        public FriendData searchedData;
        public string inviteCode;
        public SearchResult searchResult = SearchResult.SearchFail;
    }

    /// <summary>
    /// result defaults to None until the sender sets an outcome.
    /// </summary>
    public class FriendAddResultArg : calmefen.Base.BaseEventArg
    {
        public enum FriendAddResult
        {
            None,
            Add_Self,
            Has_Added,
            Success,
        }
        public  FriendAddResult result;
        public  string inviteCode;
        public  string name;
    }

    public class FriendRefreshGiveHeart : calmefen.Base.BaseEventArg
    {
    }

    public class OpenAvartViewArg : calmefen.Base.BaseEventArg
    {
        public enum OpenType
        {
            Menue,
            LevelStart,
        }
        public OpenType openType;
    }

    /// <summary>
    /// The mediator sets getAchievementId when an achievement is claimed and fills
    /// onlyRefreshAchievementIDs after a progress refresh. The list starts empty rather than null.
    /// </summary>
    public class RefreshAchievementListArg:calmefen.Base.BaseEventArg
    {
        public int getAchievementId;
        public List<int> onlyRefreshAchievementIDs = new List<int>();
    }

    /// <summary>
    /// clearNum holds the number of completed but unclaimed achievements.
    /// </summary>
    public class RefreshAchievementCanGet:calmefen.Base.BaseEventArg
    {
        public int clearNum { get; set; }
    }

    #region Tutorial

    public class LevelTargetFlyComplteArg:calmefen.Base.BaseEventArg
    {
        public string viewName { get; set; }
        public GameObject gameObj { get; set; }
        public string eventName { get; set; }
    }

    #endregion

    public class RequestShowVictoryRankViewArg : calmefen.Base.BaseEventArg
    {
    }
    public class RefreshVictoryRankListArg : calmefen.Base.BaseEventArg
    {
        public List<LevelRankData> rankDatas = new List<LevelRankData>();
    }

    public class TutorialStepChangedArg : calmefen.Base.BaseEventArg
    {
        public UITutorialConfig.UITutorialStepInform stepInfo;
    }

    /// <summary>
    /// onFlyEndCallBack runs after the flight ends, and the audio id defaults to AudioId.Default.
    /// </summary>
    public class PlayItemFlyAnimation : calmefen.Base.BaseEventArg
    {
        public GameObject sourceTarget;
        public GameObject destinationTarget;
        public Action onFlyEndCallBack;
        public AudioId audioIDWhenFlyEnd = AudioId.Default;
    }

    public class SetCurrentSelectAvatarArg : calmefen.Base.BaseEventArg
    {
        public AvatarItemView_UGUI avatarItemView;
    }

    public class GMCommandAddStarArg : calmefen.Base.BaseEventArg
    {
    }

    public class RefreshSettingViewArg : calmefen.Base.BaseEventArg
    {
    }

    public class FacebookLoginStateChange : calmefen.Base.BaseEventArg
    {
    }

    public class FacebookBaseInfoRefresh : calmefen.Base.BaseEventArg
    {
    }

    public class RefreshInviteCodeArg : calmefen.Base.BaseEventArg
    {
    }

    public class DelayShowIntroInfo : calmefen.Base.BaseEventArg
    {
    }

    public class TermsViewCloseArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// isFirstOpen is true unless the sender clears it.
    /// </summary>
    public class OpeningMovieViewArg : calmefen.Base.BaseEventArg
    {
        public bool isFirstOpen = true;
    }
}
