/*
 * Runs the popup shown before a level starts. It shows the level title, stars, objectives, hard or
 * normal styling, the player's avatar and a row of start-prop slots. The player can pick props
 * from inventory, buy them, or unlock one free by watching an ad. Confirming plays a heart
 * animation and then raises events that carry the chosen props into the level. _propDic maps each
 * slot to a config item id, and every selection list stores those ids. propIndex carries the slot
 * picked in SlectProp to the purchase callback ChangePropRefsh. RefshLevelDate must run before the
 * other refreshes because it sets _level.
 */
using DG.Tweening;
using calmefen;
using calmefen.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class MapLevelStartView_UGUI : MonoBehaviour
{
    public Text levelTx;
    /// <summary>
    /// Slot i of starList is lit when the level's star count is above i; nostarList must have at
    /// least as many entries, because it is indexed with the same i.
    /// </summary>
    public List<GameObject> starList = new List<GameObject>();
    public List<GameObject> nostarList = new List<GameObject>();
    public Image avartIco;
    public Text avatarName;
    public Text propDesc;
    /// <summary>
    /// Each entry is one start-prop slot. propList, coinIcons, rubyIcons, itemsPrice, propLockList,
    /// propActivityFlagList and propActiveList are all indexed by the same slot number, so each
    /// must have at least propList.Count entries.
    /// </summary>
    public List<ViewInnerDate.IcoTextDate> propList = new List<ViewInnerDate.IcoTextDate>();

    [Serializable]
    public class ItemPriceInfo
    {
        public Text textPrice;
        public Text textDiscountRate;
    }
    public List<GameObject> coinIcons = new List<GameObject>();
    public List<GameObject> rubyIcons = new List<GameObject>();
    public List<ItemPriceInfo> itemsPrice = new List<ItemPriceInfo>();
    public List<GameObject> propLockList = new List<GameObject>();
    public List<GameObject> propActiveList = new List<GameObject>();
    public List<GameObject> propActivityFlagList = new List<GameObject>();
    public LevelConditionArrange levelCondition;
    public GameObject anima;
    public GameObject anima_heart;
    public GameObject effect_heart;
    public GameObject start_light;
    public Transform start;
    public GameObject  hardLevelFlag;
    public GameObject hardLevelBg_1;
    public GameObject hardLevelBg_2;
    public GameObject normalLevelBg_1;
    public GameObject normalLevelBg_2;
	public GameObject adWatchBtn;
    /// <summary>
    /// Created in Awake for the stage-prop ad type, so it is null before Awake runs.
    /// </summary>
    private AdBtnController adBtnController;
    //记录存储所有中途购买的道具 以用来进行关卡后进行处理
    private List<int> useCurrencyPropData = new List<int>();
    /// <summary>
    /// Config item ids chosen from the player's existing inventory, as opposed to ones bought
    /// during this popup.
    /// </summary>
    private List<int> noUseCurrencyPropData = new List<int>();
    //关卡道具  道具 IDList
    private List<int> useAdFreePropData = new List<int>();
    //是否使用广告道具
    private bool isAllPropFreeByAd = false;
    //key=按钮Index  value=广告或者IDIndex    IsAd
    private Dictionary<int,bool>  _slectPropByIsAdFreeList= new Dictionary<int, bool>();
    //用于ID传值方便 保存选择的道具索引值
    private List<int> _slectPropIndxList = new List<int>();
    //用于ID传值方便 保存选择的道具索引值
    private List<int> _slectPropIndxByAdFreeList = new List<int>();
    //存放道具按钮Index  对应CustomLevel表中的的道具Index
    private Dictionary<int, int> _propDic = new Dictionary<int, int>();
    //key=按钮Index  value=用户当前拥有数量
    private Dictionary<int, int> _propNumDic = new Dictionary<int, int>();
    /// <summary>
    /// Slot index of the most recent SlectProp call. ChangePropRefsh reads it to know which slot a
    /// completed purchase belongs to.
    /// </summary>
    private int propIndex;
    /// <summary>
    /// Level number taken from the open arguments. Every later lookup in customLevelDic and in the
    /// user's level data uses it.
    /// </summary>
    private int _level;
    public void Awake()
    {
        _slectPropByIsAdFreeList.Clear();
        _slectPropIndxByAdFreeList.Clear();
        useAdFreePropData.Clear();
        isAllPropFreeByAd = false;
        // The popup-confirm callback is what puts the slots into ad-free mode; see
        // OnClickAdPopupSureAdBtn.
        adBtnController = new AdBtnController(adWatchBtn, AdBtnController.AD_ID_TYPE.STAGE_PROP);
        adBtnController.setPopupSureCallback(OnClickAdPopupSureAdBtn);
        
        adBtnController.Refresh();
        // Polls the ad button state once a second, starting now. OnDestroy cancels the polling by
        // the same method name, so the string must match refreshAdWatchBtn.
        InvokeRepeating("refreshAdWatchBtn", 0, 1f);
    }
    
    #region event
    public void OnUIInit(BaseEventArg arg)
    {
        // These subscriptions last until OnUIClose calls RemoveAllEvent. ChangePropRefsh fires
        // after a prop purchase, and CompleteChangeAvator fires after the avatar view finishes.
        this.AddEvent<GamingEventArgs.RefshPropArg>(ChangePropRefsh);
        this.AddEvent<UIEventArgs.CompleteChangeAvatorArg>(CompleteChangeAvator);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        // Opening rebuilds every panel and then drops any prop selection left over from an earlier
        // visit. Resume rebuilds the panels too but keeps the current selection.
        RefashDate(arg);
        FunnelTrackForReady();
        removeAllSelectedProp();
    }

    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefashDate(arg);
        FunnelTrackForReady();
    }

    public void OnUIClose(BaseEventArg arg)
    {
        this.RemoveAllEvent();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Another popup is about to appear over this one, so this view starts its own close
        // sequence.
        CloseBt();
    }
    #endregion
	
	private void refreshAdWatchBtn (){
        adBtnController.Refresh();
    }
	
    public void EnterLevelConfirm()
    {
        // The view only compares energy here; it does not deduct any. With enough energy, the
        // heart animation runs and calls EnterMap at its end. Otherwise EnterMap is queued
        // straight away.
        int requiredEnergy = GetRequiredEnergy();
        if (ModelInstance.Instance.user.energy >= requiredEnergy)
        {          
            PlayHeartAnimation();
            if (_slectPropIndxList.Count > 0)
            {
                Dictionary<string, string> eventValue = new Dictionary<string, string>();
                AppsFlyer.trackRichEvent("af_use_prop_start", eventValue);
            }
        }
        else
        {
            Loom.QueueOnMainThreadForDefaultButton(() => { EnterMap(); });
        }
        //20150708==>pass x sec,enter map
        BlockInput.Instance.LockUI(1.4f);
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
    }


    private int GetRequiredEnergy()
    {
        
        ILevelList levelList = ModelInstance.Instance.levelListService;
        IUser user = ModelInstance.Instance.user;
        ISettings settings = ModelInstance.Instance.settings;
        ICustomLevel customLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);
        // The level's configured energy cost is the starting point. A cost of zero or less is
        // returned unchanged.
        int requiredEnery = customLevel.energy;

        if (requiredEnery > 0)
        {
            // Cleared = win || fail => doesn't count!
            if (levelList.currentLevelIndex < user.maxWillClearLevelID)
            {
                // Replays are capped at the replay cost. For example, a cost of 5 with
                // replayRequiredEnergy of 3, on a level below maxWillClearLevelID, gives 3. The
                // level at maxWillClearLevelID itself still pays the full 5.
                requiredEnery = Mathf.Min(requiredEnery, settings.replayRequiredEnergy);
            }
        }
        return requiredEnery;
        
    }
    
   
    private void EnterMap()
    {
        // In editor mode the level starts at once through a queued StartLevelArg. The normal path
        // raises DelayStartLevelArg instead and also records the funnel step. In both paths the
        // prop bookkeeping is sent before the start event.
        if (EditorLoader.isActive)
        {
            Loom.QueueOnMainThreadForDefaultButton(() =>
            {
                GameDataEventArgs.SaveTemporaryPropData temporaryPropData = new GameDataEventArgs.SaveTemporaryPropData();
                temporaryPropData.useCurrencyPropData = useCurrencyPropData;
                temporaryPropData.noUseCurrencyPropData = noUseCurrencyPropData;
                temporaryPropData.useAdFreePropData = useAdFreePropData;
                this.InvokeEvent(temporaryPropData);

                UIEventArgs.StartLevelArg startLevelArg = new UIEventArgs.StartLevelArg();
                startLevelArg.currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
                // Props taken from inventory or bought go in itemIDs, and the ad-granted prop goes
                // in adItemIDs; both hold config item ids.
                startLevelArg.itemIDs = _slectPropIndxList;
                startLevelArg.adItemIDs = _slectPropIndxByAdFreeList;
                this.InvokeEvent(startLevelArg);
            });
            
        }
        else
        {
            GameDataEventArgs.SaveTemporaryPropData temporaryPropData = new GameDataEventArgs.SaveTemporaryPropData();
            temporaryPropData.useCurrencyPropData = useCurrencyPropData;
            temporaryPropData.noUseCurrencyPropData = noUseCurrencyPropData;
            temporaryPropData.useAdFreePropData = useAdFreePropData;
            this.InvokeEvent(temporaryPropData);

            UIEventArgs.DelayStartLevelArg delayStartLevelArg = new UIEventArgs.DelayStartLevelArg();
            delayStartLevelArg.currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
            delayStartLevelArg.itemIDs = _slectPropIndxList;
			delayStartLevelArg.adItemIDs = _slectPropIndxByAdFreeList;
            this.InvokeEvent(delayStartLevelArg);

            FunnelTrack();
        }
        

    }

    //漏斗数据统计
    private void FunnelTrack()
    {
        // Only counted when the player is starting the frontier level, not replaying an earlier
        // one.
        if (ModelInstance.Instance.user.maxWillClearLevelID != ModelInstance.Instance.levelListService.currentLevelIndex)
            return;

        List<object> type_key = new List<object>();

        // Maps the highest cleared main level to a fixed funnel key from this table. Levels
        // outside 1 to 19 send nothing.
        int level = ModelInstance.Instance.user.GetMaxClearedMainLevel();
        switch (level)
        {
            case 1: type_key.Add(21); break;
            case 2: type_key.Add(27); break;

            case 3:
                type_key.Add(32);
                break;
            case 4:
                type_key.Add(38);
                break;
            case 5:
                type_key.Add(40);
                break;
            case 6:
                type_key.Add(47);
                break;
            case 7:
                type_key.Add(51);
                break;
            case 8:
                type_key.Add(53);
                break;
            case 9:
                type_key.Add(57);
                break;
            case 10:
                type_key.Add(66);
                break;
            case 11:
                type_key.Add(71);
                break;
            case 12:
                type_key.Add(73);
                break;
            case 13:
                type_key.Add(76);
                break;
            case 14:
                type_key.Add(78);
                break;
            case 15:
                type_key.Add(80);
                break;
            case 16:
                type_key.Add(82);
                break;
            case 17:
                type_key.Add(90);
                break;
            case 18:
                type_key.Add(93);
                break;
            case 19:
                type_key.Add(95);
                break;
            default: return;
        }

        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", type_key);
    }




    // 备战界面
    private void FunnelTrackForReady()
    {
        // Logs the ready-screen funnel step on every open or resume, and only when the highest
        // cleared main level is 2, 10 or 17.
        List<object> type_key = new List<object>();

        int level = ModelInstance.Instance.user.GetMaxClearedMainLevel();
        switch (level)
        {
            case 2: type_key.Add(26); break;    // 2-26

            case 10:
                type_key.Add(63);               // 10-63
                break;
            case 17:
                type_key.Add(89);               // 17-89
                break;
            default: return;
        }

        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", type_key);
    }
    public void CloseBt()
    {
        // Plays the button sound now; the close animation itself is queued through Loom.
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject); 
        }
        );
    }


    //直接关闭
    public void SmallViewClose()
    {
        //如果清除看广告道具数据
        if (isAllPropFreeByAd)
        {
            // Leaving while ad-free mode is still unused calls revert for the stage-prop ad type
            // with a count of 1.
            AdBtnController.revert(AdBtnController.AD_ID_TYPE.STAGE_PROP, 1);

        }
        // Sends the prop bookkeeping before it is cleared. The following ReturnProp event carries
        // no propID.
        GameDataEventArgs.SaveTemporaryPropData temporaryPropData = new GameDataEventArgs.SaveTemporaryPropData();
        temporaryPropData.useCurrencyPropData = useCurrencyPropData;
        temporaryPropData.noUseCurrencyPropData = noUseCurrencyPropData;
        temporaryPropData.useAdFreePropData = useAdFreePropData;
        this.InvokeEvent(temporaryPropData);

        this.InvokeEvent(new GameDataEventArgs.ReturnProp());
        noUseCurrencyPropData.Clear();
        useCurrencyPropData.Clear();
        useAdFreePropData.Clear();
        // The login bonus opens here only on a new day, past the unlock level, outside the
        // tutorial, and when isFirstLoginBonus is set. That flag is turned off and saved first, so
        // the bonus opens once.
        if (ModelInstance.Instance.user.isNewDay && ModelInstance.Instance.user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel && (!UITutorialView_UGUI.isTutorial) && ModelInstance.Instance.user.isFirstLoginBonus)
        {
            ModelInstance.Instance.user.isFirstLoginBonus = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
            calmefen.UIManager.OpenUI<LoginBonusView_UGUI>();
        }
        UIManager.HideUI<MapLevelStartView_UGUI>();
    }
    //弹出修改头像界面

    public void ChangeAvatar()
    {
        // Opens the avatar view tagged as coming from the level start. The new avatar is shown
        // when CompleteChangeAvator fires.
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        calmefen.UIManager.OpenUI<AvatarView_UGUI>(new UIEventArgs.OpenAvartViewArg() { openType = UIEventArgs.OpenAvartViewArg.OpenType.LevelStart });

        TrackEvent();
    }
    /// <summary>
    /// Sends the avatar-change log with an empty key list.
    /// </summary>
    private void TrackEvent()
    {
        List<object> type_key = new List<object>();
        ModelInstance.Instance.pitayaService.SendLogInfo("avatar_change", type_key);
    }

    //触发清空所选道具
    private void removeAllSelectedProp()
    {
        //免费道具（Index=keyValue 用于删除keyValue）
        foreach (int i in _propDic.Keys)
        {
            // Walks every usable slot, i being the button index and _propDic[i] its config item
            // id. What clears the selection for certain is the RefshLevelPropDate() call at the
            // end, which runs with isInit_ true.
            _slectPropIndxList.Remove(_propDic[i]);
            // Inside this loop propActiveList is indexed by button index i, while the selection
            // lists are searched by the config id in _propDic[i].
            propActiveList[i].SetActive(false);
            propDesc.text = Localization.GetText("ready_itemtitle");
            // The prop lists hold config item ids, the same rule SlectProp uses.
            noUseCurrencyPropData.Remove(_propDic[i]);
            if (useCurrencyPropData.Contains(_propDic[i]))
            {
                GameDataEventArgs.ReturnProp returnProp = new GameDataEventArgs.ReturnProp();
                returnProp.propID = _propDic[i];
                // A prop bought in this popup is handed back through a ReturnProp event carrying
                // its id before it leaves useCurrencyPropData.
                this.InvokeEvent(returnProp);
                useCurrencyPropData.Remove(_propDic[i]);
            }
        }
        //广告道具  （Index=KeyValue 用于删除keyValue）
        foreach (int i in _propDic.Keys)
        {
            // Every entry is also dropped afterwards, because RefshLevelPropDate() clears
            // _slectPropByIsAdFreeList.
            _slectPropByIsAdFreeList.Remove(_propDic[i]);
            propActiveList[i].SetActive(false);
            propDesc.text = Localization.GetText("ready_itemtitle");
        }
        // Runs with the default isInit_ true, which also clears useAdFreePropData and _propDic and
        // rebuilds the slots.
        RefshLevelPropDate();
    }
    //选择道具
    public void SlectProp(int index_)
    {	
        // The select sound plays even when the slot turns out to be locked.
        ModelInstance.Instance.audioService.Play(AudioId.SelectProp, 0.1f, true);
        propIndex = index_;
        // A visible lock overlay means the level offers no usable prop in this slot.
        if (propLockList[index_].activeInHierarchy)
        {
            Debug.Log("Not prop: " + index_);
            return;
        }
        else
        {
            IItem useItem = _propDic.ContainsKey(index_) ? ModelInstance.Instance.itemConfig.GetItemByID(_propDic[index_]) : null;
            IUser _user = ModelInstance.Instance.user;
            if (_propDic.ContainsKey(index_))
            {
                // Tapping an already selected slot deselects it. The exception is a prop taken
                // through the ad, which stays selected.
                if (_slectPropIndxList.Contains(_propDic[index_]) || _slectPropByIsAdFreeList.ContainsKey(_propDic[index_]))
                {

                    if (_slectPropByIsAdFreeList.ContainsKey(_propDic[index_]))
                    {
                        var isAdFree = _slectPropByIsAdFreeList[_propDic[index_]];
                        if (isAdFree)
                        {
                            print("此道具通过看广告获取，无法取消");
                            return;
                        }
                    }

                    _slectPropIndxList.Remove(_propDic[index_]);
                    _slectPropByIsAdFreeList.Remove(_propDic[index_]);
                    propActiveList[index_].SetActive(false);
                    propDesc.text = Localization.GetText("ready_itemtitle");
                    noUseCurrencyPropData.Remove(_propDic[index_]);
                    if (useCurrencyPropData.Contains(_propDic[index_]))
                    {
                        GameDataEventArgs.ReturnProp returnProp = new GameDataEventArgs.ReturnProp();
                        returnProp.propID = _propDic[index_];
                        this.InvokeEvent(returnProp);
                        useCurrencyPropData.Remove(_propDic[index_]);
                    }
                    // isInit_ false keeps the other selections and only redraws slot states and
                    // counts.
                    RefshLevelPropDate(false);
                }
                else
                {
                    // In ad-free mode the tapped prop is granted by the ad.
                    // _slectPropIndxByAdFreeList is cleared first, so it holds one id at most.
                    if (isAllPropFreeByAd)
                    {
                        _slectPropIndxByAdFreeList.Clear();
                        useAdFreePropData.Add(_propDic[index_]);
                        _slectPropIndxByAdFreeList.Add(_propDic[index_]);
                        _slectPropByIsAdFreeList.Add(_propDic[index_],true);
                        propActiveList[index_].SetActive(true);
                        propDesc.text = Localization.GetText(useItem.item_des_key);
                        // Leaves ad-free mode and clears the free label on every usable slot, so
                        // one ad grants one prop. The next line then restores the free label on
                        // the chosen slot only.
                        ShowFreePrice(false);
                        propList[index_].ShowFreePrice(true);
                    }
                    else
                    {
                        //如果道具数量小于 就会弹出购买
                        if (_propNumDic[index_] <= 0)
                        {
                            GameDataEventArgs.LevelBuyPropArg levelBuyPropArg = new GameDataEventArgs.LevelBuyPropArg();
                            levelBuyPropArg.propConfId = _propDic[index_];
                            levelBuyPropArg.propNum = 1;
                            this.InvokeEvent(levelBuyPropArg);
                        }
                        else
                        {
                            noUseCurrencyPropData.Add(_propDic[index_]);
                            _slectPropIndxList.Add(_propDic[index_]);
                            // Dictionary.Add throws on a duplicate key. The branch is only reached
                            // when the id is absent, which the check above guarantees.
                            _slectPropByIsAdFreeList.Add(_propDic[index_],false);
                            propActiveList[index_].SetActive(true);
                            propDesc.text = Localization.GetText(useItem.item_des_key);
                        }
                    }
                }
            }
           
        }
    }
    private void ChangePropRefsh(object sender, BaseEventArg arg)
    {
        // Relies on propIndex still pointing at the slot whose purchase just finished, and on that
        // slot's id not being selected yet, because Dictionary.Add throws on duplicates.
        IItem useItem = ModelInstance.Instance.itemConfig.GetItemByID(_propDic[propIndex]);
        // Recorded as bought in this popup, so closing or deselecting returns it through
        // ReturnProp.
        useCurrencyPropData.Add(useItem.id);
        _slectPropIndxList.Add(_propDic[propIndex]);
        _slectPropByIsAdFreeList.Add(_propDic[propIndex], false);
        propActiveList[propIndex].SetActive(true);
        propDesc.text = Localization.GetText(useItem.item_des_key);
        // While the view is hidden only the selection state changes; the slot redraw waits for the
        // next open or resume.
        if (this.gameObject.activeInHierarchy)
        {
            RefshLevelPropDate(false);
        }
    }
    private void CompleteChangeAvator(object sender, BaseEventArg arg)
    {
        RefshAvataDate();
    }
    //刷新界面数据
    private void RefashDate(BaseEventArg arg)
    {
        // RefshLevelDate goes first because it sets _level, which every later step reads.
        RefshLevelDate(arg);
        RefshStarDate();
        RefshPassLevelCondition();
        RefreshHardLevel();
        RefshLevelPropDate();
        RefshAvataDate();
        // Animation objects start hidden so a previous start sequence leaves nothing visible.
        anima.SetActive(false);
        anima_heart.SetActive(false);
        effect_heart.SetActive(false);
        start_light.SetActive(false);
    }
    //刷新关卡等级数据
    private void RefshLevelDate(BaseEventArg arg)
    {
        // The open argument must be an OpenMapLevelSelectArgs, or the cast throws
        // InvalidCastException.
        UIViewArgs.OpenMapLevelSelectArgs levelData = (UIViewArgs.OpenMapLevelSelectArgs)arg;
        // A non-empty specialTitle overrides everything. Otherwise treasure levels outside editor
        // mode show treasure progress, and all other levels show the stage number.
        if (string.IsNullOrEmpty(levelData.specialTitle))
        {
            if (EditorLoader.isActive == false && (LevelType.IsTreasureLevel(levelData.level) == true))
            {
                //宝箱
                int id = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
                int clearedProgress = TreasureConfig.GetClearedProgress(id);
                int currentProgress = TreasureConfig.GetCurrentProgress(id);
                levelTx.text = Localization.GetTextFormat("treasure_prestart_title2", currentProgress);
            }
            else
            {
                levelTx.text = Localization.GetTextFormat("stage_title", levelData.level);
            }

        }
        else
        {
            levelTx.text = levelData.specialTitle;
        }
        _level = levelData.level;
    }
    //刷新星星等级
    private void RefshStarDate()
    {
        LevelData levelData = ModelInstance.Instance.user.GetLevelData(_level);
        // A level with no saved data shows zero stars.
        int star = levelData != null ? levelData.star : 0;
        for (int i = 0; i < starList.Count; i++)
        {
            bool have = star > i;
            starList[i].SetActive(have);
            nostarList[i].SetActive(!have);
        }
    }

    private void RefreshHardLevel()
    {
        if (ModelInstance.Instance.customLevelDic.GetItemByLevel(_level).hard_mark == 1) 
        {
            normalLevelBg_1.SetActive(false);
            normalLevelBg_2.SetActive(false);
            hardLevelBg_1.SetActive(true);
            hardLevelBg_2.SetActive(true);
            hardLevelFlag.SetActive(true);
        }
        else
        {
            normalLevelBg_1.SetActive(true);
            normalLevelBg_2.SetActive(true);
            hardLevelBg_1.SetActive(false);
            hardLevelBg_2.SetActive(false);
            hardLevelFlag.SetActive(false);
        }
    }

    //刷新条件
    private void RefshPassLevelCondition()
    {
        // The objective list must be non-empty; otherwise an error is logged and the objective
        // display is left unchanged.
        IList<ObjectiveProgress> _Conditions = LevelObjectiveSingleton.Instance.GetLevelInitObjectiveProgress();
        if (_Conditions == null||_Conditions.Count==0)
        {
            calmefen.Log.Error("MapLevelStartView_UGUI==>RefshPassLevelCondition==>_Conditions is Null or Count is Zero");
            return;
        }
        Dictionary<int, int> _DicLevelCondition = new Dictionary<int, int>();
        List<int> _ListLevelTarget = new List<int>();
        int count = 0;
        foreach (var item in _Conditions)
        {
            // Keys are 1-based objective numbers, and each value is that objective's icon count.
            // For example, two objectives with 3 and 1 icons give {1:3, 2:1}.
            _DicLevelCondition.Add(++count, item.objectiveIcons.Count);
            _ListLevelTarget.Add(item.target);
        }
        //全关卡目标数据
        Dictionary<int, List<Transform>> _IcoConditionTransformList = levelCondition.SetShowTagetDate(_DicLevelCondition, _ListLevelTarget);
        // count is reused as a 0-based index into _Conditions. This assumes the returned
        // dictionary enumerates in objective order.
        count = 0;
        //如果是创造的关卡会出现计数>图片数的情况，暂时只进行逻辑修改
        foreach (var item in _IcoConditionTransformList)
        {
            //某个关卡目标
            for (int i = 0; i < item.Value.Count; i++)
            {
                Image icoImage = levelCondition.GetIcoImage(item.Value[i]);
                icoImage.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/" + _Conditions[count].objectiveIcons[i]);
            }
            count++;
        }
    }


    /// <summary>
    /// 刷新关卡道具数据
    /// </summary>
    private void RefshLevelPropDate(bool isInit_ = true)
    {
        // The default true resets all selections, the ad-free data, the slot-to-item map and the
        // description. Passing false only redraws.
        if (isInit_)
        {//初始化
            _slectPropIndxList.Clear();
            _slectPropByIsAdFreeList.Clear();
            useAdFreePropData.Clear();
            _propDic.Clear();
            propDesc.text = Localization.GetText("ready_itemtitle");
            ShowFreePrice(false);
        }
        //刷新数据
        for (int i = 0; i < propActiveList.Count; i++)
        {
            // The stored values are config item ids, so each slot is matched by its own item id;
            // slots not in _propDic are not selected.
            if (_propDic.ContainsKey(i) && (_slectPropIndxList.Contains(_propDic[i])|| _slectPropByIsAdFreeList.ContainsKey(_propDic[i])))
            {
                propActiveList[i].SetActive(true);
            }
            else
            {
                propActiveList[i].SetActive(false);
            }
        }
        // Slot i shows the level's i-th start item. A null list is treated as empty, which locks
        // every slot.
        var itemList = ModelInstance.Instance.customLevelDic.GetItemByLevel(_level).GetStartItems();
        if (null == itemList)
        {
            itemList = new List<StartItemDiscountInfo>();
        }

        // Owned counts are rebuilt on every call. _propDic is only added to, and is emptied by the
        // isInit_ reset.
        _propNumDic.Clear();
        int level = 0;
        int itemNum = 0;
        for (int i = 0; i < propList.Count; i++)
        {
            bool isShowPropActivityFlag = false;
            IItem item = null;
            if (i < itemList.Count && itemList[i].canUse)
            {
                item = ModelInstance.Instance.itemConfig.GetItemByID(itemList[i].item_id);
                // level counts usable slots; when none are usable, the description text is hidden
                // at the end.
                level++;
                itemNum = 0;
                itemNum = ModelInstance.Instance.user.GetItemNum(itemList[i].item_id);
                // The discount flag appears only while the discount activity is open, the item's
                // rate is below 1, and the player owns none of it.
                isShowPropActivityFlag = ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.DiscountStartItem)
                    && item.discountRate < 1 && !(itemNum > 0);

                if (!_propDic.ContainsKey(i))
                {
                    _propDic.Add(i, itemList[i].item_id);
                }
                _propNumDic.Add(i, itemNum);

                propList[i].icoObj.GetComponent<Image>().sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + itemList[i].itemBaseInfo.item_icon);
                propActivityFlagList[i].SetActive(isShowPropActivityFlag);
                propLockList[i].SetActive(false);
                itemsPrice[i].textPrice.transform.parent.gameObject.SetActive(true);

                propList[i].buttonItem.enabled = true;
                //如果有道具相应的显示，如果没有则显示花费
                if (itemNum > 0)
                {
                    itemsPrice[i].textPrice.gameObject.SetActive(false);
                    rubyIcons[i].SetActive(false);
                    coinIcons[i].SetActive(false);
                    propList[i].SetInform(itemNum.ToString());
                    propList[i].informTx.text = itemNum.ToString() + Localization.GetText("itemout_num");
                    propList[i].ShowHideObjTx(true, true);
                }
                else
                {
                    if (item.costtype == CostType.Coin)
                    {
                        coinIcons[i].SetActive(true);
                        rubyIcons[i].SetActive(false);
                    }
                    else
                    {
                        coinIcons[i].SetActive(false);
                        rubyIcons[i].SetActive(true);
                    }
                    itemsPrice[i].textPrice.gameObject.SetActive(true);
                    propList[i].ShowHideObjTx(true, false);
                    itemsPrice[i].textPrice.text = item.price.ToString();
                }
            }
            else //如果该关卡不可用
            {
                coinIcons[i].SetActive(false);
                rubyIcons[i].SetActive(false);
                propLockList[i].SetActive(true);
                propList[i].ShowHideObjTx(false, false);
                propList[i].buttonItem.enabled = false;

                propActivityFlagList[i].SetActive(false);
                itemsPrice[i].textPrice.transform.parent.gameObject.SetActive(false);
            }

            //显示道具折扣 必须在道具不是0的情况下 并且是item可用的情况
            if (item != null && isShowPropActivityFlag)
            {
                // A rate of 0 means the item is free, so the free label replaces the discount
                // flag. Any other rate shows the amount off: a rate of 0.5 gives (1 - 0.5) * 100,
                // displayed as "50%".
                if (item.discountRate == 0)
                {
                    propList[i].ShowFreePrice(true);
                    propActivityFlagList[i].SetActive(false);
                }
                else
                {
                    itemsPrice[i].textDiscountRate.text = (1 - item.discountRate) * 100 + "%";
                }
            }
        }

        propDesc.gameObject.SetActive(level > 0);

    }
    //刷新头像数据
    private void RefshAvataDate()
    {
        // Looks up the current avatar's icon and name key in AvatarConfig by its index.
        int avatarIndex = ModelInstance.Instance.user.GetCurrentAvatar();
        var iconPath = AvatarConfig.Instance.GetAvatar(avatarIndex).icon;
        avartIco.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + iconPath);
        avatarName.text = Localization.GetTextFormat(AvatarConfig.Instance.GetAvatar(avatarIndex).name);
    }
	
	private void PlayHeartAnimation()
    {
        // The heart starts at the energy heart on the top bar, at half scale, and grows to 1.4
        // over 0.2 seconds before following its path.
        anima.SetActive(true);
        anima_heart.SetActive(true);
        MapScreenTopView_UGUI mapScreenTopView = calmefen.UIManager.GetUIComponent<MapScreenTopView_UGUI>();

        anima_heart.transform.position = mapScreenTopView.GetHeartPosition();
        anima_heart.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        Image eff_icon = anima_heart.GetComponent<Image>();
        eff_icon.color = new Color(255, 255, 255, 1);
        Tweener tweener =anima_heart.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.2f);
        tweener.OnComplete(() =>
        {
            PlayDoPath();
           
        });


    }
    private void PlayDoPath()
    {
        // A Catmull-Rom curve through a point 1 left and 3.5 below the heart, ending at the start
        // anchor, run over 0.75 seconds with ease-in.
        Vector3[] path = new Vector3[] {
            new Vector3(anima_heart.transform.position.x-1f,anima_heart.transform.position.y-3.5f,0),start.position
        ,
        };
        Tweener tweener = anima_heart.transform.DOPath(path, 0.75F, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InQuad);
        tweener.OnComplete(() =>
        {
            anima_heart.transform.localScale = new Vector3(1f, 1f, 1f);
            Image eff_icon = anima_heart.GetComponent<Image>();
            eff_icon.color = new Color(255, 255, 255, 0.5f);
            // After a 0.1 second delay, the voice, the burst and the light flash start together.
            Loom.QueueOnMainThread(() =>
            {
                ModelInstance.Instance.audioService.PlayVoice(VoiceId.startLevel, 0.7f, true);
                PlayAlphaAndScale();

                startLightAlpha();
            }, 0.1f);
           
        });

    }
    private void startLightAlpha()
    {
        Image st= start_light.GetComponent<Image>();
        // The light fades from 0.2 to 0.4 alpha over 0.3 seconds, then to 0 over 0.4 seconds.
        st.color = new Color(255, 255, 255, 0.2f);
        start_light.SetActive(true);
        Tweener tweener= DOTween.ToAlpha(()=> st.color,a=> st.color=a,0.4f, 0.3f);
        tweener.OnComplete(() => {
            DOTween.ToAlpha(() => st.color, a => st.color = a, 0, 0.4f);
        });
    }

    private void PlayAlphaAndScale()
    {
        //爱心缩放并消失
        anima_heart.SetActive(false);
        effect_heart.transform.localScale = new Vector3(1f, 1f, 1f);
        Image eff_icon = effect_heart.GetComponent<Image>();
        eff_icon.color = new Color(255, 255, 255, 0.5f);
        effect_heart.SetActive(true);
        // The burst grows to scale 3 while fading to zero alpha over 1 second. Its completion
        // hides every animation object and enters the level, which ends the sequence begun in
        // PlayHeartAnimation.
        effect_heart.transform.DOScale(new Vector3(3f, 3f, 0.9f), 1f);
        Tweener tweener = DOTween.ToAlpha(() => eff_icon.color, a => eff_icon.color = a, 0, 1f);
        tweener.OnComplete(() =>
        {
            anima.SetActive(false);
            anima_heart.SetActive(false);
            effect_heart.SetActive(false);
            start_light.SetActive(false);
            EnterMap();
        });

    }
	
	public void OnClickAdWatchBtn()
    {
        // Hands the tap to the controller; the confirm popup it shows calls
        // OnClickAdPopupSureAdBtn.
        adBtnController.OnClickAdBtnCallback();    
    }

    public void OnClickAdPopupSureAdBtn()
    {

        //清楚已经选中的道具
        removeAllSelectedProp();
        ShowFreePrice(true);

    }



    //显示免费价格
    public void ShowFreePrice(bool falg)
    {
        // Sets the ad-free mode flag and toggles the free label only on usable slots; locked slots
        // are left as they are.
        isAllPropFreeByAd = falg;
        var itemList = ModelInstance.Instance.customLevelDic.GetItemByLevel(_level).GetStartItems();
        if (null == itemList)
        {
            itemList = new List<StartItemDiscountInfo>();
        }
        for (int i = 0; i < propList.Count; i++)
        {
            if (i < itemList.Count && itemList[i].canUse)
            {
                propList[i].ShowFreePrice(falg);
            }
        }

    }

    void OnDestroy()
    {
        // Stops the polling started in Awake so it does not keep running after this object is
        // destroyed.
        CancelInvoke("refreshAdWatchBtn");
    }
}
