/*
 * Builds and drives the event map screen. OnUIOpen records the event id in the level list service
 * and instantiates the map prefab for that id under mapPos. It then puts a level button prefab on
 * each child of the map's LevelList node, subscribes to mail and achievement events, and
 * refreshes. A refresh updates each level's stars, grey button and highlight from the user's saved
 * data. It then checks whether the highest cleared event level unlocks a reward and, if so,
 * announces it and opens a popup. Resume repeats the refresh, and event subscriptions are removed
 * in OnDestroy.
 */
using calmefen.Base;
using Alsanor.Hex4;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using System.Collections.Generic;

public class EventMapScreenView_UGUI : MonoBehaviour {
    public GameObject panelUnreadMailCount;
    public Text textUnreadMailCount;
    public GameObject achievementCanGet;
    public Text achievementGetNum;
    public GameObject mapPos;
    public GameObject mapGO;
    GameObject _prevHighlightButton;
    /// <summary>
    /// The map id is appended to this prefix to form the prefab path.
    /// </summary>
    const string MAP_PATH = "Prefabs/UI/UGUI/eventMap/map_";

    /// <summary>
    /// Event id from the open argument; RefreshRewardData uses it to look up the highest cleared
    /// event level.
    /// </summary>
    int currentEventMapId = 0;

    /// <summary>
    /// A popup request over this screen is handled as the return button.
    /// </summary>
    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickReturn();
    }

    void InitMap(int mapID)
    {
        mapGO = Instantiate(ResourcesEx.LoadResourcesOrLocal<GameObject>(MAP_PATH + mapID));

        mapGO.transform.SetParent(mapPos.transform);
        mapGO.transform.localScale = new Vector3(1, 1, 1);
        RectTransform levelsNode = mapGO.transform.Find("LevelList").GetComponent<RectTransform>();
        List<RectTransform> rList = new List<RectTransform>();
        // Each child of LevelList is a level slot named with its level id. A button prefab is
        // placed at the slot's origin under the same name, which RefreshLevelItem later uses to
        // find it.
        foreach (RectTransform child in levelsNode)
        {
            rList.Add(child);
        }

        for (int i = 0; i < rList.Count; ++i)
        {
            RectTransform oldPos = rList[i];
            GameObject pan = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/Level_");

            GameObject parent = Instantiate(pan);

            parent.transform.SetParent(oldPos);
            parent.transform.localScale = Vector3.one;
            parent.transform.localPosition = Vector3.zero;
            parent.name = oldPos.name;

            // The label shows the position inside the event, id minus EVENT_BASE_LEVEL plus 1, so
            // the base level itself reads 1.
            parent.transform.Find("clickBt/Level").GetComponent<Text>().text = ((oldPos.name).ToInt() - LevelType.EVENT_BASE_LEVEL + 1).ToString();

            Button bt = parent.transform.GetComponent<Button>();
            bt.name = oldPos.name;
        }
    }

    /// <summary>
    /// Shows o_ only on the next playable event level: the highest cleared event level plus 1,
    /// clamped between 1 and the levelNum of the last entry in the service's level list. It also
    /// writes that level's event-relative number into the object's label.
    /// </summary>
    void SetHuangeObj(GameObject o_, int index)
    {
        int curLevelIndex = ModelInstance.Instance.user.GetMaxEventLevelIndex(ModelInstance.Instance.levelListService.currentEventID) + 1;
        int lastLevel = ModelInstance.Instance.levelListService.levels[ModelInstance.Instance.levelListService.levels.Count - 1].levelNum;
        curLevelIndex = Mathf.Clamp(curLevelIndex, 1, lastLevel);
        if (index == curLevelIndex)
        {
            o_.SetActive(true);
            _prevHighlightButton = o_;
            o_.transform.Find("Level").GetComponent<Text>().text = (index - LevelType.EVENT_BASE_LEVEL+1).ToString();
        }
        else
        {
            o_.SetActive(false);
        }
    }

    void RefreshLevelItems(Transform levelsNode)
    {
        Transform levelListRoot = levelsNode.Find("LevelList");
        foreach (Transform levelNode in levelListRoot)
        {
            RefreshLevelItem(levelNode);
        }
    }

    void RefreshLevelItem(Transform levelNode)
    {
        int levelId = 0;
        // Children whose names are not numbers are skipped.
        if (!int.TryParse(levelNode.name, out levelId))
        {
            return;
        }

        Transform targetButton = levelNode.Find(levelId.ToString());

        LevelData levelData = ModelInstance.Instance.user.GetLevelData(levelId);
        // A level without saved data counts as 0 stars.
        int star = levelData != null ? levelData.star : 0;
        Transform starTransform = targetButton.Find("star");
        starTransform.gameObject.SetActive(star >= 1);

        GameObject clickBtHui = targetButton.Find("clickBtHui").gameObject;
        GameObject HungBt = targetButton.Find("hungBt").gameObject;
        SetHuangeObj(HungBt, levelId);
        clickBtHui.transform.Find("Level").GetComponent<Text>().text = (levelId - LevelType.EVENT_BASE_LEVEL + 1).ToString();

        // The grey button is shown only while a level has no stars.
        clickBtHui.SetActive(star <= 0);

        for (int i = 0; i < starTransform.transform.childCount; ++i)
        {
            Transform starChild = starTransform.transform.GetChild(i);
            // Child i (from 0) lights when star >= i + 1, so 2 stars lights the first two
            // children.
            starChild.gameObject.SetActive(star >= i + 1);
        }

        // A sibling named mission, when present, refreshes its own hearts.
        Transform missionTransf = targetButton.parent.Find("mission");
        if(missionTransf != null)
        {
            missionTransf.GetComponent<MissionMapItem>().RefreshLevelItem();
        }
    }


    void InitListMaps(int mapId) {
        InitMap(mapId);
    }

    private void RefreshView() {
        RefreshLevelItems(mapGO.transform);
        RefreshRewardData();
    }

    void RefreshRewardData()
    {
        // Any result other than -1 is treated as the id of a newly unlocked reward.
        int rewardId = EventRewardConfig.UnlockRewardByLevelId(ModelInstance.Instance.user.GetMaxEventLevelIndex(currentEventMapId));

        if (rewardId != -1)
        {
            EventRewardConfig.EventRewardInfo rewardInfo = EventRewardConfig.GetEventRewardInfo(rewardId);

            // Listeners such as EventMapItem use this event to mark the matching reward as
            // collected.
            this.InvokeEvent(new GameDataEventArgs.UnlockEventRewardArg{ rewardInfo = rewardInfo});

            UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() { viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.GetRewardDetal, content = rewardInfo.rewardDesc });

        }
    }

    private void OnRefreshUnreadMailCountCallBack(object sender,BaseEventArg arg) {
        int unReadMailCount = ModelInstance.Instance.pitayaService.mailDatas.Count;
        panelUnreadMailCount.gameObject.SetActive(unReadMailCount > 0);
        // Counts at or above the cap show as the cap followed by "+".
        if (unReadMailCount >= GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT) {
            textUnreadMailCount.text = GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT + "+";
        } else {
            textUnreadMailCount.text = unReadMailCount + "";
        }
    }

    void OnRefreshAchievementCanGet(object sender, BaseEventArg arg)
    {
        UIEventArgs.RefreshAchievementCanGet refreshArg = arg as UIEventArgs.RefreshAchievementCanGet;
        achievementCanGet.SetActive(refreshArg.clearNum > 0);
        achievementGetNum.text = refreshArg.clearNum.ToString();
    }

    public void OnUIOpen(BaseEventArg arg) {
        UIViewArgs.OpenEventMapArg openEventMapArg = arg as UIViewArgs.OpenEventMapArg;

        ModelInstance.Instance.levelListService.currentEventID = openEventMapArg.eventMapId;

        currentEventMapId = openEventMapArg.eventMapId;
        InitListMaps(openEventMapArg.eventMapId);      

        gameObject.AddEvent<UIEventArgs.RefreshUnReadMailCountInMapScreen>(OnRefreshUnreadMailCountCallBack);
        gameObject.AddEvent<UIEventArgs.RefreshAchievementCanGet>(OnRefreshAchievementCanGet);
        // Called once directly with null arguments (the handler reads neither) so the mail badge
        // is right before any event arrives.
        OnRefreshUnreadMailCountCallBack(null,null);

        RefreshView();

        this.InvokeEvent(new GameDataEventArgs.AchievementCheckCanGet());
    }

    public void OnUIResume(BaseEventArg arg) {
        RefreshView();
    }

    public void OnClickAvatarBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<AvatarView_UGUI>();
    }

    public void OnClickMenuBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<GameMenuView_UGUI>();
    }

    public void OnClickTaskBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<GameTaskView_UGUI>();
    }

    public void OnClickFriendBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<FriendView_UGUI>();
    }

    public void OnClickMailBt() {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<MailView_UGUI>();
    }

    public void OnClickAchievement()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);

        UIManager.OpenUI<AchievementView_UGUI>();
    }

    public void OnClickReturn() {
        // Return opens the jump view, flagged as going from the event map back to the main map.
        UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg() { isEventMapJumpToMain = true});
    }

    void OnDestroy()
    {
        if(this.gameObject != null)
        {
            this.gameObject.RemoveAllEvent();
        }
        CancelInvoke("refreshAdWatchBtn");
    }
}
