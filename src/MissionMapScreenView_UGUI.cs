/*
 * Builds and drives the mission map screen of an event. OnUIOpen stores the event id in the level
 * list service and in eventMapid, and instantiates the map prefab for that id. It then puts a
 * level item prefab on each child of the map's LevelList node, subscribes to mail and achievement
 * events, fills the mail badge and refreshes. A refresh shows each level's star group only after
 * the next level has been opened, and lights stars from saved data. Resume repeats the refresh,
 * and event subscriptions are removed in OnDestroy.
 */
using calmefen.Base;
using Alsanor.Hex4;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using System.Collections.Generic;
using LitJson;

public class MissionMapScreenView_UGUI : MonoBehaviour {
    public GameObject panelUnreadMailCount;
    public Text textUnreadMailCount;
    public GameObject achievementCanGet;
    public Text achievementGetNum;
    public GameObject mapPos;
    public GameObject mapGO;

    GameObject _prevHighlightButton;
    const string MAP_PATH = "Prefabs/UI/UGUI/eventMap/map_";

    /// <summary>
    /// Event id of the shown map. MissionMapItem reads it from here to build its scene id.
    /// </summary>
    public int eventMapid = 0;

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

        SpriteAnimation missonMap = mapGO.GetComponent<SpriteAnimation>();

        Log.Info("InitMap");
        // When the map root carries a SpriteAnimation, a listener for closing level stories is
        // added; it only logs.
        if(missonMap != null)
        {
            Log.Info("MissonMapxxxx");
           this.AddEvent<UIEventArgs.CloseLevelStoryEventArg>((obj,arg) => {
               Log.Info("MissonMap playyyyyy");
           });
        }
        mapGO.transform.SetParent(mapPos.transform);
        mapGO.transform.localScale = new Vector3(1, 1, 1);
        RectTransform levelsNode = mapGO.transform.Find("LevelList").GetComponent<RectTransform>();
        List<RectTransform> rList = new List<RectTransform>();
        foreach(RectTransform child in levelsNode) {
            rList.Add(child); 
        }

        // Each slot child is named with its level id. The item prefab placed at its origin takes
        // the same name, so RefreshLevelItem can find it by that id.
        for(int i = 0; i < rList.Count; ++i) {
            
            RectTransform oldPos = rList[i];
           GameObject pan = ResourcesEx.LoadResourcesOrLocal<GameObject>("Prefabs/UI/UGUI/map/mission_/levelItem");
                
            GameObject parent = Instantiate(pan);

            parent.transform.SetParent(oldPos);
            parent.transform.localScale = Vector3.one;
            parent.transform.localPosition = Vector3.zero;
            parent.name = oldPos.name;

            Button bt = parent.transform.GetComponent<Button>();
            bt.name = oldPos.name;
        }
    }

    /// <summary>
    /// Shows o_ only on the next playable event level: the highest cleared level of eventMapid plus
    /// 1, clamped between 1 and the last listed levelNum. Its label reads index minus
    /// EVENT_BASE_LEVEL_2 plus 2, so the base level itself reads 2.
    /// </summary>
    void SetHuangeObj(GameObject o_, int index)
    {
        int curLevelIndex = ModelInstance.Instance.user.GetMaxEventLevelIndex(eventMapid) + 1;
        int lastLevel = ModelInstance.Instance.levelListService.levels[ModelInstance.Instance.levelListService.levels.Count-1].levelNum;
        curLevelIndex = Mathf.Clamp(curLevelIndex,1, lastLevel);
        if (index == curLevelIndex) {
            o_.SetActive(true);
            _prevHighlightButton = o_;
           o_.transform.Find("Level").GetComponent<Text>().text = (index - LevelType.EVENT_BASE_LEVEL_2+2).ToString();
        } else {
            o_.SetActive(false);
        }
    }

    void RefreshLevelItems(Transform levelsNode) {
        Transform levelListRoot = levelsNode.Find("LevelList");
        foreach (Transform levelNode in levelListRoot)
        {
            RefreshLevelItem(levelNode);
        }
        
        
    }

    void RefreshLevelItem(Transform levelNode) {
        int levelId = 0;
        // Children whose names are not numbers are skipped.
        if (!int.TryParse(levelNode.name, out levelId)) {
            return;
        }

        Transform targetButton = levelNode.Find(levelId.ToString());
        
        LevelData levelData = ModelInstance.Instance.user.GetLevelData(levelId);
        int star = levelData != null ? levelData.star : 0;
        // The star group depends on whether the following level has been opened, not on having
        // stars. Inside it, child i lights when star >= i + 1.
        bool hasOpenNextLevel = ModelInstance.Instance.user.HasOpendNextLevel(levelId);
        Transform starTransform = targetButton.Find("missionstar");
        starTransform.gameObject.SetActive(hasOpenNextLevel);
        
        for(int i = 0; i < starTransform.transform.childCount; ++i) {
            Transform starChild = starTransform.transform.GetChild(i);
            starChild.gameObject.SetActive(star >= i+1);
        }
    }


    void InitListMaps(int mapId) {
        InitMap(mapId);
    }

    private void RefreshView() {
        RefreshLevelItems(mapGO.transform);
    }

    

    private void OnRefreshUnreadMailCountCallBack(object sender,BaseEventArg arg) {
        int unReadMailCount = ModelInstance.Instance.pitayaService.mailDatas.Count;
        panelUnreadMailCount.gameObject.SetActive(unReadMailCount > 0);
        // The badge hides at 0 mails, and counts at or above the cap show as the cap followed by
        // "+".
        if (unReadMailCount >= GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT) {
            textUnreadMailCount.text = GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT + "+";
        } else {
            textUnreadMailCount.text = unReadMailCount + "";
        }
    }

    void OnRefreshAchievementCanGet(object sender, BaseEventArg arg)
    {
        UIEventArgs.RefreshAchievementCanGet refreshArg = arg as UIEventArgs.RefreshAchievementCanGet;
        // The achievement badge hides when clearNum is 0 and otherwise shows that number.
        achievementCanGet.SetActive(refreshArg.clearNum > 0);
        achievementGetNum.text = refreshArg.clearNum.ToString();
    }

    public void OnUIOpen(BaseEventArg arg) {
        UIViewArgs.OpenEventMapArg openEventMapArg = arg as UIViewArgs.OpenEventMapArg;

        ModelInstance.Instance.levelListService.currentEventID = openEventMapArg.eventMapId;

        eventMapid = openEventMapArg.eventMapId;
        InitListMaps(openEventMapArg.eventMapId);       

        this.AddEvent<UIEventArgs.RefreshUnReadMailCountInMapScreen>(OnRefreshUnreadMailCountCallBack);
        this.AddEvent<UIEventArgs.RefreshAchievementCanGet>(OnRefreshAchievementCanGet);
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
       // Return opens the event screen view.
       UIManager.OpenUI<EventSceenView_UGUI>();
    }

    private void OnDestroy()
    {
        if(this.gameObject != null)
        {
            this.gameObject.RemoveAllEvent();
        }
        CancelInvoke("refreshAdWatchBtn");
    }
}
