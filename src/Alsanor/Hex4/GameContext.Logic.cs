/*
 * Runs the match flow for the game context as StrangeIoC commands: starting a match, enabling
 * input, pausing and resuming, handling a win, and deciding between turns whether to play
 * spreading, a boss action or a new move search. Commands talk to each other only by dispatching
 * signals, and BindGameCommands and BindCrossContextToGame map each signal to its command, so
 * these bindings must exist before the signals fire. Shared state lives in injected models such as
 * IRound, IGamePhases and IBoss, which several commands read and write. For example, PauseGame
 * stores the phase in round.pausedPhase, and the resume commands read it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using Facebook.Unity;
using calmefen.Base;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;
using Alsanor.Lambda.Storage;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Base for screen-flow commands such as HandleWin; SwitchToPhase only forwards to the injected
	/// phase machine, so subclasses change phase without touching IGamePhases directly.
	/// </summary>
	public abstract class HandleScreenFlow : Command {
		public const string GAME_SCREEN_ID = "Game";

		protected HandleScreenFlow () { }

		[Inject]
		public IGamePhases phases { get; set; }

		
		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }

		protected void SwitchToPhase (PhaseType type) {
			phases.Enter(type);
		}
	}

	public class HandleWin : HandleScreenFlow {
		public HandleWin () { }

		[Inject]
		public TurnEndSignal turnEndSignal { get; set; }
		
		[Inject]
		public StartLastHurrahSignal startLastHurrah { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }

		[Inject]
		public IUIState uiState { get; set; }
		/// <summary>
		/// Steps run in this order: fill the victory view with collected colour counts, dispatch
		/// the turn end, enter the Winning phase, start the last hurrah, set levelInfo.levelState
		/// to 1, then raise the GameWinArg event.
		/// </summary>
		public override void Execute () {
			// Reads each count by key from objectives.colors; an empty dictionary adds nothing to
			// the victory view.
			foreach (var color in objectives.colors.Keys) {
				uiState.victoryView.AddColorCount(color, objectives.colors[color]);
			}
			
			turnEndSignal.Dispatch();
			
			SwitchToPhase(PhaseType.Winning);
			startLastHurrah.Dispatch();
			uiState.levelInfo.levelState = 1;
			EventManagerExtensionsClass.InvokeEvent(this, new GamingEventArgs.GameWinArg ());
		}
	}

	public class InitInput : Command {
		public InitInput () { }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public AdvanceTutorialSignal advanceTutorial { get; set; }

		[Inject]
		public PrepareHintSignal prepareHint { get; set; }

		[Inject]
		public IDropping dropping { get; set; }

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		/// <summary>
		/// A round in Tutorial mode is only switched to Running here, so the tutorial is advanced
		/// only on calls where the mode was already something else.
		/// </summary>
		public override void Execute () {
			if (round.gameMode == GameMode.Tutorial) {
				round.gameMode = GameMode.Running;
			} else {
				advanceTutorial.Dispatch();
			}
			// if user has enough levels done, automatically charge companion
			if (companion.state == CompanionState.None && (levelList.currentLevelIndex >= 6)) {
				// Charging starts only from CompanionState.None; any other state is left alone.
				// Index 5 keeps None, while index 6 or above switches to Charging.
				companion.state = CompanionState.Charging;
			}
			
			// Spawning of drops and treasure and climber movement are switched on only after the
			// hint request is dispatched.
			prepareHint.Dispatch();
			dropping.shouldSpawn = true;
			dropping.shouldSpawnTreasure = true;
			climber.shouldClimb = true;
		}
	}

	public class PauseGame : Command {
		public PauseGame () { }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public IRound round { get; set; }

		/// <summary>
		/// The guard keeps a second pause from overwriting round.pausedPhase with Pausing, which
		/// would make the resume commands re-enter Pausing instead of the phase that was
		/// interrupted.
		/// </summary>
		public override void Execute () {
			if (phases.currentType != PhaseType.Pausing) {
				round.pausedPhase = phases.currentType;
				phases.Enter(PhaseType.Pausing);
			}
		}
	}

	/// <summary>
	/// Called between turns. It first lets spider and cream spreading play out, then lets the boss
	/// act, and only when neither happens does it refill and look for the player's next move.
	/// </summary>
	public class PrepareNextMove : Command {
		/// <summary>
		/// Countdown in seconds that holds back move preparation while spreading animations play;
		/// it is an instance field, so it only carries over to runs of this same command instance.
		/// </summary>
		private float viralSpreadingTime;
		
		public PrepareNextMove () { }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public ICreamSpread viralSpread { get; set; }

		[Inject]
		public RefillDropItemsSignal handleRefillDroppables { get; set; }

		[Inject]
		public HandleCreamSpreadingSignal handleViralSpreading { get; set; }

		[Inject]
		public HandleSpiderSpreadingSignal handleSpiderSpreading { get; set; }

		[Inject]
		public IFindPossibleMovesHelper findPossibleMovesHelper { get; set; }

		[Inject]
		public CheckForCreamSpreadingSignal checkForViralSpreading { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public InitInputSignal initInput { get; set; }

		[Inject]
		public CreatePossibleMovesSignal createPossibleMoves { get; set; }

		[Inject]
		public HandleLossSignal handleLoss { get; set; }

		[Inject]
		public RespawnMagnetsSignal respawnMagnets { get; set; }

		[Inject]
		public HandleSpawnClimberSignal handleSpawnClimber { get; set; }

		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public MoveBossSignal moveBoss { get; set; }

		[Inject]
		public ActivateBossActionSignal activateBossAction { get; set; }
		
		[Inject]
		public ActivateBossStunnedActionSignal activateBossStunnedAction { get; set; }

		[Inject]
		public CheckCreatePossibleMovesSignal checkCreatePossibleMoves { get; set; }

		[Inject]
		public RotateCannonsSignal rotateCannons { get; set; }
		
		[Inject]
		public TurnEndSignal turnEndSignal { get; set; }
		
		[Inject]
		public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }
		
		[Inject]
		public IItemHelper itemHelper { get; set; }
		
		[Inject]
		public ITimeTicker timeTicker { get; set; }

		/// <summary>
		/// shouldStop is set whenever a spreading step is dispatched, so that run never reaches the
		/// boss or move logic.
		/// </summary>
		public override void Execute () {
			var shouldStop = false;
			
			resetCompanionTargets.Dispatch();
			
			//for enabling some time between the spread steps animations
			if (viralSpreadingTime > 0) {
				// Example: spreading sets 0.5; with a delta of 0.2 the next runs see 0.3 and 0.1
				// and return, and the third run reaches -0.1 and goes on. The run that sets 0.5
				// does not subtract anything.
				viralSpreadingTime -= timeTicker.delta;
			}
			
			
				
			if (IsSpiderSpreading()) {
				viralSpreadingTime = 0.5f;
				handleSpiderSpreading.Dispatch();
				shouldStop = true;
				// The spider flag is cleared right after dispatch, so each request spreads once.
				// If IsSpiderSpreading finds no active spider, the flag stays set and the board is
				// scanned again on the next run.
				viralSpread.isSpiderSpreading = false;
			}
				
			// This command never resets isSpreading; while it stays true, every run dispatches
			// cream spreading again and returns early.
			if (viralSpread.isSpreading) {
				viralSpreadingTime = 0.5f;
				handleViralSpreading.Dispatch();
				shouldStop = true;
			}
			
			if (viralSpreadingTime > 0) {
				return;
			}

			if (shouldStop) {
				return;
			}
			
			// The stunned check comes first. ShouldExecuteBossAction is evaluated only when it
			// fails, which matters because that predicate can change boss.isWake. Once
			// executedAction is true, both predicates are false, so a later run falls through to
			// the refill branch.
			if (ShouldExecuteBossStunnedAction()) {
				boss.executedAction = true;
				activateBossStunnedAction.Dispatch(0);
				// Counts stunned actions; the dispatched argument is always 0 here.
				boss.hitNumInStunned++;
			} else if (ShouldExecuteBossAction()) {
				boss.executedAction = true;
				if (!String.IsNullOrEmpty(boss.currentBossData.pattern)) {
					// currentActionIndex must already be below pattern.Length. Letters 'A' to 'L'
					// map to action indices 0 to 11, 'X' dispatches -1 and 'M' moves the boss. Any
					// other character does nothing, but it still uses up the step.
					var index = boss.currentBossData.pattern[boss.currentActionIndex];
					if (index >= 'A' && index < 'M') {
						activateBossAction.Dispatch(index - 'A');
					} else if (index == 'X') {
						activateBossAction.Dispatch(-1);
					} else if (index == 'M') {
						moveBoss.Dispatch();
					}
					// Example: with pattern "ABM", successive boss turns dispatch action 0, then
					// action 1, then a move, and the index wraps from 2 back to 0. A null or empty
					// pattern skips this but still marks executedAction.
					boss.currentActionIndex = (boss.currentActionIndex + 1) % boss.currentBossData.pattern.Length;
				}
			} else {
				respawnMagnets.Dispatch();
				handleSpawnClimber.Dispatch();
				rotateCannons.Dispatch();
				PrepareMove();
			}
		}

		/// <summary>
		/// Returns true only when the spider flag is set and a spider factory sits on the Covers
		/// layer at an index that IsCoverConstrain does not exclude. The scan stops at the first
		/// match.
		/// </summary>
		private bool IsSpiderSpreading () {
			if (!viralSpread.isSpiderSpreading) {
				return false;
			}

			for (var i = 0; i < board.count; i++) {
				var item = board.GetItemAt(LayerId.Covers, i);
				if (item.HasComponent(CId.Factory) && !itemHelper.IsCoverConstrain(i)) {
					var factoryType = item.GetComponent<FactoryType>(CId.Factory);
					if (factoryType.type == FactoryType.SPIDER) {
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// All three conditions are needed: boss data present, no action yet this turn, and the
		/// boss stunned.
		/// </summary>
		private bool ShouldExecuteBossStunnedAction () {
			return boss.currentBossData != null && !boss.executedAction && boss.isStunned;
		}
		/// <summary>
		/// The boss acts only after a swap. The first time all conditions hold, the method wakes
		/// the boss and returns false, so that turn prepares the move normally and the boss acts on
		/// a later qualifying turn.
		/// </summary>
		private bool ShouldExecuteBossAction () {
			var result = boss.currentBossData != null && round.lastActionType == ActionType.Swap && !boss.executedAction && !boss.isStunned;
			if (result && !boss.isWake) {
				boss.isWake = true;
				return false;
			}

			return result;
		}
		
		/// <summary>
		/// Possible moves are searched after the drop refill is dispatched. The counted result is
		/// added to possibleMovesHistory only when round.createPossibleMove is set.
		/// </summary>
		private void PrepareMove () {
			handleRefillDroppables.Dispatch();
			var listOfPossibleMove = new List<PossibleMove>();

			findPossibleMovesHelper.Execute(listOfPossibleMove, board.allIndices, false, true);
			if (round.createPossibleMove) {
				roundStats.possibleMovesHistory.Add(listOfPossibleMove.Count);
			}

			// With no move found, move creation is requested and input stays off. Otherwise
			// cream-spreading checks run, input is enabled, the phase becomes TurnEndActions and
			// the turn end fires.
			if (listOfPossibleMove.Count == 0) {
				createPossibleMoves.Dispatch();
			} else {
				checkForViralSpreading.Dispatch();
				initInput.Dispatch();
				phases.Enter(PhaseType.TurnEndActions);
				turnEndSignal.Dispatch();
			}
		}
	}

	public class ResumeGame : Command {
		public ResumeGame () { }


		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }
		
		[Inject]
		public PostResumeGameSignal postResumeGame { get; set; }

		/// <summary>
		/// Resume is skipped for any PhaseType whose name contains "Last". The check compares the
		/// enum's string name, so renaming a phase changes whether it can be resumed.
		/// </summary>
		public override void Execute () {
			var stringPhase = gamePhases.currentType.ToString();
			if (!stringPhase.Contains("Last")) {

				// A pause that did not go through PauseGame can leave the phase at ReceivingInput;
				// in that case that phase is re-entered instead of the stored round.pausedPhase.
				if (gamePhases.currentType == PhaseType.ReceivingInput) {
					gamePhases.Enter(PhaseType.ReceivingInput);
				}
				else {
					gamePhases.Enter(round.pausedPhase);
				}

				postResumeGame.Dispatch();
			}

		}
	}

	public class ResumeGameSafely : Command {
		public ResumeGameSafely () { }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }

		[Inject]
		public PostResumeGameSignal postResumeGame { get; set; }

		/// <summary>
		/// Unlike ResumeGame, this acts only when the current phase is Pausing, so calling it while
		/// the game is running changes nothing.
		/// </summary>
		public override void Execute () {
			if (gamePhases.currentType == PhaseType.Pausing) {
				gamePhases.Enter(round.pausedPhase);
				postResumeGame.Dispatch();
			}
		}
	}

	public class StartGame : Command {
		public StartGame () { }

		[Inject]
		public InitInputSignal initInput { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public EnterReceivingInputSignal enterReceivingInput { get; set; }

		[Inject]
		public GameStartedSignal gameStarted { get; set; }

		[Inject]
		public AdvanceTutorialSignal advanceTutorial { get; set; }

		[Inject]
		public PassiveSkillModifyItemSignal passiveSkillModifyItem { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IScore score { get; set; }

		[Inject]
		public ILevel levelConfig { get; set; }

		[Inject]
		public IColors colors { get; set; }

		/// <summary>
		/// Retain keeps this pooled command alive after Execute returns, until
		/// OnDelayCheckTutorialCallBack calls Release. The order matters: the tutorial callback is
		/// registered before the input and phase signals fire, and the user's match time is saved
		/// before play starts.
		/// </summary>
		public override void Execute () {
			Retain();
			
			EventManagerExtensionsClass.AddEvent<GamingEventArgs.DelayCheckTutorialArg>(this, OnDelayCheckTutorialCallBack, false);
			user.lastMatchAt = ThreadSafe.Time.EpochTime();
			saveUser.Dispatch(false);
			InitUIAnimationObjective();
			enterReceivingInput.Dispatch();
			gameStarted.Dispatch();
			initInput.Dispatch();
		}
		
		private void InitUIAnimationObjective() {
			var progressList = CalcProgressInfo();
			var progress = round.progress;
		}
		
		/// <summary>
		/// Only one goal kind is reported, in priority order: a score goal, then a moves-over goal,
		/// then type and colour goals together. A level with none of these returns an empty list.
		/// </summary>
		private IList<ObjectiveProgress> CalcProgressInfo() {
			var list = new List<ObjectiveProgress>();
			if (levelConfig.minScoreWinningCondition > 0) {
				var progress = new ObjectiveProgress(score.amount, levelConfig.minScoreWinningCondition);
				progress.objectiveIcons.Add("score");
				list.Add(progress);
			} else if (levelConfig.movesOver) {
				var progress = new ObjectiveProgress(round.moves, levelConfig.maxMoves);
				progress.objectiveIcons.Add("movesOver");
				progress.isHideLabel = true;
				list.Add(progress);
			} else if (levelConfig.typeWinningConditions.Count > 0 || levelConfig.colorWinningConditions.Count > 0 ) {
				foreach (var item in levelConfig.typeWinningConditions) {
					var amount = objectives.GetTypeCount(item.Key);
					// The target adds round-specific extras to the configured amount; for example,
					// a configured 20 plus an extra 5 gives 25.
					var progressMax = item.Value + round.GetExtraWinningCondition(item.Key);
					var progress = new ObjectiveProgress(amount, progressMax, item.Key);
					list.Add(progress);
				}
				foreach (var item in levelConfig.colorWinningConditions) {
					var amount = objectives.GetColorCount(item.colors);
					var progressMax = item.amount;
					var progress = new ObjectiveProgress(amount, progressMax, item.colors, colors);
					list.Add(progress);
				}
			}
			return list;
		}

		/// <summary>
		/// Runs once, on the delayed tutorial check. It removes every event this command
		/// registered, advances the tutorial and releases the command retained in Execute.
		/// </summary>
		public void OnDelayCheckTutorialCallBack(object sender, BaseEventArg arg) {
			EventManagerExtensionsClass.RemoveAllEvent(this);
			advanceTutorial.Dispatch();
			Release();
		}
	}

	/// <summary>
	/// Bind game cross context signals.
	/// </summary>
	public class BindCrossContextToGame : Command {
		public BindCrossContextToGame () { }

		[Inject]
		public ICrossContextSignalCache crossContextSignalCache { get; set; }

		/// <summary>
		/// These signals are also cached in crossContextSignalCache, unlike the ones bound in
		/// BindGameCommands. StartLastHurrahSignal, which HandleWin dispatches, is bound here to
		/// LastHurrahHandleItemPlacing.
		/// </summary>
		public override void Execute () {
			BindCommand<StartGameSignal, StartGame>();
			BindCommand<ResumeGameSignal, ResumeGame>();
			BindCommand<ResumeGameSafelySignal, ResumeGameSafely>();
			BindCommand<CancelGameSignal, CancelGame>();
			BindCommand<RemoveGameSignal, RemoveGame>();
			BindCommand<PauseGameSignal, PauseGame>();
			BindCommand<AddMovesSignal, AddMoves>();
			BindCommand<ClearFinishedClimbersSignal, ClearFinishedClimbers>();
			BindCommand<StartLastHurrahSignal, LastHurrahHandleItemPlacing>();
			BindCommand<CalculateObjectiveHitpointsSignal, CalculateObjectiveHitpoints>();
		}

		/// <summary>
		/// Binds the command as Pooled and Weak, then resolves the signal instance from the
		/// injection binder and adds it to the shared cache list. Running this twice adds the same
		/// signal to the list twice.
		/// </summary>
		private void BindCommand<TSignal, TCommand>() where TSignal : BaseSignal where TCommand : Command {
			commandBinder.Bind<TSignal>().To<TCommand>().Pooled().Weak();
			BaseSignal signal = injectionBinder.GetInstance<TSignal>();
			crossContextSignalCache.signals.Add(signal);
		}
	}

	/// <summary>
	/// Bind all game commands.
	/// </summary>
	public class BindGameCommands : Command {
		public BindGameCommands () { }

		/// <summary>
		/// Each group only adds bindings, so running the groups in a different order gives the same
		/// result.
		/// </summary>
		public override void Execute () {
			BindGeneralCommands();
			BindInitItemCommands();
			BindPhaseCommands();
			BindBoardCommands();
			BindScoreCommands();
			BindFlowCommands();
			BindCompanionCommands();
			BindLastHurrahCommands();
			BindBoostCommands();
			BindPassiveSkillCommands();
		}

		private void BindGeneralCommands () {
			this.Bind<MediateViewSignal>().To<MediateView>().Pooled();
			this.Bind<UnbindCrossContextSignal>().To<UnbindCrossContext>().Pooled();
			this.Bind<SerializeBoardSignal>().To<SerializeBoard>().Pooled();
			this.Bind<AdvanceTutorialSignal>().To<AdvanceTutorial>().Pooled();
			this.Bind<UpdateRoundStatsSignal>().To<UpdatedRoundStats>().Pooled();
		}

		private void BindInitItemCommands () {
			this.Bind<AddTouchesSignal>().To<AddTouches>().Pooled();
			this.Bind<InitItemSignal>().To<InitItem>().Pooled();
			this.Bind<PrepareHintSignal>().To<PrepareHint>().Pooled();
			this.Bind<ResetItemSignal>().To<ResetItem>().Pooled();
		}

		private void BindPhaseCommands () {
			this.Bind<EnterReceivingInputSignal>().To<EnterReceivingInput>().Pooled();
			this.Bind<EnterSwitcherSystemSignal>().To<EnterSwitcherSystem>().Pooled();
			this.Bind<UpdatePipeMoveSignal>().To<UpdatePipeMove>().Pooled();
			this.Bind<EnterRenderResultSignal>().To<EnterRenderResult>().Pooled();
			// TurnEndSignal is dispatched both by HandleWin and by PrepareNextMove's PrepareMove,
			// so both paths run TurnEndCommand.
			this.Bind<TurnEndSignal>().To<TurnEndCommand>().Pooled();
			this.Bind<EnterScoringSignal>().To<EnterScoring>().Pooled();
			this.Bind<EnterHandleItemsSignal>().To<EnterHandleItems>().Pooled();
			this.Bind<EnterRenderDissolvingSignal>().To<EnterDissolving>().Pooled();
			this.Bind<EnterCleanUpSignal>().To<EnterCleaningUp>().Pooled();
			this.Bind<EnterRenderRefillingSignal>().To<EnterRenderRefilling>().Pooled();
			this.Bind<EnterAutoMergeSignal>().To<EnterAutoMerge>().Pooled();
		}

		private void BindBoardCommands () {
			// Two commands are bound to one signal, so the single refill dispatch in PrepareMove
			// runs both RefillDropItems and RefillTreasureDropItems.
			this.Bind<RefillDropItemsSignal>().To<RefillDropItems>().To<RefillTreasureDropItems>().Pooled();
			this.Bind<AddNewItemStackSignal>().To<AddNewItemStack>().Pooled();
			this.Bind<InitBoardItemStackSignal>().To<InitBoardItemStack>().Pooled();
			this.Bind<HandleTapInputSignal>().To<HandleTapInput>().Pooled();
			this.Bind<HandleDragInputSignal>().To<HandleDragInput>().Pooled();
			this.Bind<SetSelectionSignal>().To<SetSelection>().Pooled();
			this.Bind<MoveItemToSignal>().To<MoveItemTo>().Pooled();
			this.Bind<DelayMoveItemToSignal>().To<DelayMoveItemTo>().Pooled();
			this.Bind<CreatePossibleMovesSignal>().To<CreatePossibleMoves>().Pooled();
			this.Bind<HitItemSignal>().To<HitItem>().Pooled();
			this.Bind<ActivateBossActionSignal>().To<ActivateBossAction>().Pooled();
			this.Bind<ActivateBossStunnedActionSignal>().To<ActivateBossStunnedAction>().Pooled();
			this.Bind<FindSolvableColorsSignal>().To<FindSolvableColors>().Pooled();
			this.Bind<RevertSwappingSignal>().To<RevertSwapping>().Pooled();
			// As with the refill signal, one RefillGemSignal dispatch runs RefillGem and
			// CleanUpLeakedComponents together.
			this.Bind<RefillGemSignal>().To<RefillGem>().To<CleanUpLeakedComponents>().Pooled();
			this.Bind<PrepareNextMoveSignal>().To<PrepareNextMove>().Pooled();
			this.Bind<HandleCreamSpreadingSignal>().To<HandleCreamSpreading>().Pooled();
			this.Bind<HandleSpiderSpreadingSignal>().To<HandleSpiderSpreading>().Pooled();
			this.Bind<HandleSpawnClimberSignal>().To<HandleSpawnClimber>().Pooled();
			this.Bind<CheckClimberColorsSignal>().To<CheckClimberColors>().Pooled();
			this.Bind<CheckCreatePossibleMovesSignal>().To<CheckCreatePossibleMoves>().Pooled();
			this.Bind<CheckForCreamSpreadingSignal>().To<CheckForCreamSpreading>().Pooled();
			// The signal and command names differ: PrepareNextMove's respawnMagnets dispatch
			// executes ReactivateMagnets.
			this.Bind<RespawnMagnetsSignal>().To<ReactivateMagnets>().Pooled();
			this.Bind<ShowLightningBoltEffectSignal>().To<ShowLightningBoltEffect>().Pooled();
			this.Bind<SpawnItemOnColorsSignal>().To<SpawnItemOnColors>().Pooled();
			this.Bind<MoveBossSignal>().To<MoveBoss>().Pooled();
			this.Bind<HandleMagnetoAnimationDoneSignal>().To<HandleMagnetoAnimationDone>().Pooled();
			this.Bind<RotateCannonsSignal>().To<RotateCannons>().Pooled();
			this.Bind<SpawnItemSignal>().To<SpawnItem>().Pooled();
			this.Bind<CustomSpawnItemSignal>().To<CustomSpawnItem>().Pooled();
		}

		private void BindScoreCommands () {
			this.Bind<AddScoreTextsSignal>().To<AddScoreTexts>().Pooled();
		}

		private void BindFlowCommands () {
			this.Bind<HandleWinSignal>().To<HandleWin>().Pooled();
			this.Bind<HandleLossSignal>().To<HandleLoss>().Pooled();
			this.Bind<HandleLastHurrahFinishedSignal>().To<HandleLastHurrahFinished>().Pooled();
			// InitInputSignal is dispatched by both StartGame and PrepareNextMove, so InitInput
			// runs at match start and after each move that finds a possible next move.
			this.Bind<InitInputSignal>().To<InitInput>().Pooled();
		}

		private void BindCompanionCommands () {
			this.Bind<SetNewCompanionColorSignal>().To<SetNewCompanionColor>().Pooled();
			this.Bind<MarkCompanionTargetsSignal>().To<MarkCompanionTargets>().Pooled();
			this.Bind<ResetCompanionTargetsSignal>().To<ResetCompanionTargets>().Pooled();
		}

		private void BindLastHurrahCommands () {
			this.Bind<HandleLastHurrahPhaseSignal>().To<HandleLastHurrahPhase>().Pooled();
			this.Bind<LastHurrahHandleItemPlacingSignal>().To<LastHurrahHandleItemPlacing>().Pooled();
		}

		private void BindBoostCommands () {
			this.Bind<ActivateTileClearBoostSignal>().To<ActivateTileClearBoost>().Pooled();
			this.Bind<HandleTileClearBoostSignal>().To<HandleTileClearBoost>().Pooled();
			this.Bind<AcceptTileClearBoostSignal>().To<AcceptTileClearBoost>().Pooled();

			this.Bind<HandleHailstormBoostSignal>().To<HandleHailstormBoost>().Pooled();
			this.Bind<AcceptHailstormBoostSignal>().To<AcceptHailstormBoost>().Pooled();

			this.Bind<ActivateItemSwapBoostSignal>().To<ActivateItemSwapBoost>().Pooled();
			this.Bind<HandleItemSwapBoostSignal>().To<HandleItemSwapBoost>().Pooled();
			this.Bind<AcceptItemSwapBoostSignal>().To<AcceptItemSwapBoost>().Pooled();

			this.Bind<HandleGemSortBoostSignal>().To<HandleGemSortBoost>().Pooled();

			this.Bind<ActivateBoostWithoutInputSignal>().To<ActivateBoostWithoutInput>().Pooled();
			this.Bind<ResetBoostSelectionSignal>().To<ResetBoostSelection>().Pooled();

			// companion input boosting
			this.Bind<ActivateBoostCompanionTypeSignal>().To<ActivateBoostCompanionType>().Pooled();
			this.Bind<HandleCompanionTypeBoostSignal>().To<HandleCompanionTypeBoost>().Pooled();
			this.Bind<AcceptCompanionTypeBoostSignal>().To<AcceptCompanionTypeBoost>().Pooled();
			this.Bind<AcceptActivateRocketBoostSignal>().To<AcceptActivateRocketBoost>().Pooled();

			// Companion Ability Signals
			this.Bind<BoostMarkCompanionTargetsSignal>().To<BoostMarkCompanionTargets>().Pooled();
			this.Bind<BoostActivateBombSignal>().To<BoostActivateBombCompanion>().Pooled();
			this.Bind<BoostActivateCannonRSignal>().To<BoostActivateCannonCompanion_R>().Pooled();
			this.Bind<BoostActivateCrossLineSignal>().To<BoostActivateCrossLineCompanion>().Pooled();
			this.Bind<BoostActivateDoubleBombSignal>().To<BoostActivateDoubleBombCompanion>().Pooled();
			this.Bind<BoostActivateForceBombSignal>().To<BoostActivateForceBombCompanion>().Pooled();
			this.Bind<BoostActivateForceRowBulletSignal>().To<BoostActivateForceRowBulletCompanion>().Pooled();
			this.Bind<BoostActivateLineSignal>().To<BoostActivateLineCompanion>().Pooled();
			this.Bind<BoostReplaceBombSignal>().To<BoostReplaceBombCompanion>().Pooled();
			this.Bind<BoostReplaceClimberSignal>().To<BoostReplaceClimberCompanion>().Pooled();
			this.Bind<BoostReplaceCrossLineSignal>().To<BoostReplaceCrossLineCompanion>().Pooled();
			this.Bind<BoostReplaceDoubleBombSignal>().To<BoostReplaceDoubleBombCompanion>().Pooled();
			this.Bind<BoostReplaceLineSignal>().To<BoostReplaceLineCompanion>().Pooled();
			this.Bind<BoostReplaceRainBombSignal>().To<BoostReplaceRainBombCompanion>().Pooled();
			this.Bind<BoostReplaceRainBombRSignal>().To<BoostReplaceRainBombCompanion_R>().Pooled();
			this.Bind<BoostReplaceTriLineSignal>().To<BoostReplaceTriLineCompanion>().Pooled();
			this.Bind<BoostDissolveDirtSignal>().To<BoostDissolveDirtCompanion>().Pooled();
			this.Bind<BoostDissolveCreamSignal>().To<BoostDissolveCreamCompanion>().Pooled();
			this.Bind<BoostActivateCannonSignal>().To<BoostActivateCannonCompanion>().Pooled();
			this.Bind<BoostActivateAllBombSignal>().To<BoostActivateAllBobmCompanion>().Pooled();
			this.Bind<BoostDissolveCageSignal>().To<BoostDissolveCageCompanion>().Pooled();
			this.Bind<BoostChangeAllColorSignal>().To<BoostChangeAllColorCompanion>().Pooled();
			this.Bind<BoostChangeColorSignal>().To<BoostColorChangerCompanion>().Pooled();
			this.Bind<BoostInstaBombSignal>().To<BoostActivateInstaBombCompanion>().Pooled();
			this.Bind<BoostActivateBombClassicSignal>().To<BoostActivateBombClassicCompanion>().Pooled();
			this.Bind<BoostActivateStarDroidSignal>().To<BoostActivateStarDroidCompanion>().Pooled();
			this.Bind<BoostActivateMatchoSignal>().To<BoostActivateMatchoCompanion>().Pooled();
			this.Bind<BoostActivateMagnetoSignal>().To<BoostActivateMagnetoCompanion>().Pooled();
			this.Bind<BoostActivateSnakeSignal>().To<BoostActivateSnakeCompanion>().Pooled();
			this.Bind<BoostCompanionChargeSignal>().To<BoostActivateCompanionCharge>().Pooled();
			this.Bind<ActivateCompanionSignal>().To<ReplaceSkillBombCompanion>().Pooled();
		}

		private void BindPassiveSkillCommands () {
			this.Bind<PassiveSkillModifyItemSignal>().To<PassiveSkillModifyItem>().Pooled();
		}

		/// <summary>
		/// Shortcut for commandBinder.Bind; bindings made through it are Pooled where the caller
		/// says so, and none are marked Weak, unlike BindCrossContextToGame.BindCommand.
		/// </summary>
		private ICommandBinding Bind<T> () {
			return commandBinder.Bind<T>();
		}
	}

	/// <summary>
	/// Bind game mediators.
	/// </summary>
	public class BindGameMediators : Command {
		public BindGameMediators () { }

		public override void Execute () {
		}
	}
}
