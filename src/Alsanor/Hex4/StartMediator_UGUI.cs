/*
 * Runs the flow from the level start screen into a level and keeps the boost items picked for it
 * so they can be refunded. DelayStartLevel checks energy, opens the loading view and raises
 * StartLevelArg after the delay. StartLevel then takes the picked items out of the inventory, logs
 * the entry, and has StartGameEnergySystem take energy and hide the map screens. The three ID
 * lists are filled by SavePropData and emptied by the refund handlers or by ClearPropData, so
 * SavePropData has to arrive before either refund event for anything to be given back.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation;
using calmefen;

namespace Alsanor.Hex4{
	public class StartMediator_UGUI : IMediator_UGUI
	{
		/// <summary>
		/// Item IDs bought with gems or coins for the next level; refunds give back the price and
		/// take back the item.
		/// </summary>
		private List<int> useCurrencyPropData = new List<int>();
		/// <summary>
		/// Item IDs the player already owned; ReturnAllSelectedProp gives one of each back to the
		/// inventory, and ReturnCurrencyProp leaves them alone.
		/// </summary>
		private List<int> noUseCurrencyPropData = new List<int>();
		/// <summary>
		/// Only its length is used: each entry reverts one STAGE_PROP ad use, whichever item it
		/// names.
		/// </summary>
		private List<int> useAdFreePropData = new List<int>();

		/// <summary>
		/// These properties are set by injection; StartLevel, StartGameEnergySystem and
		/// GetRequiredEnergy read them.
		/// </summary>
		[Inject]
		public IAudioService audioService { set; get; }
		[Inject]
		public ILevelList levelList { get; set; }
		[Inject]
		public IUser user { get; set; }
		[Inject]
		public ISettings settings { get; set; }
		[Inject]
		public ICustomLevelDic customLevelDic { get; set; }
		[Inject]
		public CurrentLevelIndexChangedSignal levelIndexChange { get; set; }
		[Inject]
		public IUIState uiState { get; set; }

		public StartMediator_UGUI(){
		}

		public void OnRegister(){
			EventManagerExtensionsClass.AddEvent<UIEventArgs.DelayStartLevelArg> (this, DelayStartLevel);
			EventManagerExtensionsClass.AddEvent<UIEventArgs.StartLevelArg>(this, StartLevel);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SaveTemporaryPropData>(this, SavePropData);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ReturnProp>(this, ReturnCurrencyProp);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ReturnAllProp>(this, ReturnAllSelectedProp);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ClearPropData>(this, ClearPropData);
		}

		public void OnRemove(){
			EventManagerExtensionsClass.RemoveAllEvent (this);
		}

		/// <summary>
		/// 保存临时道具数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		private void SavePropData(object sender, calmefen.Base.BaseEventArg arg) {
			GameDataEventArgs.SaveTemporaryPropData eventArg = arg as GameDataEventArgs.SaveTemporaryPropData;
			// The lists are taken by reference, so the Clear calls in this class also empty the
			// lists the sender passed.
			this.useCurrencyPropData = eventArg.useCurrencyPropData;
			this.noUseCurrencyPropData = eventArg.noUseCurrencyPropData;
			this.useAdFreePropData = eventArg.useAdFreePropData;
		}

		/// <summary>
		/// 某个使用金币买的道具退款
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		private void ReturnCurrencyProp(object sender, calmefen.Base.BaseEventArg arg) {
			// A propID of -1 refunds every currency-bought item; any other ID refunds just that
			// one item.
			GameDataEventArgs.ReturnProp eventArg = arg as GameDataEventArgs.ReturnProp;
			//明确指定退回那个道具
			if(eventArg.propID == -1) {
				//批量退回
				for(int i=0;i<this.useCurrencyPropData.Count;i++) {
					//返还星星或者金币
					IItem item = ModelInstance.Instance.itemConfig.GetItemByID(this.useCurrencyPropData[i]);
					// Gem and coin items are checked separately; an item of another cost type
					// refunds nothing but still loses one count.
					if(item.costtype == CostType.Gem) {
						//星星
						this.user.HandleCurrency(item.price, false, "prop" + item.id);
					}	
					if(item.costtype == CostType.Coin) {
						this.user.HandleCoin(0, item.price, 0, "prop" + item.id);
					}

					// The currency display event is raised once per refunded item, not once per
					// batch.
					EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.CurrencyCoinEnergyArg());
					//返回道具
					this.user.SubItemNum(item.id, 1);
				}
				// After the batch the list is emptied, so a second -1 event refunds nothing.
				this.useCurrencyPropData.Clear();
			}else {
				int propID = eventArg.propID;
				//返还星星或者金币
				IItem item = ModelInstance.Instance.itemConfig.GetItemByID(propID);
				if(item.costtype == CostType.Gem) {
					//星星
					this.user.HandleCurrency(item.price, false, "prop" + item.id);
				}	
				if(item.costtype == CostType.Coin) {
					this.user.HandleCoin(0, item.price, 0, "prop" + item.id);
				}

				EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.CurrencyCoinEnergyArg());
				//返回道具
				this.user.SubItemNum(item.id, 1);
				//删除对应数据
				this.useCurrencyPropData.Remove(propID);
			}

			Debug.Log("退还道具 1 广告数量: " + this.useAdFreePropData.Count);
			//搜索对应的免费道具, 退回道具
			for(int i=0;i<this.useAdFreePropData.Count;i++) {
				AdBtnController.revert(AdBtnController.AD_ID_TYPE.STAGE_PROP, 1);
			}
			this.useAdFreePropData.Clear();
		}
		/// <summary>
		/// 退还选择的道具
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		private void ReturnAllSelectedProp(object sender, calmefen.Base.BaseEventArg arg) {
			//退还所有选择道具
			for(int i=0;i<this.noUseCurrencyPropData.Count;i++) {
				IItem item = ModelInstance.Instance.itemConfig.GetItemByID(this.noUseCurrencyPropData[i]);
				// Each owned pick was taken out by StartLevel, so one is added back per entry; a
				// repeated ID adds back once per repeat.
				this.user.AddItemNum(item.id, 1);
			}
			this.noUseCurrencyPropData.Clear();
			for(int i=0;i<this.useCurrencyPropData.Count;i++) {
				//返还星星或者金币
				IItem item = ModelInstance.Instance.itemConfig.GetItemByID(this.useCurrencyPropData[i]);
				if(item.costtype == CostType.Gem) {
					//星星
					this.user.HandleCurrency(item.price, false, "prop" + item.id);
				}	
				if(item.costtype == CostType.Coin) {
					this.user.HandleCoin(0, item.price, 0, "prop" + item.id);
				}
				EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.CurrencyCoinEnergyArg());
				// StartLevel already used the bought item up, so only its price goes back.
			}
			this.useCurrencyPropData.Clear();

			Debug.Log("退还道具 2 广告数量: " + this.useAdFreePropData.Count);
			//搜索对应的免费道具, 退回道具
			for(int i=0;i<this.useAdFreePropData.Count;i++) {
				AdBtnController.revert(AdBtnController.AD_ID_TYPE.STAGE_PROP, 1);
			}
			this.useAdFreePropData.Clear();
		}
		/// <summary>
		/// 清除关卡内所有临时道具
		/// </summary>
		private void ClearPropData(object sender, calmefen.Base.BaseEventArg arg) {
			// Reports owned plus bought picks as boosts used; ad-paid picks are not counted. For
			// example, 2 owned and 1 bought report 3.
			EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh (Achievement.Achievement_Type.Achievement_Type_Use_Boost, noUseCurrencyPropData.Count + useCurrencyPropData.Count, false));
			EventManagerExtensionsClass.InvokeEvent (this, new GameDataEventArgs.AchievementSaveArg ());
			this.noUseCurrencyPropData.Clear();
			this.useCurrencyPropData.Clear();
			this.useAdFreePropData.Clear();
		}

		void DelayStartLevel(object sender, calmefen.Base.BaseEventArg baseArg) {
			UIEventArgs.DelayStartLevelArg argTmp = baseArg as UIEventArgs.DelayStartLevelArg;

            // Energy is checked here, before the loading view opens; StartLevel itself does not
            // check energy again, it only subtracts it.
            var requiredEnergy = GetRequiredEnergy();
            if (ModelInstance.Instance.user.energy < requiredEnergy)
            {
                calmefen.UIManager.OpenUI<NotEnoughView_UGUI>(new UIViewArgs.OpenNotEnoughViewArg
				{
					notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.heart,
				});
                return;
            }


            calmefen.UIManager.OpenUI<LoadingLevelView_UGUI>();	

			// The StartLevelArg is raised only after delaySecond, carrying the same level index
			// and item lists; this handler does not touch the saved prop lists.
			calmefen.InvokeS.Run (() => {
				EventManagerExtensionsClass.InvokeEvent (this, new UIEventArgs.StartLevelArg () {
					currentLevelIndex = argTmp.currentLevelIndex,
					itemIDs = argTmp.itemIDs,
					adItemIDs = argTmp.adItemIDs,
				});
			}, argTmp.delaySecond);

        }
        /// <summary>
        /// 开始游戏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="baseArg"></param>
        void StartLevel(object sender, calmefen.Base.BaseEventArg baseArg) {
			UIEventArgs.StartLevelArg argTmp = baseArg as UIEventArgs.StartLevelArg;
            ICustomLevel customLevel = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
            ILevel level = levelList.level;
            // Owned and ad-paid picks are merged into one list for the game mediator, owned first.
            List<int> seletectedItems = new List<int>();
            foreach (int id in argTmp.itemIDs)
            {
                seletectedItems.Add(id);
            }
            foreach (int id in argTmp.adItemIDs)
            {
                seletectedItems.Add(id);
            }
            GameMediator_UGUI.Instance.SetSeletectedStartItemID(seletectedItems);
            // The buy-step counter is reset to 0 on each level start.
            ModelInstance.Instance.user.currentBuyStepTimes = 0;
            // A negative index means no explicit level; the service's current index fills it in
            // before the event-level check in StartGameEnergySystem.
            if (argTmp.currentLevelIndex < 0) {
				argTmp.currentLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
			}
			//初始化非限时关卡背景图片
			EventManagerExtensionsClass.InvokeEvent (this, new UIViewArgs.SetBoardBackgroundArg ());
			//扣除用掉的道具
			for (int i = 0; i < argTmp.itemIDs.Count; i++) {
				//扣除道具数量
				ModelInstance.Instance.user.SubItemNum (argTmp.itemIDs [i],1);
			}

			// The loop above subtracts only itemIDs, and TrackEvent counts only itemIDs too, so
			// ad-paid picks reach the game mediator but neither the inventory nor the usage
			// counts.
			TrackEvent (argTmp);
			//请求关卡
			StartGameEnergySystem(argTmp);
		}

		void TrackEvent(UIEventArgs.StartLevelArg arg) {
			//统计道具使用数量
			for (int i = 0; i < arg.itemIDs.Count; i++) {
				// Usage is counted by item ID minus one: item 1 goes in slot 0, item 4 in slot 3.
				uiState.levelInfo.propInfo[arg.itemIDs [i]-1]++;
			}
			//进入关卡，发送堆栈信息
			var datas = new List<object>();
			// The logged level is read from the service, not from the event argument.
			datas.Add(ModelInstance.Instance.levelListService.currentLevelIndex);
			ModelInstance.Instance.pitayaService.SendLogInfo("level_enter",datas);
		}

		/// <summary>
		/// Takes the level's energy and hides the map screens.
		/// </summary>
		void StartGameEnergySystem(UIEventArgs.StartLevelArg startLevelArg){
			ICustomLevel customLevel = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
			ILevel level = levelList.level;
			// This is the same amount DelayStartLevel checked, recomputed here.
			var requiredEnergy = GetRequiredEnergy();
			// The top bar's heart count follows on the energy clock's next tick.
			user.energy -= requiredEnergy;
            //隐藏地图界面
            UIManager.HideUI<MapScreenView_UGUI>();
            UIManager.HideUI<MapLevelStartView_UGUI>();
			UIManager.HideUI<MapScreenTopView_UGUI>();
			if( LevelType.IsEventLevel(startLevelArg.currentLevelIndex)){
				UIManager.HideUI<EventMapScreenView_UGUI>();
			}
            GameMediator_UGUI.Instance.EnergyDeduct = false;
        }

		/// <summary>
		/// 获得开始关卡需要消耗的能量点数量
        /// 一般是关卡配置的 energy 数量，
        /// 如果是已通关的关卡，最多为 settings.replayRequiredEnergy
        /// </summary>
        int GetRequiredEnergy()
        {
            // The energy cost comes from the custom level at the service's current index, while
            // the replay check below compares levelList's current index with maxWillClearLevelID.
            var customLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(ModelInstance.Instance.levelListService.currentLevelIndex);

            int requiredEnergy = customLevel.energy;
            // Example: a level costing 5 with replayRequiredEnergy 3 costs 3 when its index is
            // below maxWillClearLevelID and 5 otherwise. A cost of 0 stays 0, and a replay cost
            // larger than the level's never raises it.
            if (requiredEnergy > 0 && levelList.currentLevelIndex < user.maxWillClearLevelID)
            {
                requiredEnergy = Mathf.Min(requiredEnergy, settings.replayRequiredEnergy);
            }
            return requiredEnergy;
        }
    }
}
