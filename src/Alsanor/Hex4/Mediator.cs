/*
 * Most of these mediators subscribe to game events in OnRegister and remove them all in OnRemove,
 * and they turn event arguments into changes on the shared ModelInstance user data. Achievement
 * progress arrives as AchievementDataRefresh events and is added to or raised on each configured
 * achievement of that type. A recount of claimable achievements is then sent to the UI. Claiming
 * goes through a reward event whose callback marks the achievement cleared. Purchases check the
 * gem or coin balance before the price is deducted and the reward is raised, and real-money goods
 * go to the in-app purchase service instead. Energy runs two endless coroutines started by the
 * start-game event: a one-second countdown for the UI and a sixty-second catch-up that credits
 * whole recovery periods and saves.
 */
using UnityEngine;
using calmefen.Base;
using Alsanor.Hex4;
using System.Collections;
using System.Collections.Generic;
using calmefen;
using System;
using System.Linq;
using Pitaya.Services;
using Alsanor.Accounts;
using Alsanor.Foundation.Json;
using Achievement;
using FriendData = Alsanor.Hex4.FriendData;
using Alsanor.Lambda.Storage;
using Tapjoy;

namespace Alsanor.Hex4
{

/// <summary>
/// Keeps per-user achievement progress in user.achievementDatas, keyed by achievement id, in step
/// with the achievement config, and tells the UI when entries are completed, claimed or claimable.
/// </summary>
public class AchievementMediator_UGUI : IMediator_UGUI
{
    public void OnRegister()
    {
        // All five handlers are registered here and removed together by RemoveAllEvent in
        // OnRemove.
        EventManager.AddEvent<GameDataEventArgs.AchievementGetArg>(this, OnAchievementGet, false);
		EventManager.AddEvent<GameDataEventArgs.AchievementDataRefresh>(this, OnAchievementDataRefresh, false);
		EventManager.AddEvent<GameDataEventArgs.AchievementCheckCanGet>(this, OnAchievementCheckCanGet, false);
        EventManager.AddEvent<GameDataEventArgs.AchievementSaveArg>(this, OnSaveAchievement, false);
        EventManager.AddEvent<GameDataEventArgs.AchievementRefreshInviteFriendsCount>(this, OnRefreshInviteFriendsCountAchievementCallBack, false);
	}

	/// <summary>
	/// Claims one achievement. A reward is raised only when a progress record exists, its
	/// progressNum has reached the configured count and it is not yet cleared. isClear is set only
	/// inside the reward callback, so the achievement stays claimable until the reward handler
	/// calls back.
	/// </summary>
	void OnAchievementGet(object sender, BaseEventArg arg)
	{
		var model = ModelInstance.Instance;
		IUser userService = model.user;
		var argTemp = arg as GameDataEventArgs.AchievementGetArg;
		// An id with no progress record is ignored; records are created by
		// OnAchievementDataRefresh.
		if(userService.achievementDatas.ContainsKey(argTemp.achievementId))
		{
			// 达到领取标准
			IAchievement achiveTemp = model.achievementConfig.GetAchievementConfig(argTemp.achievementId);
			if(userService.achievementDatas[argTemp.achievementId].progressNum >= achiveTemp.count && !userService.achievementDatas[argTemp.achievementId].isClear)
			{
				EventManager.InvokeEvent(this,new GameDataEventArgs.RewardHandleArg(){rewardInfo = RewardConfig.GetRewardInfoByID(achiveTemp.rewardId),callBack = ()=>{
                    // After the reward, the achievement is marked cleared, the list is told which
                    // id was taken, and the claimable count is recomputed so it no longer includes
                    // this one.
                    userService.achievementDatas[argTemp.achievementId].isClear = true;
					
					UIEventArgs.RefreshAchievementListArg refreshAchievementListArg = new UIEventArgs.RefreshAchievementListArg();
                    refreshAchievementListArg.getAchievementId = argTemp.achievementId;
					EventManager.InvokeEvent(this, refreshAchievementListArg);
					OnAchievementCheckCanGet(null, null);
                }});
			}
		}
	}

    void OnSaveAchievement(object sender, BaseEventArg arg)
    {
        ModelInstance.Instance.saveUser.Dispatch(false);
    }

    //成就 刷新邀请好友数量
    private void OnRefreshInviteFriendsCountAchievementCallBack(object sender, calmefen.Base.BaseEventArg arg)
    {
        // The count arrives asynchronously as JSON. A null node, a status other than 200 or any
        // exception is logged and leaves achievement data unchanged.
        ModelInstance.Instance.pitayaService.GetInviteFriendCount((string json) => {
            try
            {
                JSONNode node = JSON.Deserialize(json);
                if(node == null)
                {
                    Log.Error("AchievementMediator_UGUI refrsh invite friends count error: json is null");
                    return;
                }
                int status = node.GetInt("status", 0);
                if (status != 200)
                {
                    Log.Error("AchievementMediator_UGUI refrsh invite friends count error: status=" + status);
                    return;
                }
                // The data field is read as a string and converted with 0 as the given default.
                int count = node.GetString("data", null).ToInt(0,true);
                List<Achievement_Type> refreshTypes = new List<Achievement_Type>();
                refreshTypes.Add(Achievement_Type.Achievement_Type_Invite_Friend);
                // With isSetNum the refresh raises progress to the server count instead of adding
                // to it, so a repeated request does not double-count. Only the invite type is
                // listed for a targeted UI refresh.
                EventManager.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh()
                {
                    achievementType = Achievement_Type.Achievement_Type_Invite_Friend,
                    num = count,
                    isSetNum = true,
                    onlyRefreshAchievementTypes = refreshTypes,
                });
            }
            catch (Exception e)
            {
                Log.Error("AchievementMediator_UGUI refrsh invite friends count error: e=" + e);
            }
        });
    }

    /// <summary>
    /// Applies one progress update to every configured achievement of the event's type, collects
    /// the ones that become complete on this update, and then refreshes the hint view, the list and
    /// the claimable count. For a record at progress 8, num 3 with isSetNum true leaves it at 8
    /// because Mathf.Max keeps the larger value, while isSetNum false moves it to 11.
    /// </summary>
    private void OnAchievementDataRefresh(object sender, BaseEventArg arg)
    {
        var model = ModelInstance.Instance;
        IUser userService = model.user;
        var argTemp = arg as GameDataEventArgs.AchievementDataRefresh;
        List<IAchievement> achievements = model.achievementConfig.GetAchievementTypeConfig((int)argTemp.achievementType);
        // A type with no configured achievements ends the refresh with no UI events and no
        // recount.
        if (achievements == null)
        {
            return;
        }
        List<int> newAchievementIds = new List<int>();
        List<int> updateUIAchievementIds = new List<int>();
        for (int i = 0; i < achievements.Count; ++i)
        {
            int id = achievements[i].id;
            // A record is created for every configured achievement of the type before any skip
            // check, so later claims and recounts can find it.
            if (!userService.achievementDatas.ContainsKey(id))
            {
                userService.achievementDatas.Add(id, new AchievementData(id));
            }
            // onlyRefreshAchievementTypes is dereferenced here, so it must not be null. An empty
            // list collects no ids for a targeted refresh.
            if(argTemp.onlyRefreshAchievementTypes.Count > 0 && argTemp.onlyRefreshAchievementTypes.Contains((Achievement_Type)achievements[i].type))
            {
                updateUIAchievementIds.Add(id);
            }
            // 成就领取 或者 达到领取标准
            if (userService.achievementDatas[id].isClear)
            {
                continue;
            }
            // Achievements that are already complete but unclaimed are skipped as well, so they
            // are not reported as new again.
            if (achievements[i].JudgeComplete(userService.achievementDatas[id].progressNum))
            {
                continue;
            }
            // Achievements of the normal-clear-times type ignore any update whose num is 5000 or
            // more.
            if (achievements[i].type == (int)Achievement_Type.Achievement_Type_Normal_Clear_Times && argTemp.num >= 5000)
            {
                continue;
            }
            if(argTemp.isSetNum)
            {
                userService.achievementDatas[id].progressNum = Mathf.Max(userService.achievementDatas[id].progressNum, argTemp.num);
            }
            else
            {
                userService.achievementDatas[id].progressNum += argTemp.num;
            }
            // Only achievements that cross into completion on this update are collected, because
            // those already complete were skipped above.
            if (achievements[i].JudgeComplete(userService.achievementDatas[id].progressNum))
            {
                newAchievementIds.Add(id);
            }
        }
        if (newAchievementIds.Count > 0)
        {
            UIManager.OpenUI<AchievementHintView_UGUI>(new UIViewArgs.OpenAchievementHintViewArg() { clearAchievementIds = newAchievementIds });
        }
        // If targeted types were requested but none matched, the error is logged and both the list
        // refresh and the recount are skipped. The hint view may already have opened by this
        // point.
        if (argTemp.onlyRefreshAchievementTypes.Count > 0 && updateUIAchievementIds.Count == 0)
        {
            Log.Error("AchievementMediator_UGUI OnAchievementDataRefresh error: not found refresh achievement id=" + argTemp.onlyRefreshAchievementTypes[0]);
            return;
        }
        // The list event is raised only when something listens for it. It carries the collected
        // ids, which is an empty list when no types were targeted.
        if(EventManager.HasEventID<UIEventArgs.RefreshAchievementListArg>())
        {
            EventManager.InvokeEvent(this, new UIEventArgs.RefreshAchievementListArg()
            {
                onlyRefreshAchievementIDs = updateUIAchievementIds,
            });
        }
        OnAchievementCheckCanGet(null,null);
    }

	/// <summary>
	/// Counts stored records that have a config, are not cleared and satisfy JudgeComplete, then
	/// sends the count to the UI if a listener exists. The sender and arg are not read, so the
	/// other handlers call it with nulls.
	/// </summary>
	void OnAchievementCheckCanGet(object sender, BaseEventArg arg)
	{
        var model = ModelInstance.Instance;
        var user = model.user;
        int clearNum = 0;
        // A manual enumerator is used here and is disposed after the loop.
        var etr = user.achievementDatas.GetEnumerator();
        while (etr.MoveNext())
        {
            IAchievement achievementConfig = model.achievementConfig.GetAchievementConfig(etr.Current.Key);
            if(achievementConfig == null)
            {
                // A stored id with no config is not counted.
                continue;
            }
            if (etr.Current.Value.isClear)
            {
                continue;
            }
            if (achievementConfig.JudgeComplete(etr.Current.Value.progressNum))
            {
                clearNum++;
            }
        }
        etr.Dispose();
        if(EventManager.HasEventID<UIEventArgs.RefreshAchievementCanGet>())
        {
            EventManager.InvokeEvent(this, new UIEventArgs.RefreshAchievementCanGet()
            {
                clearNum = clearNum,
            });
        }
    }
    
	public void OnRemove()
    {
		EventManager.RemoveAllEvent(this);
    }
}


/// <summary>
/// Applies an avatar selection to AvatarView_UGUI and then announces that the avatar changed.
/// </summary>
public class AvatarMediator_UGUI : IMediator_UGUI
{    
    [Inject] public SaveUserSignal save {get;set;}

    public void OnRegister()
    {
        EventManager.AddEvent<UIEventArgs.SetCurrentSelectAvatarArg>(this, OnSetCurrentSelectAvatarCallBack, false);
    }
    public void OnRemove()
    {
        EventManager.RemoveAllEvent(this);
    }

    void OnSetCurrentSelectAvatarCallBack(object sender, BaseEventArg arg)
    {
        UIEventArgs.SetCurrentSelectAvatarArg argTemp = arg as UIEventArgs.SetCurrentSelectAvatarArg;
        // The selection is applied to the view before CompleteChangeAvatorArg is raised, so
        // listeners see the new selection.
        UIManager.GetUIComponent<AvatarView_UGUI>().SetSelectAvatar(argTemp.avatarItemView);
        if(EventManager.HasEventID<UIEventArgs.CompleteChangeAvatorArg>())
        {
            EventManager.InvokeEvent(this, new UIEventArgs.CompleteChangeAvatorArg() );
        }
    }
}

/// <summary>
/// Handles prop purchases made from a level and shop purchases. Affordability checks share
/// IsCanBuy, and a shortfall opens the not-enough view.
/// </summary>
public class BuyUsePropMediator_UGUI : IMediator_UGUI
{
    [Inject] public SaveUserSignal saveUser {get;set;}
	[Inject] public ISettings settings {get;set;}
    public int Level
    {
        get{ return ModelInstance.Instance.levelListService.currentLevelIndex; }
    }

    public void OnRegister()
    {
        EventManager.AddEvent<GameDataEventArgs.LevelBuyPropArg>(this,BuyProp,false);
        EventManager.AddEvent<GamingEventArgs.InnerLevelCompleteUsePropArg>(this, InnerLevelUsePro, false);
		EventManager.AddEvent<GameDataEventArgs.ShopBuyGoodsStartArg>(this, BuyShopGoodsStartCallBack, false);
		EventManager.AddEvent<GameDataEventArgs.ShopBuyGoodsArg>(this, BuyShopGoodsCallBack, false);
		// The store's failure ends the purchase unbought.
		EventManager.AddEvent<GameDataEventArgs.ShopGoodsPurchaseFailArg>(this, (sender, arg) => EventManager.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsEndArg() { succeeded = false }), false);
    }
        

    public void OnRemove()
    {
        EventManager.RemoveAllEvent(this);
    }



    /// <summary>
    /// Buys propNum of a prop. The prop type picks the check. Only when the check succeeds are the
    /// items added, the matching prop refresh raised, the price deducted, currencies refreshed and
    /// the user saved. For example, a gem price of 30 on prop 12 calls HandleCurrency(-30, false,
    /// "prop12").
    /// </summary>
    private void BuyProp(object sender,BaseEventArg arg)
    {
        var argTemp = (GameDataEventArgs.LevelBuyPropArg)arg;
        bool result = false;
        var itemTemp = ModelInstance.Instance.itemConfig.GetItemByID(argTemp.propConfId);
        switch(itemTemp.propType)
        {
        case PropType.PreStart:
            result = BuyStartLevelProp(argTemp.propConfId,argTemp.propNum);
            break;
        case PropType.GameInner:
            result = BuyLevlProp(argTemp.propConfId,argTemp.propNum);
            break;
        // Any other prop type leaves result false, so nothing is added or charged.
        default:
            Log.Error("BuyProp error: unsupport type=" + itemTemp.propType);
            break;
        }
        if(result)
        {
            ModelInstance.Instance.user.AddItemNum(argTemp.propConfId,argTemp.propNum);
            switch(itemTemp.propType)
            {
                case PropType.PreStart:
                    EventManager.InvokeEvent(this,new GamingEventArgs.RefshPropArg());
                    break;
                case PropType.GameInner:
                    EventManager.InvokeEvent(this,new GamingEventArgs.RefshInnerPropArg());
                    break;
                default:
                break;
            }
            // Gems are charged through HandleCurrency, and coins through the second argument of
            // HandleCoin.
            if(itemTemp.costtype == CostType.Gem)
            {
                ModelInstance.Instance.user.HandleCurrency(-itemTemp.price, false, "prop" + argTemp.propConfId);
            }
            else if(itemTemp.costtype == CostType.Coin)
            {
                ModelInstance.Instance.user.HandleCoin(0, -itemTemp.price, 0, "prop" + argTemp.propConfId);
            }
            EventManager.InvokeEvent(this, new GameDataEventArgs.CurrencyCoinEnergyArg());
            saveUser.Dispatch(false);
        }
        else
        {
            Log.Error("购买失败:"+argTemp.propConfId.ToString());
        }
    }

    /// <summary>
    /// Consumes one of the prop when its in-level use succeeded. Prop id 5 also sends an analytics
    /// event.
    /// </summary>
    void InnerLevelUsePro(object sender, BaseEventArg arg)
    {
        GamingEventArgs.InnerLevelCompleteUsePropArg eventArg = (GamingEventArgs.InnerLevelCompleteUsePropArg)arg;
        if(eventArg.isSuccess)
        {
            ModelInstance.Instance.user.SubItemNum(eventArg.propId, 1);
            if(eventArg.propId == 5)
            {
                AppsFlyerTrackEvent();
            }
            EventManager.InvokeEvent(this, new GamingEventArgs.RefshInnerPropArg());
        }
    }

    /// <summary>
    /// Sends the rich event with an empty value dictionary.
    /// </summary>
    private void AppsFlyerTrackEvent()
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent("af_buy_clip", eventValues);
    }

	/// <summary>
	/// Entry point for shop purchases. RMB items are handed to the IAP service by their Google Play
	/// product id, and every other item is passed straight on as ShopBuyGoodsArg to
	/// BuyShopGoodsCallBack.
	/// </summary>
	void BuyShopGoodsStartCallBack(object sender, BaseEventArg baseEventArg)
	{
		var argTemp = baseEventArg as GameDataEventArgs.ShopBuyGoodsStartArg;
		if(argTemp.shopItemInfo.cost_type == CostType.RMB)
		{
			string productID = string.Empty;
			productID = argTemp.shopItemInfo.google_play_product_id;
            Kikilala.IAPService.Instance.PurchaseProduct(productID);
		}
		else
		{
			GameDataEventArgs.ShopBuyGoodsArg arg = new GameDataEventArgs.ShopBuyGoodsArg();
			arg.shopItemInfo = argTemp.shopItemInfo;
			EventManager.InvokeEvent(this, arg);
		}
    }

	/// <summary>
	/// Re-checks the balance, then pays, rewards and logs buy_item to the server when affordable.
	/// Both paths raise ShopBuyGoodsEndArg with the outcome when a listener exists.
	/// </summary>
	void BuyShopGoodsCallBack(object sender, BaseEventArg baseEventArg)
	{
		IUser user = ModelInstance.Instance.user;
		GameDataEventArgs.ShopBuyGoodsArg argTemp = (GameDataEventArgs.ShopBuyGoodsArg)baseEventArg;
		IshopItem itemInfo = argTemp.shopItemInfo;
		bool isCanBuy = IsCanBuy(itemInfo.cost, itemInfo.cost_type);
        if(isCanBuy)
        {
            HandleBuyGoods(itemInfo);
            List<object> logParams = new List<object>();
            logParams.Add(itemInfo.id);
            ModelInstance.Instance.pitayaService.SendLogInfo("buy_item", logParams);
            if (itemInfo.shop_type == ShopType.Heart)
            {
                Dictionary<string, string> eventValues = new Dictionary<string, string>();
                AppsFlyer.trackRichEvent("af_buy_energy", eventValues);
            }
        }
        else
        {
            Log.Info("商店商品 购买失败:" + itemInfo.id.ToString());
        }
        if(EventManager.HasEventID<GameDataEventArgs.ShopBuyGoodsEndArg>())
        {
            EventManager.InvokeEvent(this, new GameDataEventArgs.ShopBuyGoodsEndArg() { succeeded = isCanBuy });
        }
    }

    /// <summary>
    /// 处理商城物品购买并发奖流程
    /// itemInfo 商品信息
    /// </summary>
    private void HandleBuyGoods(IshopItem itemInfo)
    {
        IUser user = ModelInstance.Instance.user;

        // The reason string is the shop type name plus the id, so ShopType.Heart with id 3 gives
        // "Heart3". RMB items have no in-game deduction, and unknown cost types are only logged.
        switch (itemInfo.cost_type)
        {
            case CostType.Gem:
                user.HandleCurrency(-itemInfo.cost, false, itemInfo.shop_type.ToString() + itemInfo.id);
                break;
            case CostType.Coin:
                user.HandleCoin(0, -itemInfo.cost, 0, itemInfo.shop_type.ToString() + itemInfo.id);
                break;
            case CostType.RMB:
                break;
            default:
                Log.Error("BuyUsePropMediator_UGUI HandleGoodsCost error: unsupport cost type=" + itemInfo.cost_type);
                break;
        }

        // Only this one gem shop item clears the first-buy flag. After that, the reward is raised
        // with allowedOverEnergyLimit set and isFreeBuy false.
        if (itemInfo.shop_type == ShopType.Gem && itemInfo.id == GlobalConstants.FIRST_BUY_DIAMOND_SHOP_ITEM_ID)
        {
            ModelInstance.Instance.user.isFirstBuy = false;
        }
        // 发放奖励
        EventManager.InvokeEvent(this,new GameDataEventArgs.BaseRewardHandleArg(){rewardType = itemInfo.reward_type
			, rewardCount = itemInfo.camount, allowedOverEnergyLimit = true, isFreeBuy = false});
    }

	/// <summary>
	/// Checks only that the item exists and is affordable. BuyProp does the deduction after a true
	/// result.
	/// </summary>
	private bool BuyStartLevelProp(int propId_, int num_)
	{
        var itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(propId_);
        if(itemConfig != null && IsCanBuy(itemConfig.price, itemConfig.costtype, num_))
        {
			return true;
		}
		return false;
	}

	/// <summary>
	/// On success, hides the map top bar and the prop-buy view. For in-game props it also raises
	/// BuyPropSuccess, which happens before BuyProp adds the items.
	/// </summary>
	private bool BuyLevlProp(int propId_, int num_)
	{
        var itemConfig = ModelInstance.Instance.itemConfig.GetItemByID(propId_);
        if(itemConfig != null && IsCanBuy(itemConfig.price, itemConfig.costtype, num_, true))
		{
			calmefen.UIManager.HideUI<MapScreenTopView_UGUI>();
			calmefen.UIManager.HideUI<GamePropBuyView_UGUI>();
            if(itemConfig.propType == PropType.GameInner)
            {
                GameDataEventArgs.BuyPropSuccess arg = new GameDataEventArgs.BuyPropSuccess();
                arg.item = itemConfig;
                EventManager.InvokeEvent(this, arg);
            }
			return true;
		}
		return false;
	}

	/// <summary>
	/// RMB always passes. Otherwise cost_ is compared with the gem balance for Gem and with the
	/// coin balance for any other type. On a shortfall the not-enough view opens in its ruby or
	/// coin variant and false is returned; for example, a cost of 50 with 40 gems opens the ruby
	/// variant.
	/// </summary>
	bool IsCanBuy(int cost_, CostType type_, int num = 1, bool isLevelIn_ = false)
	{
		if(type_ == CostType.RMB)
		{
			return true;
		}

        var userMonney = (type_ == CostType.Gem)?ModelInstance.Instance.user.currency:ModelInstance.Instance.user.coin;
        if(userMonney >= cost_)
        {
            return true;
        }
        UIViewArgs.OpenNotEnoughViewArg openArg = new UIViewArgs.OpenNotEnoughViewArg();
        openArg.notEnoughType =(type_ == CostType.Gem)? UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby : UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.coin;
        UIManager.OpenUI<NotEnoughView_UGUI>(openArg);
        return false;
	}
        
}

/// <summary>
/// Registers no events, and OnRemove does nothing.
/// </summary>
public class DefeatMediator_UGUI:IMediator_UGUI
{
    #region 属性

    bool isFirstEventClear = false;

    [Inject] public ILevelList levels { get; set; }

    [Inject] public IUser user { get; set; }
	
    [Inject] public ILevelList levelList { get; set; }

    #endregion

    public void OnRegister()
    {
    }


    public void OnRemove()
    {
		
    }
}

/// <summary>
/// Drives energy recovery and unlimited-energy time from timestamps stored on the user, and saves
/// through the injected signal.
/// </summary>
public class EnergyMediator_UGUI : IMediator_UGUI
{
    #region 属性

	[Inject] public ISettings settings {get;set;}
	[Inject] public SaveUserSignal saveSingle {get;set;}
	[Inject] public IUser user {get;set;}

    /// <summary>
    /// One event object is created once and reused for every per-second refresh.
    /// </summary>
    GameDataEventArgs.RefreshEnergyArg refreshEnergyArg;
    #endregion

    public void OnRegister()
    {
        if(refreshEnergyArg == null)
        {
            refreshEnergyArg = new GameDataEventArgs.RefreshEnergyArg();
        }
        // Each StartGameArg starts a fresh pair of endless coroutines on the ActionS delegate.
        EventManager.AddEvent<UIEventArgs.StartGameArg>(this,EngeryAutoRecovery,false);
        EventManager.AddEvent<GameDataEventArgs.DateChangeSaveArg>(this,SaveChangeEngery,false);
    }
   
    void SaveChangeEngery(object sender,BaseEventArg arg)
    {
        saveSingle.Dispatch(false);
    }

    private int lastTime = 0;
    void EngeryAutoRecovery(object sender,BaseEventArg arg)
    {
        ActionS.GetActionDelegate().StartCoroutine(SaveEngeryData());
        ActionS.GetActionDelegate().StartCoroutine(EnergyCountDown());
    }

    private int time = 0;
    /// <summary>
    /// Saves before unsubscribing.
    /// </summary>
    public void OnRemove()
    {
        saveSingle.Dispatch(false);
        EventManager.RemoveAllEvent(this);
    }


    /// <summary>
    /// Every second, works out the remaining seconds for the UI. During unlimited energy that is
    /// the remaining unlimited time; otherwise it is the time until the next point. For example,
    /// with perEnergyRecoveryTime 600, the last recovery at 1000 and now 1450, it gives 150. At
    /// 1600 it gives 0, so the stamp resets to 1600, energy rises by one if under the maximum, and
    /// the user is saved.
    /// </summary>
    IEnumerator EnergyCountDown()
    {
        while(true)
        {
            var currentTime = GlobalUtility.GetCurDateTimeToStamp();
            // 刷新上次恢复时间
            if(user.energy >= settings.maxEnergy && user.unlimitEnergyTime <= 0)
            {
                user.upperEnergyRecoveryTime = currentTime;
            }
            //判断是否为无限精力，刷新精力恢复所需时间
            if(user.unlimitEnergyTime > 0)
            {
                // Unlimited time is reduced by the seconds since the last tick. For example, 300
                // left with the last tick at 1000 and now 1001 gives 299, and the tick stamp moves
                // to now.
                user.unlimitEnergyTime = user.unlimitEnergyTime - (currentTime - user.unlimitRecoverTime);
                user.unlimitRecoverTime = currentTime;
                refreshEnergyArg.time = user.unlimitEnergyTime;
                //刷新恢复时间
                if(refreshEnergyArg.time <= 0)
                {
                    // When the time runs out it is clamped to zero and saved.
                    user.unlimitEnergyTime = 0;
                    user.unlimitRecoverTime = currentTime;
                    saveSingle.Dispatch(false);
                }
            }
            else
            {
                //刷新精力恢复所需时间
                refreshEnergyArg.time = settings.perEnergyRecoveryTime - (currentTime-user.upperEnergyRecoveryTime);
                if(refreshEnergyArg.time <= 0)
                {
                    user.upperEnergyRecoveryTime = currentTime;
                    if(user.energy < settings.maxEnergy)
                    {
                        user.energy++;
                    }
                    saveSingle.Dispatch(false);
                }

            }

            EventManager.InvokeEvent(this,refreshEnergyArg);
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Every 60 seconds, credits the whole recovery periods that have passed since
    /// upperEnergyRecoveryTime and saves. For example, with a period of 600 and 1500 seconds
    /// elapsed, energy gains 2 through integer division and is capped at the maximum. The stamp
    /// then becomes now minus 300, so the partial period carries over.
    /// </summary>
    IEnumerator SaveEngeryData()
    {
        while(true)
        {
            var currentTime = GlobalUtility.GetCurDateTimeToStamp();
            // A stamp of zero or below starts counting from now.
            if(user.upperEnergyRecoveryTime <= 0)
            {
                user.upperEnergyRecoveryTime = currentTime;
            }

            //无限精力
            if(user.unlimitEnergyTime > 0)
            {
                // During unlimited energy, energy is raised to at least the maximum from
                // ModelInstance settings, and any higher amount is kept.
                user.energy = Math.Max(user.energy,ModelInstance.Instance.settings.maxEnergy);
            }
            else if(user.energy < settings.maxEnergy)
            {
                var t = currentTime-user.upperEnergyRecoveryTime;
                // A stamp in the future resets to now. Because t is negative, nothing is credited
                // on this pass.
                if(t < 0)
                {
                    user.upperEnergyRecoveryTime = currentTime;
                }
                if(t >= settings.perEnergyRecoveryTime)
                {
                    user.energy += t / settings.perEnergyRecoveryTime;
                    if(user.energy > settings.maxEnergy)
                    {
                        user.energy = settings.maxEnergy;
                    }
                    user.upperEnergyRecoveryTime = currentTime - t%settings.perEnergyRecoveryTime;
                }
            }
            else
            {
                // At or above the maximum, the stamp follows now, so recovery counts from when
                // energy drops below the maximum.
                user.upperEnergyRecoveryTime = currentTime;
            }

            saveSingle.Dispatch(false);  
            yield return new WaitForSeconds(60.0f);
        }
    }
}

/// <summary>
/// Records each unlocked event reward id on the user.
/// </summary>
public class EventMapMediator_UGUI : IMediator_UGUI
{

    public void OnRegister()
    {
        EventManager.AddEvent<GameDataEventArgs.UnlockEventRewardArg>(this, UnlockEventReward, false);
    }

    void UnlockEventReward(object sender, BaseEventArg arg)
    {
        var argTemp = arg as GameDataEventArgs.UnlockEventRewardArg;
        ModelInstance.Instance.user.AddEventRewardId(argTemp.rewardInfo.rewardId);
    }

    public void OnRemove()
    {
        EventManager.RemoveAllEvent(this);
    }

}

}
