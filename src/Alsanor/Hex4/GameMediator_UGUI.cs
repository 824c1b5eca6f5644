/*
 * Connects one match-board game session to the UI event bus and to StrangeIoC signals. OnRegister
 * subscribes handlers for in-level props, companion skill release, pause and resume, buying moves,
 * quit and retry, board input, tutorials and item-fly animations, and OnRemove takes them down
 * again. Board drags become tap and drag signals only while the phase is ReceivingInput, and prop
 * and skill requests outside their allowed phases are answered at once with failure events. State
 * shared across handlers includes the prop currently in use, the selected start items grouped by
 * effect, cached event args, and a standby-voice countdown that a coroutine decrements each second
 * and any input resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using calmefen;
using calmefen.Base;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Linq;
using UnityEngine.EventSystems;
using Alsanor.Utils;
using Alsanor.Utils.Math;
using DG.Tweening;
using Entitas;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Implementing ISubmitHandler lets a UGUI submit count as player activity, so it resets the
    /// standby-voice countdown in the same way as board taps and drags.
    /// </summary>
    public class GameMediator_UGUI : IMediator_UGUI, ISubmitHandler
    {
        /// <summary>
        /// Written by OnInnerPropUseCallBack and read later by the confirm, boost-end, tracking and
        /// counting handlers. Nothing clears it after a use, so those readers see the last prop
        /// that was requested.
        /// </summary>
        GamingEventArgs.InnerLevelUsePropArg _currentUseProp;
        public static bool _testForceWinGame = false;
        /// <summary>
        /// Set when a LevelFirstScore event arrives and cleared on quit and on retry.
        /// TrackEventQuit logs levelState 2 when the level is left while this is still false.
        /// </summary>
        bool isScore = false;

        /// <summary>
        /// Every [Inject] property is filled by the StrangeIoC injector, and OnRegister reads
        /// several of them, so injection has to be finished before OnRegister runs.
        /// </summary>
        [Inject] public TrackBoostSignalCrossContex trackBoostSignal { set; get; }
        [Inject] public ResetCompanionTargetsSignal resetCompanionTargets{ set; get; }
        [Inject] public ICompanion companion{ set; get; }
        [Inject] public IBoost boost{ set; get; }
        [Inject] public EnterReceivingInputSignal enterReceivingInput{ set; get; }
        [Inject] public PrepareHintSignal prepareHint{ set; get; }
        [Inject] public BoostInputSignal boostInputSignal{ set; get; }
        [Inject] public IBoard board { set; get; }
        [Inject] public ActivateCompanionSignal activateCompanion { set; get; }
        [Inject] public ResetHintHelper resetHint { set; get; }
        [Inject] public MarkCompanionTargetsSignal markCompanionTargets { set; get; }
        [Inject] public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { set; get; }
        [Inject] public ILevel level{ set; get; }
        [Inject] public ISkillDic skillDic { set; get; }
        [Inject] public IItemHelper itemHelper { set; get; }
        [Inject] public SetSelectionSignal setSelection { set; get; }
        [Inject] public InitItemSignal initItem { set; get; }
        [Inject] public ResetItemSignal resetItem { set; get; }
        [Inject] public ILevelList  levels { set; get; }
        [Inject] public IUser user{ set; get; }
        [Inject] public ILevelList levelList { set; get; }
        [Inject] public RemoveGameSignal removeGame { set; get; }
        [Inject] public ISettings settings { set; get; }
        [Inject] public ICustomLevelDic customLevelDic { set; get; }
        [Inject] public IEventShopItemList eventShopItemList { set; get; }
        [Inject] public HandleWinSignal handleWinSignal { set; get; }
        /// <summary>
        /// round.maxMoves minus round.moves is used throughout as the number of moves left, for
        /// example in the bomb-spawn timing below.
        /// </summary>
        [Inject] public IRound round { set; get; }
        [Inject] public IScore score { set; get; }
        [Inject] public IRoundStats roundStats { set; get; }
        /// <summary>
        /// Only OnBuyGameStepCallBack goes through gamePhases. The other handlers read and change
        /// the phase through phases, which is injected in the Tutorial region.
        /// </summary>
        [Inject] public IGamePhases gamePhases { set; get; }
        [Inject] public PlayUIAnimationSignal playUIAnimationSignal { set; get; }
        [Inject] public ResumeGameSignal resumeGameSignal { set; get; }
        [Inject] public PauseGameSignal pauseGameSignal { set; get; }
        [Inject] public HandleWinSignal handleWinGame{ set; get; }
        [Inject] public HandleWinSignal winSignal { set; get; }
        [Inject] public HandleLossSignal lossSignal { set; get; }
        [Inject] public UpdateMovesUIHelper updateMovesUIHelper { set; get; }
        [Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { set; get; }
        [Inject] public IAudioService audioService { set; get; }

        /// <summary>
        /// A single instance is reused for every charge animation. Its amount is overwritten just
        /// before each invoke, so a listener has to copy the value out rather than keep the object.
        /// </summary>
        GamingEventArgs.ChargeSkillAnimationEnd chargeSkillAnimationEndArg = new GamingEventArgs.ChargeSkillAnimationEnd();
        /// <summary>
        /// GameStarted reads this list through Instance, not through this, so values meant for it
        /// must be placed on the static instance.
        /// </summary>
        public List<int> showLevelTargetAndItemTrack = new List<int>();

        /// <summary>
        /// Filled by SetSeletectedStartItemID. The key is the item's effect id, and the list holds
        /// one IItem per selected id, so an id selected twice appears twice and its effect is
        /// counted twice.
        /// </summary>
        Dictionary<ItemConstants.ITEM_EFFECT_ID, List<IItem>> _selectedStartItemDic = new Dictionary<ItemConstants.ITEM_EFFECT_ID, List<IItem>>();

        /// <summary>
        /// Only exposes energyDeduct. Nothing else in this class reads or writes that field.
        /// </summary>
        public bool EnergyDeduct
        {
            get {return energyDeduct;}
            set {energyDeduct = value;}
        }
        /// <summary>
        /// The first read creates the static instance with new, and later reads return that same
        /// object. GameStarted reads start-item data through it, so SetSeletectedStartItemID has to
        /// be called on Instance for the lock time to include the start items.
        /// </summary>
        public static GameMediator_UGUI Instance
        {
            get
            {
                if(_instnace == null)
                {
                    _instnace = new GameMediator_UGUI();
                }
                return _instnace;
            }
        }
        public void OnRegister()
        {
            // Cleared first, because the standby coroutine started at the end of this method stops
            // as soon as it sees this flag set from an earlier quit or win.
            isVictoryOrQuit = false;
            //Events
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.BuyGameStepArg>(this, OnBuyGameStepCallBack);


            EventManagerExtensionsClass.AddEvent<UIEventArgs.GMWinLevelArg>(this, OnGMWinLevel);
            //inner level props
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.InnerLevelUsePropArg>(this, OnInnerPropUseCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.InnterLevelComfirmAutoUsePropArg>(this, OnInnerPropComfirmUseCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.InnerLevelCancelUsePropArg>(this, OnInnerPropCancelUseCallBack);
            // Boost input signals open the boost effect view, and the matching BoostEffectEndtArg,
            // subscribed below, applies the boost afterwards.
            boostInputSignal.AddListener(OnBoostInput);

            //skill
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.ReleaseSkillArg>(this, OnPrepareReleaseSkillCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.ComfirmAutoReleaseSkillArg>(this, OnComfirmReleaseSkillCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.CancelReleaseSkillArg>(this, OnCancelReleaseSkillCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.GamePauseArg>(this, OnPauseGameCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.GamePauseResumeGoOnArg>(this, OnResumeGameCallBack);
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.LevelFirstScore>(this, IsScore);

            //register view
            OnRegisterLevelTutorial();
            // boardView must already be assigned here. OnRegisterBoard builds a delegate from
            // boardView.AddTouchCollider, and building it from a null reference throws.
            OnRegisterBoard();

            //cache events
            OnRegisterEventCache();

            //item fly animation
            OnRegisterItemAnimationEvent();

            // QuitLevelArg is also handled by OnQuitLevelTutorialCallBack, which
            // OnRegisterLevelTutorial subscribed earlier, so a quit both hides the tutorial and
            // tears the game down.
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.QuitLevelArg>(this, OnQuitLevelEvent);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.RestartGameArg>(this, RetryCurLevelEvent);
            EventManagerExtensionsClass.AddEvent<UIViewArgs.BoostEffectEndtArg>(this, OnBoostEffectEnd);

            // A win only sets isVictoryOrQuit. The standby coroutine sees the flag at the top of
            // its next loop and ends.
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.GameWinArg>(this, StopStandbyAudio);

            // Countdown in seconds until the first standby voice line.
            standbyAudioTime = settings.standbyAudioInterval;
            //add a standby audio after some time of inactivity
            handleTapInput.AddListener(OnAnyInput);
            handleDragInput.AddListener(OnAnyInput);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.OnAnyInputArg>(this, RestStandbyAudioTime);

            // The enumerator is kept in standbyAudio so that OnRemove can stop this exact
            // coroutine on the same action delegate.
            calmefen.ActionS.GetActionDelegate().StartCoroutine(standbyAudio = PlayStandbyAudio());
        }

        /// <summary>
        /// Overload for drag input, which carries a PairData. It turns the drag into the generic
        /// any-input event.
        /// </summary>
        void OnAnyInput(PairData obj)
        {
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
        }
        /// <summary>
        /// Overload for tap input, which carries a cell index.
        /// </summary>
        void OnAnyInput(int obj)
        {
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
        }

        public void OnRemove()
        {
            // Drops every EventManager subscription this object made, including those from the
            // board, tutorial and animation register helpers. Strange signal listeners are not
            // covered by it and are removed one by one below.
            EventManagerExtensionsClass.RemoveAllEvent(this);
            handleTapInput.RemoveListener(OnAnyInput);
            handleDragInput.RemoveListener(OnAnyInput);
            OnRemovedLevelTutorial();
            OnRemovedBoard();
            // After this the two public cached args are null, so other code may use them only
            // between register and remove.
            OnRemovedEventCache();
            OnRemoveItemAnimationEvent();
            if(boostInputSignal != null)
            {
                boostInputSignal.RemoveListener(OnBoostInput);
            }
            // Stops the loop started in OnRegister, also when no win or quit ended it.
            calmefen.ActionS.GetActionDelegate().StopCoroutine(standbyAudio);
        }


        private void IsScore(object sender, BaseEventArg arg)
        {
            isScore = true;
        }




        #region inner level
        /// <summary>
        /// A prop can start only while the board is waiting for input. In any other phase the
        /// request fails at once with isSuccess false, and the boost is not activated.
        /// </summary>
        private void OnInnerPropUseCallBack(object sender, BaseEventArg arg)
        {
            if(phases.currentType != PhaseType.ReceivingInput)
            {
                EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.InnerLevelCompleteUsePropArg{isSuccess = false});
                return;
            }
            // Stored for the handlers that finish the use later: OnInnerPropComfirmUseCallBack,
            // OnBoostEffectEnd, AddBoostTrack and TrackEvent.
            _currentUseProp = arg as GamingEventArgs.InnerLevelUsePropArg;
            IItem item = ModelInstance.Instance.itemConfig.GetItemByID(_currentUseProp.propId);
            // For an unknown prop id this logs and returns without raising any completion event.
            if(item == null)
            {
                calmefen.Log.Error("GameMediator_UGUI OnInnerPropUseCallBack error: not find item by id=" + _currentUseProp.propId);
                return;
            }

            // The item's effect_id name is parsed as a BoostType, so the two enums need matching
            // member names for the prop to activate the intended boost.
            BoostType boostType = item.effect_id.ToString().ParseEnum<BoostType>();
            calmefen.Log.Info("use prop type=" + boostType);
            boost.Activate(boostType);
        }
        /// <summary>
        /// Auto-use path. It applies the boost to a random hittable cell instead of a cell the
        /// player chose, and expects OnInnerPropUseCallBack to have stored _currentUseProp first.
        /// </summary>
        private void OnInnerPropComfirmUseCallBack(object sender, BaseEventArg arg)
        {
            int index = board.GetRandHitableIndex();
            boost.HandleInput(index);
            AddBoostTrack();
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.InnerLevelCompleteUsePropArg{propId = _currentUseProp.propId, isSuccess = true});


        }

        /// <summary>
        /// Sends a tracking record for a boost use. The price comes from the custom level's
        /// discount entry for this prop on the current level, and the currency is reported as
        /// diamonds.
        /// </summary>
        private void AddBoostTrack()
        {
            // Does nothing when no prop has been requested yet.
            if (_currentUseProp != null)
            {
                IItem item = ModelInstance.Instance.itemConfig.GetItemByID(_currentUseProp.propId);
                BoostType boostType = item.effect_id.ToString().ParseEnum<BoostType>();
                BoostData boosData = user.boosts[boostType];
                int amount = boosData.amount;
                LevelItemDiscountInfo levelItem = customLevelDic.GetItemByLevel(levelList.currentLevelIndex).GetLevelItemByPropID(_currentUseProp.propId);
                TrackBoosts.TrackBoostData trackBoostData = new TrackBoosts.TrackBoostData() { action_made = "use", boost_name = boostType.ToString(), price = levelItem.item_cost, currency_type = "diamonds" };
                trackBoostSignal.Dispatch(trackBoostData);
            }
        }

        /// <summary>
        /// Backing out of a prop clears the companion target marks, returns to the input phase and
        /// prepares the move hint again.
        /// </summary>
        private void OnInnerPropCancelUseCallBack(object sender, BaseEventArg arg)
        {
            resetCompanionTargets.Dispatch();
            enterReceivingInput.Dispatch();
            prepareHint.Dispatch();
        }

        #endregion

        #region skill

        /// <summary>
        /// A skill may start while receiving input or while winning. Any other phase is refused
        /// with a CompleteReleaseSkillArg whose isSuccess is false.
        /// </summary>
        private void OnPrepareReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            if(phases.currentType != PhaseType.ReceivingInput && phases.currentType != PhaseType.Winning)
            {
                EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.CompleteReleaseSkillArg{isSuccess = false});
                return;
            }
            // Counted for each accepted request, before the companion is activated.
            roundStats.skillUseTime ++;
            companion.state = CompanionState.Activated;
            // A companion with no input type needs no target from the player, so the phase moves
            // straight to ActivatingCompanion. Other input types stay in the current phase, and
            // the target arrives later through the confirm event.
            if (companion.inputType == CompanionInputType.None)
            {
                phases.Enter(PhaseType.ActivatingCompanion);
            }

            resetHint.Execute();
            updateScoreAndObjectivesUIHelper.Execute();
            updateMovesUIHelper.Execute();
            // Move counting is frozen while the companion acts, so the skill does not use up a
            // move.
            passiveSkillDataPerRound_Game.FreezeMoveByCompanion();
        }

        private void OnComfirmReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            GamingEventArgs.ComfirmAutoReleaseSkillArg releaseArg = arg as GamingEventArgs.ComfirmAutoReleaseSkillArg;

            // The release is ignored unless OnPrepareReleaseSkillCallBack has already set the
            // companion to Activated.
            if(companion.state == CompanionState.Activated)
            {
                float delayTime = 0;
                // When the fly-head flag is on, the head animation plays first and the release
                // waits 3 seconds for it. Otherwise the delay is 0.
                if(settings.companionSkillFlyHeadFlag > 0)
                {
                    delayTime = 3;
                }
                if(settings.companionSkillFlyHeadFlag > 0)
                {
                    playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_COMPANION_FLY_HEAD);
                }

                // Runs on the main thread after delayTime, so the board is read and the companion
                // dispatched there.
                Loom.QueueOnMainThread(() =>
                {
                    // An index of -1 means no target was given, and a cell is picked at random
                    // below.
                    if(releaseArg.index != -1)
                    {
                        activateCompanion.Dispatch(releaseArg.index);
                    }
                    else
                    {
                        int randIndex;
                        //判断中点放技能
                        bool hasSwapBlocking = false;
                        bool check = false;
                        // Keeps drawing random hittable cells until one has no SwapBlocking item
                        // and at least one coloured item that is neither Climbing nor
                        // NoChangeColor. Only such a cell ends the loop, so the board must contain
                        // at least one.
                        do
                        {
                            randIndex = board.GetRandHitableIndex();
                            hasSwapBlocking = false;
                            check = false;
                            //规避中点有泡泡糖
                            IList<Entity> items = board.GetItemsAt(randIndex);
                            foreach(Entity item in items)
                            {
                                hasSwapBlocking |= item.HasComponent(CId.SwapBlocking);
                                check |= (item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing) && !item.HasComponent(CId.NoChangeColor));
                            }
                        } while(hasSwapBlocking || !check);
                        // The skill sound plays once per release, after the cell is found.
                        ModelInstance.Instance.audioService.Play(AudioId.UseSkill);

                        activateCompanion.Dispatch(randIndex);
                    }
                }, delayTime);
                
            }
            
        }

        /// <summary>
        /// Undoes a pending skill. It restores the full-white background that tutorial steps dim,
        /// clears the target marks, sets the companion back to Ready and returns to the input
        /// phase.
        /// </summary>
        private void OnCancelReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            setBackgroundColor.Dispatch(new Vector4<float>{r = 1,g = 1,b = 1,a = 1});
            resetCompanionTargets.Dispatch();
            companion.state = CompanionState.Ready;

            phases.Enter(PhaseType.ReceivingInput);
            prepareHint.Dispatch();
        }
        #endregion

        #region booster
        /// <summary>
        /// Indexes that are not on the board are ignored. Otherwise the effect view opens with the
        /// boost, cell and signal, and OnBoostEffectEnd applies the boost when the view reports
        /// that it has finished.
        /// </summary>
        private void OnBoostInput(IBoost boost, int index, Signal signal)
        {
            if(!board.IsOnBoard(index))
            {
                return;
            }
            UIManager.OpenUI<BoostEffectView_UGUI>(new UIViewArgs.BoostEffectStartArg{boost = boost, index = index, signal = signal});
            TrackEvent();
        }

        /// <summary>
        /// Counts one use of the current prop in the level stats. Slot propId - 1 is used, so prop
        /// ids start at 1 and propInfo needs a slot for each id.
        /// </summary>
        private void TrackEvent()
        {
            ModelInstance.Instance.uiState.levelInfo.propInfo[_currentUseProp.propId - 1]++;
        }

        /// <summary>
        /// Order matters here. The view closes, the boost is applied to the stored cell, the signal
        /// that came with the input is dispatched, and only then is the use tracked and reported as
        /// a success.
        /// </summary>
        private void OnBoostEffectEnd(object sender, BaseEventArg arg)
        {
            UIViewArgs.BoostEffectEndtArg endArg = arg as UIViewArgs.BoostEffectEndtArg;
            UIManager.CloseUI<BoostEffectView_UGUI>();
            endArg.boost.HandleInput(endArg.index);
            endArg.signal.Dispatch();
            AddBoostTrack();
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.InnerLevelCompleteUsePropArg{propId = _currentUseProp.propId, isSuccess = true});
        }

        /// <summary>
        /// Whether the companion skill may target a cell. A skill with selection &gt; 0 needs at
        /// least one item with Hitpoints in the cell. Any other skill is refused on blocking or
        /// glue cells and allowed everywhere else.
        /// </summary>
        private bool CanPlaceSpecial(int index)
        {
            int id = this.companion.skillID;
            var skill = this.skillDic.getSkillByID(id);
            if (skill.selection > 0)
            {
                var tpItems = board.GetItemsAt(index);
                var ret = false;
                foreach (Entity ent in tpItems)
                {
                    ret |= ent.HasComponent(CId.Hitpoints);
                }
                return ret;
            }
            else if (itemHelper.IsBlockingOrGlue(index))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// True when any item in the cell has the component, found through FindByComponent.
        /// </summary>
        private bool HasComponent(int compId, int index)
        {
            IList<Entity> items = board.GetItemsAt(index);
            Entity comp = this.FindByComponent(items, compId);
            return comp != null;
        }

        /// <summary>
        /// Removes the highlight from the move's origin cell and sets move.target to -2.
        /// </summary>
        private void ResetSelection()
        {
            setSelection.Dispatch(move.origin, false);
            move.target = -2;
        }

        /// <summary>
        /// Returns the first entity in list order that has the component, or null when none has it
        /// or the list is empty.
        /// </summary>
        private Entity FindByComponent(IList<Entity> entities, int compTypeId)
        {
            for (var i = 0;  i < entities.Count; ++i)
            {
                Entity ret = entities[ i ];
                if (ret.HasComponent (compTypeId))
                {
                    return ret;
                }
            }
            return null;
        }
        #endregion

        #region Level

        private void OnGMWinLevel(object sender, BaseEventArg arg)
        {
        }

        /// <summary>
        /// The order is needed. Stats are logged before TrackEventQuit clears them, props are
        /// returned, the map opens, and then removeGame destroys the board through OnRemoveGame.
        /// </summary>
        private void OnQuitLevelEvent(object sender, BaseEventArg arg)
        {
            TrackEventQuit();
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.ReturnAllProp());
            GamingEventArgs.QuitLevelArg levelArg = arg as GamingEventArgs.QuitLevelArg;
            AdvanceToNextLevel(levelArg.isAutoStartNextLevel);
            isScore = false;
            // Stops the standby voice loop at its next check.
            isVictoryOrQuit = true;
            removeGame.Dispatch();
        }

        /// <summary>
        /// Snapshots the round into the level info and sends it as one positional list: level
        /// index, one count per prop, revive count, level state, stars, moves left, moves used,
        /// progress, score, avatar and victory degree. The receiver reads values by position, so
        /// the order must not change.
        /// </summary>
        private void TrackEventQuit()
        {
            IUIState uiState = ModelInstance.Instance.uiState;
            // What was played: the score, the moves used and those left over.
            uiState.levelInfo.score = score.amount;
            uiState.levelInfo.usedMoves = round.moves;
            uiState.levelInfo.overMoves = round.GetLeftMoves();
            uiState.levelInfo.progress = round.progress;
            List<object> attrs = new List<object>
            {
                ModelInstance.Instance.levelListService.currentLevelIndex.ToString(),
            };
            for (int i = 0; i < uiState.levelInfo.propInfo.Count; i++)
            {
                attrs.Add(uiState.levelInfo.propInfo[i]);
            }
            attrs.Add(uiState.levelInfo.reviveTimes);
            // With no first score reported, the level state sent for this exit is 2.
            if (!isScore)
            {
                uiState.levelInfo.levelState = 2;
            }
            attrs.Add(uiState.levelInfo.levelState);
            attrs.Add(uiState.levelInfo.starsCount);
            attrs.Add(uiState.levelInfo.overMoves);
            attrs.Add(uiState.levelInfo.usedMoves);
            attrs.Add(uiState.levelInfo.progress);
            attrs.Add(uiState.levelInfo.score);
            attrs.Add(ModelInstance.Instance.user.GetCurrentAvatar());
            attrs.Add(uiState.levelInfo.victoryDegree);
            ModelInstance.Instance.pitayaService.SendLogInfo("level_info", attrs);
            // Cleared after sending, so the prop and revive counters start fresh for the next
            // level.
            ModelInstance.Instance.uiState.levelInfo.ClearAllData();
        }

        private void RetryCurLevelEvent(object sender, BaseEventArg arg)
        {
            AdvanceToRetryCurLevel();
            removeGame.Dispatch();
            isScore = false;
        }

        /// <summary>
        /// Buying moves after running out. The first purchase in a level is made free by setting
        /// its cost to 0 and clearing the flag, and each later purchase increments
        /// currentBuyStepTimes.
        /// </summary>
        private void OnBuyGameStepCallBack(object sender, BaseEventArg arg)
        {
            GameDataEventArgs.BuyGameStepArg buyArg = arg as GameDataEventArgs.BuyGameStepArg;

            if(ModelInstance.Instance.user.isFirstBuyStepInLevel)
            {
                buyArg.buyStepDiamondCost = 0;
                ModelInstance.Instance.user.isFirstBuyStepInLevel = false;
            }
            else
            {
                ModelInstance.Instance.user.currentBuyStepTimes ++;
            }

            // The bought count replaces the move budget instead of adding to it. Buying 5 moves
            // leaves exactly 5, however many moves were used before.
            round.maxMoves = buyArg.buyStepCount;
            round.moves = 0;
            // The cost is passed as a negative amount so HandleCurrency deducts it. It is 0 for
            // the free first purchase.
            ModelInstance.Instance.user.HandleCurrency(-buyArg.buyStepDiamondCost,false,"resurgence");
            ModelInstance.Instance.saveUser.Dispatch(false);

            GamingEventArgs.UpdateMovesEventArg args = new GamingEventArgs.UpdateMovesEventArg();
            args.leftMoves = round.maxMoves;
            EventManagerExtensionsClass.InvokeEvent(this, args);

            // Play resumes: the input phase is entered again and a new hint is prepared before the
            // continue dialog closes.
            gamePhases.Enter(PhaseType.ReceivingInput);
            prepareHint.Dispatch();

            AppsFlyerTrackEvent();
            TrackEventRevive();
            UIManager.CloseUI<ContinueView_UGUI>();
        }

        /// <summary>
        /// Sends the buy-moves event to AppsFlyer with no extra parameters.
        /// </summary>
        private void AppsFlyerTrackEvent()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            AppsFlyer.trackRichEvent("af_buy_moves", dic);
        }

        /// <summary>
        /// Counted here and reported by TrackEventQuit as reviveTimes.
        /// </summary>
        private void TrackEventRevive()
        {
            ModelInstance.Instance.uiState.levelInfo.reviveTimes ++;
        }

        private void OnPauseGameCallBack(object sender, BaseEventArg arg)
        {
            pauseGameSignal.Dispatch();
        }

        /// <summary>
        /// Besides resuming, the skill-ready marker is shown again only when the skill view says
        /// its energy storage is complete.
        /// </summary>
        private void OnResumeGameCallBack(object sender, BaseEventArg arg)
        {
            resumeGameSignal.Dispatch();
            GameSkillView_UGUI skillView = UIManager.GetUIComponent<GameSkillView_UGUI>();
            skillView.skillReady.gameObject.SetActive(skillView._isEnergStorageComplete);
        }

        /// <summary>
        /// Leaves the level for the map, choosing the event map or the main map from the current
        /// level. With autoStartNextLevel the level index moves forward by one, and the start popup
        /// for that level opens 0.5 seconds later.
        /// </summary>
        private void AdvanceToNextLevel(bool autoStartNextLevel)
        {
            if (LevelType.IsEventLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
            {
                UIManager.OpenUI<EventMapScreenView_UGUI>(new UIViewArgs.OpenEventMapArg { eventMapId = ModelInstance.Instance.levelListService.currentEventID });
            }
            else
            {
                UIManager.OpenUI<MapScreenView_UGUI>(new UIViewArgs.OpenMapScreenViewArg{levelID = ModelInstance.Instance.levelListService.currentLevelIndex});
            }

            // Worked before any change to the index, so from level 12 the index becomes 13 and the
            // delayed popup also uses 13.
            int nextLevelIndex = levelList.currentLevelIndex + 1;
            if(autoStartNextLevel)
            {
                levelList.currentLevelIndex = nextLevelIndex;
            }
            UIManager.CloseUI<GameHudView_UGUI>();
            UIManager.CloseUI<GameSkillView_UGUI>();

            UIManager.OpenUI<MapScreenTopView_UGUI>();

            if(autoStartNextLevel)
            {
                // The popup waits 0.5 seconds after the map screens open. The lambda captures
                // nextLevelIndex, not the live index.
                InvokeS.Run(() => 
                {
                    UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs{level = nextLevelIndex});
                }, 0.5f);
            }
        }

        /// <summary>
        /// Same return to the map as a quit, except that the start popup always reopens for the
        /// current level so it can be played again.
        /// </summary>
        private void AdvanceToRetryCurLevel()
        {
            UIManager.CloseUI<GameHudView_UGUI>();
            UIManager.CloseUI<GameSkillView_UGUI>();
            if (LevelType.IsEventLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
            {
                UIManager.OpenUI<EventMapScreenView_UGUI>(new UIViewArgs.OpenEventMapArg { eventMapId = ModelInstance.Instance.levelListService.currentEventID });
            }
            else
            {
                UIManager.OpenUI<MapScreenView_UGUI>(new UIViewArgs.OpenMapScreenViewArg{levelID = ModelInstance.Instance.levelListService.currentLevelIndex});
            }
            UIManager.OpenUI<MapScreenTopView_UGUI>();
            InvokeS.Run(() => 
            {
                UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs{level = ModelInstance.Instance.levelListService.currentLevelIndex});
            }, 0.5f);
        }

        #endregion

        #region UI

        /// <summary>
        /// Treats a UI submit as activity, which resets the standby countdown.
        /// </summary>
        public void OnSubmit(BaseEventData eventData)
        {
            EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
        }

        #endregion

        #region Board
        [Inject] public AddViewComponentSignal addViewComponent{ set; get; }
        [Inject] public AddTouchColliderSignal addTouchCollider{ set; get; }
        [Inject] public GameStartedSignal gameStarted{ set; get; }
        [Inject] public HandleDragInputSignal handleDragInput{ set; get; }
        [Inject] public HandleTapInputSignal handleTapInput{ set; get; }
        [Inject] public ICurrentMove move{ set; get; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillData{ set; get; }
        [Inject] public LockBoardTapAndDrag lockBoardTapandDrag{ set; get; }
        [Inject] public RemoveGameSignal removeGameSignal { set; get; }
        [Inject] public EscSignal escSignal { set; get; }

        private void OnRegisterBoard()
        {
            // Cleared so GameStarted enables input unless an InnerPropTutorialArg arrives before
            // its delayed unlock runs.
            isInnerPropTutorial = false;
            addTouchCollider.AddListener(boardView.AddTouchCollider);
            addViewComponent.AddListener(AddViewComponent);
            gameStarted.AddListener(GameStarted);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.BoardDragEventArg>(this, OnDragged);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.BoardDragEndEventArg>(this, OnDragEnded);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.BoardDragStartEventArg>(this, OnDragStarted);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.BoardTapEventArg>(this, OnTapped);
            EventManagerExtensionsClass.AddEvent<TutorialEventArgs.InnerPropTutorialArg>(this, OnInnerPropTutorial);
            lockBoardTapandDrag.AddListener(OnLockBoard);
            removeGameSignal.AddListener(OnRemoveGame);
        }

        /// <summary>
        /// Only signal listeners are removed here. The EventManager subscriptions from
        /// OnRegisterBoard are removed by RemoveAllEvent in OnRemove.
        /// </summary>
        private void OnRemovedBoard()
        {
            addTouchCollider.RemoveListener(boardView.AddTouchCollider);
            addViewComponent.RemoveListener(AddViewComponent);
            gameStarted.RemoveListener(GameStarted);
            lockBoardTapandDrag.RemoveListener(OnLockBoard);
            removeGameSignal.RemoveListener(OnRemoveGame);
        }

        public BoardView boardView;

        #region editor OnApplicationQuit
        /// <summary>
        /// Dispatches escSignal on quit unless NGUITools reports that a load is in progress.
        /// </summary>
        private void OnApplicationQuit()
        {
            if(!NGUITools.IsLoading)
            {
                escSignal.Dispatch();
            }
        }
        #endregion

        /// <summary>
        /// Input is turned off before the board is cleared. Then the object tagged "Game" is
        /// destroyed, which is the first active one FindGameObjectWithTag returns.
        /// </summary>
        private void OnRemoveGame()
        {
            boardView.acceptingInput = false;
            boardView.ClearBoard();

            UnityEngine.GameObject gameGameObj = UnityEngine.GameObject.FindGameObjectWithTag("Game");
            UnityEngine.GameObject.Destroy(gameGameObj);
        }

        /// <summary>
        /// Blocks board input for lockTime seconds. Each call schedules its own re-enable, so when
        /// locks overlap the first one to expire turns input back on.
        /// </summary>
        private void OnLockBoard(float lockTime)
        {
            boardView.acceptingInput = false;
            Loom.QueueOnMainThread(()=>
            {
                boardView.acceptingInput = true;
            }, lockTime);
        }

        bool isInnerPropTutorial;
        private void OnInnerPropTutorial(object sender, BaseEventArg arg)
        {
            isInnerPropTutorial = true;
        }

        public List<int> selectedStartItemID;
        /// <summary>
        /// Blocks board and UI input while the opening animations play. With n start items the lock
        /// is 2.8 + 0.65 × n seconds, except 5 seconds for exactly one item and 3 seconds for none.
        /// Two items give 4.1 s and three give 4.75 s.
        /// </summary>
        private void GameStarted()
        {
            boardView.acceptingInput = false;
            int startItemCount = Instance.selectedStartItemID == null ? 0 : Instance.selectedStartItemID.Count;
            float lockBoardTime = startItemCount > 0 ? (2.8f + 0.65f * startItemCount) : 3;
            lockBoardTime = startItemCount == 1 ? 5 : lockBoardTime;
            BlockInput.Instance.LockUI(lockBoardTime);
            Loom.QueueOnMainThread(()=>
            {
                // Input stays off when the board view has gone or an inner-prop tutorial is
                // running, because the tutorial controls input itself.
                if(null != boardView && !isInnerPropTutorial)
                {
                    boardView.acceptingInput = true;
                }
                lockBoardTime = 0;
                if(Instance.showLevelTargetAndItemTrack.Count < 4)
                {
                    //Log info
                    List<int> showLevelTargetAndItemTrack = Instance.showLevelTargetAndItemTrack;
                    string log = string.Empty;
                    for (int i = 0; i < showLevelTargetAndItemTrack.Count; i++)
                    {
                        log += showLevelTargetAndItemTrack[i]+" ";
                    }
                }
                // Raised only after the lock ends, so tutorial checks run against a board that is
                // ready.
                EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.DelayCheckTutorialArg());
            }, lockBoardTime);
        }

        /// <summary>
        /// A drag start also counts as a tap on its start cell, and move.dragStarted is set first
        /// so the tap handling can tell the two apart. Outside ReceivingInput both are ignored.
        /// </summary>
        private void OnDragStarted(object sender, BaseEventArg arg)
        {
            GamingEventArgs.BoardDragStartEventArg dragStart = (GamingEventArgs.BoardDragStartEventArg)arg;
            int index = dragStart.startIndex;
            if(phases.currentType == PhaseType.ReceivingInput)
            {
                move.dragStarted = true;

                GamingEventArgs.BoardTapEventArg tapArg = new GamingEventArgs.BoardTapEventArg();
                tapArg.index = index;
                OnTapped(this, tapArg);
            }
                
        }

        /// <summary>
        /// Drag updates are forwarded with the completed flag false. OnDragEnded sends the same
        /// pair with the flag true.
        /// </summary>
        private void OnDragged(object sender, BaseEventArg arg)
        {
            if(phases.currentType == PhaseType.ReceivingInput)
            {
                GamingEventArgs.BoardDragEventArg dragged = (GamingEventArgs.BoardDragEventArg)arg;

                int endIndex = dragged.endIndex;
                 int startIndex = dragged.startIndex;
                PairData data = new PairData(startIndex, endIndex, false);
                SendDragMessageToHandleDragInput(data);
            }
        }

        private void OnDragEnded(object sender, BaseEventArg arg)
        {
            if(phases.currentType == PhaseType.ReceivingInput)
            {
                GamingEventArgs.BoardDragEndEventArg dragEnd = (GamingEventArgs.BoardDragEndEventArg)arg;

                int endIndex = dragEnd.endIndex;
                int startIndex = dragEnd.startIndex;
                PairData data = new PairData(startIndex, endIndex, true);
                SendDragMessageToHandleDragInput(data);
            }
            
        }

        /// <summary>
        /// Has no phase check of its own. Taps coming from a drag start were already checked, but a
        /// direct BoardTapEventArg is forwarded in any phase.
        /// </summary>
        private void OnTapped(object sender, BaseEventArg arg)
        {
            GamingEventArgs.BoardTapEventArg tap = (GamingEventArgs.BoardTapEventArg)arg;
            int index = tap.index;

            handleTapInput.Dispatch(index);
            
        }

        /// <summary>
        /// Attaches a view, created by the board view from the component's prefab id and the given
        /// id, to the model component.
        /// </summary>
        private void AddViewComponent(ViewComponent comp, string id)
        {
            comp.view = boardView.CreateViewComponent(comp.prefabId, id);
        }

        #region DRAG_HANDLER
        private void SendDragMessageToHandleDragInput(PairData data)
        {
            handleDragInput.Dispatch(data);
        }
        #endregion


        #endregion
        
        #region 缓存对象

        /// <summary>
        /// Cached args are allocated in OnRegisterEventCache and set to null in
        /// OnRemovedEventCache.
        /// </summary>
        public GamingEventArgs.EnergyStorageArg energyStorageArgCach;

        public GamingEventArgs.UpdateObjectiveAndScoreEventArg updateObjectiveAndScoreEventCache;

        private void OnRegisterEventCache()
        {
            energyStorageArgCach = new GamingEventArgs.EnergyStorageArg();
            updateObjectiveAndScoreEventCache = new GamingEventArgs.UpdateObjectiveAndScoreEventArg();
        }

        private void OnRemovedEventCache()
        {
            energyStorageArgCach = null;
            updateObjectiveAndScoreEventCache = null;
        }
        #endregion

        #region item动画
        [Inject] public IColors colors{ set; get; }
        [Inject] public IObjectives objectives { set; get; }
        [Inject] public ILevel levelConfig { set; get; }

        /// <summary>
        /// Only subscribes the three animation events. Their removal comes from RemoveAllEvent, and
        /// OnRemoveItemAnimationEvent only destroys the pooled charge particles.
        /// </summary>
        private void OnRegisterItemAnimationEvent()
        {
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.DissolveGameItemArg>(this,OnDissolveGameItemCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.PlayFlyBirdSpawnBombAnimation>(this, OnPlayFlyBiradSpawnBombAnimationCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.PlayChargeSkillAnimation>(this, PlayChargeSkillAnimation);
        }

        private void OnRemoveItemAnimationEvent()
        {
            // Destroys every pooled charge particle, including any still in flight.
            PrefabExtensions.DestroyAllGameObjectsWithPool("Kikirara/ItemEffect/skill_charge");
        }

        /// <summary>
        /// Lazily cached by PlayChargeSkillAnimation on the first charge that finds the skill
        /// button active. They are looked up again only while the position is zero or the camera is
        /// null.
        /// </summary>
        Vector3 chargeTargetPos;
        Camera uiCamera;

        /// <summary>
        /// Seconds that each spawned bomb takes to fly, read from settings.
        /// </summary>
        public float GetPerSpawnBombFlyTime()
        {
            return ModelInstance.Instance.settings.lastHurrahSpawnAnimationDuration;
        }

        /// <summary>
        /// Interval between spawned bombs, clamped so the whole run of remaining moves × interval
        /// takes 1.5 to 5.5 seconds. With 5 moves left the range is 0.3 to 1.1 s, so a setting of
        /// 0.2 becomes 0.3 and the run lasts 1.5 s.
        /// </summary>
        public float GetPerSpawnBombIntervalTime()
        {
            int remainModes = round.maxMoves - round.moves;
            float minTime = 1.5f / remainModes;
            float maxTime = 5.5f / remainModes;
            return Mathf.Clamp(ModelInstance.Instance.settings.lastHurrahSpawnAnimationInterval,
                minTime,
                maxTime);
        }

        /// <summary>
        /// Total length of the bird's bomb run, one interval per remaining move.
        /// </summary>
        private float GetFlyBirdSpawnBombSeconds()
        {
            int remainModes = round.maxMoves - round.moves;
            return remainModes * GetPerSpawnBombIntervalTime();
        }

        /// <summary>
        /// When no moves are left nothing plays. Otherwise the HUD bird flies for the computed time
        /// and the companion is disabled so the skill cannot be used during the run.
        /// </summary>
        public void OnPlayFlyBiradSpawnBombAnimationCallBack(object sender, BaseEventArg arg)
        {
            int remainSpawnBombNum = round.maxMoves - round.moves;
            if(remainSpawnBombNum <= 0)
            {
                return;
            }
            GameHudView_UGUI gameUI = UIManager.GetUIComponent<GameHudView_UGUI>();
            if(null != gameUI)
            {
                _spawnBombBirdFlyTime = GetFlyBirdSpawnBombSeconds();
                gameUI.PlayFlyBirdAnimation(_spawnBombBirdFlyTime);
                companion.state = CompanionState.Disable;
            }
            else
            {
                calmefen.Log.Error("OnPlayFlyBiradSpawnBombAnimationCallBack error: missing 'GameHudView_UGUI'");
            }
            
        }

        
        /// <summary>
        /// A dissolve with progress equal to 1 starts no flight. Every other dissolve is delayed by
        /// its own delayTime.
        /// </summary>
        private void OnDissolveGameItemCallBack(object sender, BaseEventArg arg)
        {
            GamingEventArgs.DissolveGameItemArg endArg = arg as GamingEventArgs.DissolveGameItemArg;
            if(endArg.progress == 1)
            {
                return;
            }
            PlayItemFlyToTopBannerAnimationDelay(endArg);
        }

        /// <summary>
        /// Flies a charge particle from a matched item to the skill button and then reports the
        /// charged amount. Nothing happens while the skill button is hidden.
        /// </summary>
        private void PlayChargeSkillAnimation(object sender, BaseEventArg arg)
        {
            GameObject skillObj = UIManager.GetUIComponent<GameSkillView_UGUI>().skillObj;
            if(!skillObj.activeInHierarchy)
            {
                return;
            }
            // The target and the camera tagged "UICamera" are looked up once and reused, since
            // both stay put while the HUD is open.
            if(chargeTargetPos == Vector3.zero || uiCamera == null)
            {
                Vector3 skillPos = skillObj.transform.position;
                for (int i = 0; i < Camera.allCameras.Length; i++)
                {
                    if(Camera.allCameras[i].tag == "UICamera")
                    {
                        uiCamera = Camera.allCameras[i];
                        break;
                    }
                }
                chargeTargetPos = skillPos;
            }
            GamingEventArgs.PlayChargeSkillAnimation chargeArg = arg as GamingEventArgs.PlayChargeSkillAnimation;
            Entity item = chargeArg.item;
            GameObject flyItem = PrefabExtensions.InstantiateWithPool("Kikirara/ItemEffect/skill_charge");
            // The item's position goes world to screen through the main camera and then screen to
            // world through the UI camera, so the particle starts on top of the item in UI space.
            Vector3 itemPos = item.GetComponent<ViewComponent>(CId.ViewComponent).view.GetWorldPosition();
            Vector3 vp = Camera.main.WorldToScreenPoint(itemPos);
            itemPos = uiCamera.ScreenToWorldPoint(vp);
            flyItem.transform.position = itemPos;

            Tweener tweener = ChooseRandomWayLineToChargeSkill(flyItem, flyItem.transform.position, chargeTargetPos);
            // At arrival the particle goes back to the pool after 0.2 seconds, and the end event
            // carries this charge's own amount.
            tweener.OnComplete(()=>
            {
                Loom.QueueOnMainThread(()=>
                {
                    PrefabExtensions.RecyclingWithPool(flyItem);
                }, 0.2f);
                //解决快速交换2 3个item时 因为有7个，只减去了一次计算的7个能量 但实际是减了多次 导致进度会回复到0的bug
                chargeSkillAnimationEndArg.amount = chargeArg.amount;
                EventManagerExtensionsClass.InvokeEvent(this, chargeSkillAnimationEndArg);
            });
        }

        /// <summary>
        /// Chooses a curved path by the start point's quadrant. The upper quadrants use a control
        /// point 1 unit toward centre and 1 down with 1.4 s of flight, and the lower ones 0.5 down
        /// with 1 s. From (2, 3) the control point is (1, 2). A start exactly on an axis matches no
        /// branch, which leaves two zero points and a time of 0.
        /// </summary>
        Tweener ChooseRandomWayLineToChargeSkill(GameObject flyItem, Vector3 selfPos, Vector3 targetPos)
        {
            Vector3[] controlPointsArray = new Vector3[2];
            float flyTime = 0;
            if(selfPos.x > 0 && selfPos.y > 0)
            {
                controlPointsArray = new Vector3[]{new Vector3(selfPos.x - 1,selfPos.y - 1,0),targetPos};
                flyTime = 1.4f;
            }
            else if(selfPos.x < 0 && selfPos.y > 0)
            {
                controlPointsArray = new Vector3[]{new Vector3(selfPos.x + 1,selfPos.y - 1,0),targetPos};
                flyTime = 1.4f;
            }
            else if(selfPos.x < 0 && selfPos.y < 0)
            {
                controlPointsArray = new Vector3[]{new Vector3(selfPos.x + 1,selfPos.y - 0.5f,0),targetPos};
                flyTime = 1;
            }
            else if(selfPos.x > 0 && selfPos.y < 0)
            {
                controlPointsArray = new Vector3[]{new Vector3(selfPos.x - 1,selfPos.y - 0.5f,0),targetPos};
                flyTime = 1;
            }

            // Catmull-Rom path through the control point to the target, eased so it starts slowly
            // and speeds up.
            return flyItem.transform.DOPath(controlPointsArray,flyTime,PathType.CatmullRom).SetEase(Ease.InQuad);
        }

        /// <summary>
        /// 延迟这个当前的item掉落动画
        /// </summary>
        private void PlayItemFlyToTopBannerAnimationDelay(GamingEventArgs.DissolveGameItemArg arg)
        {
            // Waits the dissolve's delayTime on the main thread before starting the flight.
            Loom.QueueOnMainThread(()=>
            {
                PlayItemFlyToTopBannerAnimation(arg);
            }, arg.delayTime);
        }

        /// <summary>
        /// Records the flight in the objectives first, and then flies an icon only when this
        /// creation index was recorded. A colour entry wins over a type entry, and with neither
        /// nothing is spawned.
        /// </summary>
        private void PlayItemFlyToTopBannerAnimation(GamingEventArgs.DissolveGameItemArg arg)
        {
            CollectColorsFlying(arg.colorId, arg.creationIndex);
            CollectTypesFlying(arg.itemType, arg.creationIndex);
            byte typeColor = 0;
            if(objectives.ColorsFlying.ContainsKey(arg.creationIndex)) //check color flying
            {
                typeColor = 1;
            }
            else if(objectives.TypesFlying.ContainsKey(arg.creationIndex)) //check type flying
            {
                typeColor = 2;
            }
            if(typeColor > 0)
            {
                // The icon and its sparkle effect come from pools and go back through Despawn when
                // the flight completes.
                GameObject flyItem = GameObjectAndAssetBundleManager.Instance.Spawn("flyitem","FlyItem").gameObject;
                GameObject spineParticle = GameObjectAndAssetBundleManager.Instance.Spawn("puzzle_target_erase","puzzle_target_erase").gameObject;
                Spine.Unity.SkeletonGraphic spineParticleGraphi = spineParticle.GetComponent<Spine.Unity.SkeletonGraphic>();
                if(spineParticleGraphi != null && spineParticleGraphi.Skeleton != null)
                {
                    var aniState = spineParticleGraphi.AnimationState;
                    // Loops the erase animation on track 0 with no mix, and Update(0) applies its
                    // first pose at once so the first frame is not blank.
                    var track = aniState.SetAnimation(0, "puzzle_target_erase", true);
                    track.mixDuration = 0;

                    spineParticleGraphi.Update(0);
                    
                }
                spineParticle.transform.SetParent(flyItem.transform);
                spineParticle.transform.localPosition = Vector3.zero;

                flyItem.layer = LayerMask.NameToLayer("UI");
                // Parented to the first UI root and moved to last sibling so it draws above the
                // other UI.
                flyItem.transform.SetParent(UIManager.GetUIRootComponent(0).transform);
                flyItem.transform.SetAsLastSibling();
                Image img = flyItem.GetComponent<Image>();
                
                string iconId = string.Empty;
                if(typeColor == 1)
                {
                    iconId = colors.GetSpriteId(arg.colorId);
                }
                else
                {
                    iconId = arg.itemType.ToString();
                }
                // The icon sprite is found by the colour's sprite id or by the item type name
                // under the objective icon folder.
                img.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/" + iconId);
                img.rectTransform.sizeDelta = new Vector2(150,150);

                //position
                Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
                Camera gameCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Default"));
                if(uiCamera != null && gameCamera != null)
                {
                    Vector3 targetPostion = gameCamera.WorldToScreenPoint(arg.viewPosition);
                    flyItem.transform.position = uiCamera.ScreenToWorldPoint(targetPostion);
                    flyItem.transform.localScale = Vector3.one;
                    //目标位置偏移量
                    Vector3 targetOffset = new Vector3(0,0.2f);

                    GameHudView_UGUI gameUI = UIManager.GetUIComponent<GameHudView_UGUI>();
                    List<Text> flyEndTxList = gameUI.GetConditionTxList();
                    if(typeColor == 1)
                    {
                        if(flyEndTxList.Count > objectives.ColorsFlying[arg.creationIndex].ConditionIndex)
                        {
                            targetOffset += flyEndTxList[objectives.ColorsFlying[arg.creationIndex].ConditionIndex].transform.position;
                        }
                    }
                    else
                    {
                        if(flyEndTxList.Count > objectives.TypesFlying[arg.creationIndex].ConditionIndex)
                        {
                            targetOffset += flyEndTxList[objectives.TypesFlying[arg.creationIndex].ConditionIndex].transform.position;
                        }
                    }

                    // Duration is distance / 8. The single control point uses half the x sum minus
                    // 1 and 0.6 of the y sum. From (0, -2) to (3, 4) it is (0.5, 1.2), and the
                    // flight lasts about 6.71 / 8 ≈ 0.84 s.
                    CurveMoveTo curveAction = CurveMoveTo.Create(flyItem.transform.position,
                    targetOffset,
                    Vector3.Distance(flyItem.transform.position, targetOffset) / 8,
                    new Vector3[]{new Vector3((targetOffset.x + flyItem.transform.position.x) * 0.5f - 1 ,(targetOffset.y + flyItem.transform.position.y) * 0.6f)});
                    
                    ulong itemCreateIndex = arg.creationIndex;
                    Objectives objectivesEntity = objectives as Objectives;
                    Accelerate acclerateAction = Accelerate.Create(curveAction,
                    new Accelerate.ControlPoint(0,0.5f),
                    new Accelerate.ControlPoint(0.5f,1),
                    new Accelerate.ControlPoint(1,1.5f),
                    Accelerate.AccelerateMode.ParabolaMode);
                    acclerateAction.RunAction(flyItem);

                    Vector3 startPosition = flyItem.transform.position;
                    float prevAngle = 0;
                    ScaleTo scaleToAction = null;
                    // Each frame the icon turns toward its travel direction from the start, moving
                    // 10% of the way to the new angle to smooth the turn. At 60% progress a single
                    // ScaleTo shrinks it to 0.2 over the time left.
                    acclerateAction.onFrameFunc += (float percent)=>
                    {
                        Vector3 v = flyItem.transform.position - startPosition;
                        Vector2 v2 = new Vector2(v.x,v.y);
                        float angle = Vector2.Angle(new Vector2(0,1),v2);
                        float angleX = Mathf.Lerp(prevAngle, angle, 0.1f);
                        flyItem.transform.localEulerAngles = new Vector3(0,0,-angleX);
                        prevAngle = angleX;
                        if(percent >= 0.6f && scaleToAction == null)
                        {
                            scaleToAction = ScaleTo.Create(new Vector3(0.2f,0.2f,0.2f), acclerateAction.Duration - acclerateAction.Elapsed);
                            scaleToAction.RunAction(acclerateAction.Target);
                        }
                    };
                    // On arrival the flight record is removed before the HUD is refreshed, so the
                    // counters include this item, and then both pooled objects are despawned.
                    acclerateAction.onCompleteFunc += (ActionS action)=>
                    {
                        objectivesEntity.RemoveConditionFlying(itemCreateIndex);
                        if (updateMovesUIHelper != null)
                        {
                            updateMovesUIHelper.Execute();
                            updateScoreAndObjectivesUIHelper.Execute();
                        }
                        GameObjectAndAssetBundleManager.Instance.Despawn(spineParticle.transform);
                        GameObjectAndAssetBundleManager.Instance.Despawn(flyItem.transform, 0.05f);
                    };
                }
            }
            }
            
            /// <summary>
            /// For each colour condition that lists this colour, the flight is recorded under that
            /// condition's index while the count collected for its colours is at most its amount. A
            /// colour listed twice in one condition is recorded once per entry.
            /// </summary>
            private void CollectColorsFlying(ColorId colorId, ulong creationIndex)
            {
                if(colorId == ColorId.None)
                {
                    return;
                }
                if(levelConfig.colorWinningConditions.Count > 0)
                {
                    for (int i = 0;i<levelConfig.colorWinningConditions.Count;i++)
                    {
                        if(levelConfig.colorWinningConditions[i].colors.Count > 0)
                        {
                            for (int colorIndex = 0; colorIndex < levelConfig.colorWinningConditions[i].colors.Count; colorIndex++)
                            {
                                if (levelConfig.colorWinningConditions[i].colors[colorIndex] == colorId && objectives.GetColorCount(levelConfig.colorWinningConditions[i].colors) <= levelConfig.colorWinningConditions[i].amount)
                                {
                                    objectives.AddColorFlying(creationIndex, i, colorId);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The position of each type condition, in the order they are enumerated, is used as
            /// its ConditionIndex, so that order must match the order of the HUD text list.
            /// </summary>
            private void CollectTypesFlying(ItemTypeId itemTypeId, ulong creationIndex)
            {
                if(!ItemHelper.itemTypeCanFly(itemTypeId))
                {
                    return;
                }
                if(levelConfig.typeWinningConditions.Count > 0)
                {
                    int index = 0;// start
                    foreach(KeyValuePair<ItemTypeId, int> it in levelConfig.typeWinningConditions)
                    {
                        if(it.Key == itemTypeId)
                        {
                            if(objectives.GetTypeCount(it.Key) <= it.Value)
                            {
                                objectives.AddTypeFlying(creationIndex, index, itemTypeId);
                            }
                        }
                        ++ index; // next
                    }
                }
            }
        #endregion

        #region Tutorial
        /// <summary>
        /// Phase source for the phase checks and changes in the input, prop and skill handlers.
        /// </summary>
        [Inject] public IGamePhases phases { set; get; }
        [Inject] public SetBackgroundColorSignal setBackgroundColor { set; get; }
        [Inject] public AdvanceTutorialSignal advanceTutorial { set; get; }

        [Inject] public ShowTutorialStepSignal showTutorialStep { set; get; }
        [Inject] public HideTutorialSignal hideTutorial { set; get; }
        public TutorialView tutorialView;

        private void OnRegisterLevelTutorial()
        {
            showTutorialStep.AddListener(ShowTutorialStep);
            hideTutorial.AddListener(HideTutorial); 
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.QuitLevelArg>(this, OnQuitLevelTutorialCallBack);
            EventManagerExtensionsClass.AddEvent<TutorialEventArgs.ForceGotoNextGameTutorialStepArg>(this,OnForceGotoNextTutorialStepCallBack);
            EventManagerExtensionsClass.AddEvent<TutorialEventArgs.CheckGameUITutorialArg>(this,OnCheckGameUITutorialCallBack);
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.BoardSwapSuccessArg>(this, OnBoardSwapSuccessCallBack);
        }

        /// <summary>
        /// Only the two signal listeners are removed here. The event subscriptions go with
        /// RemoveAllEvent in OnRemove.
        /// </summary>
        private void OnRemovedLevelTutorial()
        {
            showTutorialStep.RemoveListener(ShowTutorialStep);
            hideTutorial.RemoveListener(HideTutorial);
        }

        private void OnForceGotoNextTutorialStepCallBack(object sender,BaseEventArg arg)
        {
            advanceTutorial.Dispatch();
        }

        //在退出关卡时，需要隐藏tutorial界面
        private void OnQuitLevelTutorialCallBack(object sender,BaseEventArg arg)
        {
            TutorialGameView_UGUI tutorialUI = UIManager.GetUIComponent<TutorialGameView_UGUI>();
            if(null != tutorialUI)
            {
                UIManager.GetUIComponent<TutorialGameView_UGUI>().ClearTutorialSteps();
                UIManager.HideUI<TutorialGameView_UGUI>();
            }
        }
        /// <summary>
        /// A non-negative tutorialID shows that exact step. A negative one falls back to the first
        /// unfinished HUD tutorial step, and with no step found nothing opens.
        /// </summary>
        private void OnCheckGameUITutorialCallBack(object sender, BaseEventArg arg)
        {
            TutorialEventArgs.CheckGameUITutorialArg checkArg = arg as  TutorialEventArgs.CheckGameUITutorialArg;
            GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step = null;
            if(checkArg.tutorialID >= 0)
            {
                step = GameTutorialConfig.GetTutorialStepByID(checkArg.tutorialID);
            }
            else
            {
                step = GetCurrentTutorialStep();
            }
            if(step != null)
            {
                CheckGameUITouraial(step);
            }
            
        }

        void OnBoardSwapSuccessCallBack(object sender, BaseEventArg arg)
        {
            tutorialView.HideHelpingHand();
        }

        /// <summary>
        /// The view is opened before it is fetched, so ShowTutorial gets a live component.
        /// </summary>
        void CheckGameUITouraial(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
        {
            UIManager.OpenUI<TutorialGameView_UGUI>();
            UIManager.GetUIComponent<TutorialGameView_UGUI>().ShowTutorial(step);
        }

        /// <summary>
        /// Returns the first step of the GameHudView_UGUI tutorial that the user has not finished.
        /// If that step has no words it logs and returns null instead of moving on to a later step.
        /// </summary>
        private GameTutorialConfig.GameTutorialInfo.TutorialStepInfo GetCurrentTutorialStep()
        {
            GameTutorialConfig.GameTutorialInfo.TutorialStepInfo currentStep = null;

            IUser user = ModelInstance.Instance.user;

            GameTutorialConfig.GameTutorialInfo info = GameTutorialConfig.GetTutorialByViewName("GameHudView_UGUI");
            if(info == null)
            {
                return currentStep;
            }
            for(int i = 0; i < info.steps.Count; i ++)
            {
                GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step = info.steps[i];

                if(user.IsTutorialComplete(step.tutorialID))
                {
                    continue;
                }

                if(string.IsNullOrEmpty(step.words))
                {
                    calmefen.Log.Error("GetCurrentTutorialStep error: missing 'words' tutorial id=" + step.tutorialID);
                    break;
                }

                currentStep = step;
                break;
            }
            return currentStep;
        }

        /// <summary>
        /// Dims the background to half grey for a tutorial step. The helping hand is animated when
        /// the step gives hand positions and hidden otherwise.
        /// </summary>
        private void ShowTutorialStep(TutorialViewData data)
        {
            setBackgroundColor.Dispatch(new Vector4<float>{r = 0.5f, g = 0.5f, b = 0.5f, a = 1});
                
            if (data.helpingHand.Count > 0)
            {
                tutorialView.AnimateHelpingHand(data.helpingHand);
            }
            else
            {
                tutorialView.HideHelpingHand();
            }
        }

        /// <summary>
        /// Restores the full-white background dimmed by ShowTutorialStep.
        /// </summary>
        private void HideTutorial()
        {
            setBackgroundColor.Dispatch(new Vector4<float>{r = 1, g = 1, b = 1, a = 1});
            
            tutorialView.HideHelpingHand();

        }

        #endregion

        #region user the level item
        /// <summary>
        /// Returns only the bonus. Each AddScore item adds param_1 percent of oldSocre, truncated
        /// item by item. Items of 10 and 5 on 1234 give 123 + 61 = 184.
        /// </summary>
        public int GetStartItemEffect_AddScore(int oldSocre)
        {
            List<IItem> itemList = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.AddScore, out itemList);
            int scoreTempAdd = 0;
            if(itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    scoreTempAdd += (int)(itemList[i].param_1 / 100f * oldSocre);
                }
            }
            return scoreTempAdd;
        }
        /// <summary>
        /// Adds the sum of param_1 from all AddStep items to round.maxMoves and announces
        /// round.maxMoves as the moves left. With no such items nothing changes.
        /// </summary>
        public void GetStartItemEffect_AddStep()
        {
            List<IItem> itemList = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.AddStep, out itemList);
            int addStep = 0;
            if(itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    addStep += itemList[i].param_1;
                }
            }
            if(addStep > 0)
            {
                round.maxMoves += addStep;
                EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.UpdateMovesEventArg{leftMoves = round.maxMoves});
            }
        }
        /// <summary>
        /// Charges the companion by the summed percent, capped at 100. Items of 30 and 80 with
        /// requiredCharge 50 give 110, capped to 100, so the charge is 50.
        /// </summary>
        public void GetStartItemEffect_ChargeSkillPercent()
        {
            List<IItem> itemList = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.ChargeSkill, out itemList);
            int chargeSkillPercent = 0;
            if(itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    chargeSkillPercent += itemList[i].param_1;
                }
            }
            if(chargeSkillPercent > 0)
            {
                chargeSkillPercent = chargeSkillPercent > 100 ? 100 : chargeSkillPercent;
                float chargeSkillNum = companion.requiredCharge * chargeSkillPercent / 100f;
                companion.state = CompanionState.Charging;
                companion.Charge(chargeSkillNum, null);
            }
        }
        public string GetStartItemEffect_RanmdomBomb()
        {
            List<IItem> itemList = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.RandomBomb, out itemList);
            if(itemList != null && itemList.Count > 0)
            {
                // Weighted pick. A number from 0 to 99 is compared with the running sum of the
                // '|'-separated weights in param_2, and the first bomb in param_3 whose running
                // sum exceeds it is returned. With weights 30|70 and a roll of 45, the second bomb
                // is chosen. Weights that add up to no more than the roll return an empty string.
                int randomPercent = UnityEngine.Random.Range(0,100);
                int propWeightPercentSum = 0;
                // Only the first RandomBomb item is used, even when several were selected.
                IItem item = itemList[0];
                string[] weightStr = item.param_2.Trim().Split('|');
                string[] bombStr = item.param_3.Trim().Split('|');
                // Each weight needs a bomb at the same position. Counts that differ are logged and
                // give no bomb.
                if(weightStr.Length != bombStr.Length)
                {
                    UnityEngine.Debug.LogError("Item Random Bomb erro "+ item.id);
                    return string.Empty;
                }
                List<int> weightList = new List<int>();
                for (int i = 0; i < weightStr.Length; i++)
                {
                    // Weights are parsed with int.Parse, so any text that is not a number throws
                    // here.
                    weightList.Add(int.Parse(weightStr[i]));
                }
                for (int i = 0; i < weightList.Count; i++)
                {
                    propWeightPercentSum += weightList[i];
                    if(propWeightPercentSum > randomPercent)
                    {
                        return bombStr[i];
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps the given id list as selectedStartItemID and rebuilds the effect-grouped lookup
        /// from scratch, so an earlier selection leaves nothing behind.
        /// </summary>
        public void SetSeletectedStartItemID(List<int> ids)
        {
            selectedStartItemID = ids;
            _selectedStartItemDic.Clear();

            IItem tempItem = null;
            for (int i = 0; i < selectedStartItemID.Count; i++)
            {
                tempItem = ModelInstance.Instance.itemConfig.GetItemByID(selectedStartItemID[i]);
                if(_selectedStartItemDic.ContainsKey(tempItem.effect_id))
                {
                }
                else
                {
                    _selectedStartItemDic[tempItem.effect_id] = new List<IItem>();
                }
                _selectedStartItemDic[tempItem.effect_id].Add(tempItem);
            }
        }
        #endregion

        /// <summary>
        /// Length of the last bomb-bird run, set in OnPlayFlyBiradSpawnBombAnimationCallBack.
        /// </summary>
        float _spawnBombBirdFlyTime = 0;
        /// <summary>
        /// Backing field of Instance. It is static, so it is shared by every GameMediator_UGUI.
        /// </summary>
        static GameMediator_UGUI _instnace = null;

        #region private
        /// <summary>
        /// Set by a win or a quit. The standby coroutine ends at its next check, and OnRegister
        /// clears it for the next session.
        /// </summary>
        bool isVictoryOrQuit = false;
        bool energyDeduct = false;

        /// <summary>
        /// Whole seconds of inactivity left before the standby voice plays.
        /// </summary>
        int standbyAudioTime;
        IEnumerator standbyAudio;

        /// <summary>
        /// Checks the exit flags, waits one second and counts down. At zero it plays the standby
        /// voice and reloads the interval, so with an interval of 10 the voice plays after about 10
        /// idle seconds and every 10 seconds after that. An interval of 0 or less makes it play
        /// every second.
        /// </summary>
        IEnumerator PlayStandbyAudio()
        {
            while(true)
            {
                if(isVictoryOrQuit || EditorLoader.isActive)
                {
                    yield break;
                }

                yield return new WaitForSeconds(1.0f);
                if(standbyAudioTime > 0)
                {
                    standbyAudioTime -= 1;
                }

                if(standbyAudioTime <= 0)
                {
                    ModelInstance.Instance.audioService.PlayVoice(VoiceId.standby);
                    standbyAudioTime = ModelInstance.Instance.settings.standbyAudioInterval;
                }
            }
        }

        /// <summary>
        /// Any input restarts the full interval, so the voice plays only after a full stretch
        /// without input.
        /// </summary>
        private void RestStandbyAudioTime(object sender, BaseEventArg arg)
        {
            standbyAudioTime = settings.standbyAudioInterval;
        }

        /// <summary>
        /// Ends the standby loop on a win. The coroutine exits at its next check, not at once.
        /// </summary>
        private void StopStandbyAudio(object sender, BaseEventArg arg)
        {
            isVictoryOrQuit = true;
        }
        #endregion
    }
}
