/*
 * Tests level play and provides the static helpers InLevelViewTests imports. Enter starts the
 * program, fixes the random seed, runs an optional callback, then StartLevel raises StartLevelArg
 * and runs two frames. Game<T> resolves services from the injection binder of the "Game"-tagged
 * context view, so it always reaches the current level's instances, for example a new board after
 * a restart. Drag raises the same start, drag and end events as board input, and AMove supplies a
 * move that makes a line. Host.Run advances frames, which the tests count at 60 a second.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using Hex4.Example;
using Spine.Unity;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// Level play: entering a level from the level start screen, turns, pause, quit and retry, win, loss,
    /// bought moves, props and the companion.
    /// </summary>
    public class LevelPlayTests
    {
        /// <summary>
        /// Starts the program and enters a level with StartLevelArg, as the start mediator raises it after
        /// the level start screen; the start mediator hands the start items to the game mediator.
        /// </summary>
        internal static void Enter(int level, System.Action before = null, params int[] items)
        {
            Program.Start();
            // UnityEngine.Random is seeded before the callback and the level build, so boards,
            // hints and random effects repeat from run to run.
            Random.InitState(7);
            before?.Invoke();
            StartLevel(level, items);
        }

        internal static void StartLevel(int level, params int[] items)
        {
            // The level service's index is set before the event, because other tests read
            // currentLevelIndex while the level is running.
            ModelInstance.Instance.levelListService.currentLevelIndex = level;
            Program.Raise(new UIEventArgs.StartLevelArg { currentLevelIndex = level, itemIDs = items.ToList() });
            // Two frames let the start event build the board and open the level views.
            Host.Run(2);
        }

        internal static T Game<T>()
        {
            // This works only while a level's game object exists. Tests that leave the level query
            // the tag directly and expect null instead.
            var view = GameObject.FindGameObjectWithTag("Game").GetComponent<GameContextView>();
            // The context is cast to CrossContext to reach its injection binder, which returns the
            // instance bound to T.
            return ((CrossContext)view.context).injectionBinder.GetInstance<T>();
        }

        /// <summary>
        /// Reads the entity in the items layer at a board cell index.
        /// </summary>
        internal static Entity Item(int index) => Game<IBoard>().GetItemAt(LayerId.Items, index);

        internal static ItemTypeId TypeOf(Entity e) => e.GetComponent<ItemType>(CId.ItemType).id;

        internal static PhaseType Phase => Game<IGamePhases>().currentType;

        internal static T View<T>() where T : MonoBehaviour => UIManager.GetUIComponent<T>();

        /// <summary>
        /// Reads track 0; the null-conditional yields null when nothing plays. Tests compare the
        /// string with animation names.
        /// </summary>
        internal static string Current(SkeletonGraphic spine) => spine.AnimationState.GetCurrent(0)?.ToString();

        /// <summary>
        /// After the start lock, reaches the level's score with one move; the moves left go off and the victory view opens.
        /// </summary>
        internal static VictoryView_UGUI Win()
        {
            // 185 frames pass the start lock. Adding the level's minimum winning score means the
            // next move meets the goal.
            Host.Run(185);
            Game<IScore>().AddScore(Game<ILevel>().minScoreWinningCondition, 0);
            Drag(AMove());
            // 300 frames cover the remaining moves going off as bombs and the victory view
            // opening.
            Host.Run(300);
            return View<VictoryView_UGUI>();
        }

        [Fact]
        public void EnteringALevelBuildsItsBoardFromTheLevelCodesAndStartsTheGame()
        {
            var saves = new List<bool>();
            Enter(20, () => {
                // A boss name is damaged before the level loads; the test later checks that it was
                // repaired to "Fish Boss".
                Program.Get<ILevelList>().levels[0].bossName = "nobody";
                Program.Get<SaveUserSignal>().AddListener(saves.Add);
            });
            var board = Game<IBoard>();
            // Row by row, the item codes "*-+G=d!", "|:*UWob", "srSZBhR", "cnCKgQi", "Tfey$%w", "M￥EV***".
            var expected = new[] { ItemTypeId.NormalGem, ItemTypeId.WindowGem, ItemTypeId.BlockingGem, ItemTypeId.Glue, ItemTypeId.Layered,
                ItemTypeId.Dirt, ItemTypeId.Drop1, ItemTypeId.Drop2, ItemTypeId.Drop3, ItemTypeId.NormalGem, ItemTypeId.Bricks,
                ItemTypeId.CreamFactory, ItemTypeId.Empty, ItemTypeId.RoundBomb, ItemTypeId.LineBomb, ItemTypeId.Rainbow, ItemTypeId.StarBomb,
                ItemTypeId.TriLineBomb, ItemTypeId.DoubleRoundBomb, ItemTypeId.TriRoundBomb, ItemTypeId.DoubleRainbow, ItemTypeId.Climber,
                ItemTypeId.Snake, ItemTypeId.Cannon, ItemTypeId.Cannon, ItemTypeId.CannonGem, ItemTypeId.QuestionGem, ItemTypeId.Ican,
                ItemTypeId.Stone, ItemTypeId.Cleaner, ItemTypeId.Cleaner, ItemTypeId.Key, ItemTypeId.Boss, ItemTypeId.BossPart, ItemTypeId.Wheel,
                ItemTypeId.EventDrop1, ItemTypeId.TreasureBox, ItemTypeId.TreasureBoxPart, ItemTypeId.Cream };
            // The first 39 cells are compared in index order against the level codes listed above.
            Assert.Equal(expected, Enumerable.Range(0, expected.Length).Select(i => TypeOf(Item(i))));
            // Cell 38, a Cream item, carries exactly one Idle event.
            Assert.Single(Item(38).GetComponent<ItemEvents>(CId.ItemEvents).events, e => e.id == ItemEventId.Idle);
            Assert.True(Item(0).HasComponent(CId.ItemColor));
            // Cell 34, a Wheel, starts with 6 hitpoints.
            Assert.Equal(6, Item(34).GetComponent<Hitpoints>(CId.Hitpoints).amount);
            // A cover on its cell; the last cell has no field, so it is out of play with a blocking item.
            Assert.Equal(ItemTypeId.Cover, TypeOf(board.GetItemAt(LayerId.Covers, 49)));
            Assert.Equal(ItemTypeId.Empty, TypeOf(board.GetItemAt(LayerId.Fields, 62)));
            Assert.Equal(ItemTypeId.BlockingGem, TypeOf(Item(62)));
            // allIndices holds 62 cells; the normal-gem index list must match a count of normal
            // gems over those cells.
            Assert.Equal(62, board.allIndices.Count);
            Assert.Equal(Count(ItemTypeId.NormalGem), board.allNormalGemIndices.Count);
            // Each item's view is a child of the board view named after the entity's creation
            // index.
            Assert.NotNull(GameMediator_UGUI.Instance.boardView.transform.Find(Item(0).creationIndex.ToString()));

            // The objectives come from the level; a bad boss and spawning set were repaired.
            var objectives = Game<IObjectives>();
            Assert.Equal(2500, objectives.levelObjectives.Single().target);
            Assert.Equal("score", objectives.levelObjectives[0].objectiveIcons.Single());
            Assert.Equal("objective_score", objectives.description.value);
            Assert.Equal("Fish Boss", Program.Get<ILevelList>().levels[0].bossName);

            // StartGame saved the match time to the server, went to input and locked the board for 3 s.
            Assert.InRange(ModelInstance.Instance.user.lastMatchAt, Alsanor.ThreadSafe.Time.EpochTime() - 5, Alsanor.ThreadSafe.Time.EpochTime());
            Assert.Contains(false, saves);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.Equal(35, Game<IRound>().maxMoves);
            Assert.NotNull(View<GameHudView_UGUI>());
            // Recorded after entering, so only the check raised when the lock ends is counted.
            var tutorialChecks = Program.Record<GamingEventArgs.DelayCheckTutorialArg>();
            Assert.False(GameMediator_UGUI.Instance.boardView.acceptingInput);
            Assert.True(BlockInput.Instance.isLocked);
            // Once the lock's frames pass, the board accepts input, BlockInput unlocks, and one
            // delayed tutorial check is raised.
            Host.Run(185);
            Assert.True(GameMediator_UGUI.Instance.boardView.acceptingInput);
            Assert.False(BlockInput.Instance.isLocked);
            Assert.Single(tutorialChecks);
            Program.NoExceptions();
        }

        [Fact]
        public void TypeAndColourGoalsBecomeTheLevelsObjectives()
        {
            Enter(6);
            var objectives = Game<IObjectives>().levelObjectives;
            Assert.Equal(new[] { 3, 5 }, objectives.Select(o => o.target));
            Assert.Equal(new[] { "Dirt" }, objectives[0].objectiveIcons);
            Assert.Equal(new[] { "Color1", "Color2" }, objectives[1].objectiveIcons);
            Assert.Equal("objective_clear", Game<IObjectives>().description.value);
            Program.NoExceptions();
        }

        /// <summary>
        /// Takes the first possible move that is not always swappable. LINQ's First throws when no
        /// such move exists, which a test relying on a move would then report.
        /// </summary>
        internal static PossibleMove AMove() => MatchRules.PossibleMoves(Game<IBoard>(), Game<IBoard>().allIndices, false).First(m => !m.isAlwaysSwappable);

        internal static void Drag(PossibleMove m)
        {
            // The three events are raised in the order board input sends them, each carrying the
            // move's origin and target.
            Program.Raise(new GamingEventArgs.BoardDragStartEventArg { startIndex = m.move.origin });
            Program.Raise(new GamingEventArgs.BoardDragEventArg { startIndex = m.move.origin, endIndex = m.move.target });
            Program.Raise(new GamingEventArgs.BoardDragEndEventArg { startIndex = m.move.origin, endIndex = m.move.target });
        }

        /// <summary>
        /// Counts cells of a type over allIndices, reading each item through the current board.
        /// </summary>
        static int Count(ItemTypeId type) => Game<IBoard>().allIndices.Count(i => TypeOf(Item(i)) == type);

        [Fact]
        public void ATurnSwapsScoresSpreadsCreamAndHintsTheNextMove()
        {
            Enter(20);
            Host.Run(185);
            var hint = Game<IHint>();
            // The hint marks two items with a Hint event delayed 3. It suggests an
            // always-swappable move while another bomb stays on standby.
            Assert.Equal(2, hint.hintedItems.Count);
            Assert.All(hint.hintedItems, e => Assert.Contains(e.GetComponent<ItemEvents>(CId.ItemEvents).events, ev => ev.id == ItemEventId.Hint && ev.delay == 3));
            Assert.True(hint.suggestedMove.isAlwaysSwappable);
            Assert.Contains(Game<IBoard>().allIndices.Select(Item), e => !hint.hintedItems.Contains(e) && BombMergeConstants.IsBomb(TypeOf(e))
                && e.GetComponent<ItemEvents>(CId.ItemEvents).events.Any(ev => ev.id == ItemEventId.Bomb_Standby));

            // A swap that makes no line goes back and uses no move.
            var board = Game<IBoard>();
            var moves = MatchRules.PossibleMoves(board, board.allIndices, false);
            // Finds a normal gem whose direction-3 neighbour exists and is also a normal gem, with
            // no possible move between them, so the swap makes no line.
            int a = board.allIndices.First(i => board.GetNeighbor(i, 3) >= 0 && TypeOf(Item(i)) == ItemTypeId.NormalGem && TypeOf(Item(board.GetNeighbor(i, 3))) == ItemTypeId.NormalGem
                && !moves.Any(m => m.move.origin == i && m.move.target == board.GetNeighbor(i, 3)));
            var before = new[] { Item(a), Item(board.GetNeighbor(a, 3)) };
            Drag(new PossibleMove { move = new Move { origin = a, target = board.GetNeighbor(a, 3) } });
            // The failed swap leaves both items where they were and uses no move.
            Assert.Equal(before, new[] { Item(a), Item(board.GetNeighbor(a, 3)) });
            Assert.Equal(0, Game<IRound>().moves);

            // A drag: the move is used, the line scores, the board refills and input comes back with a new hint.
            Drag(AMove());
            Assert.Equal(1, Game<IRound>().moves);
            // A line is at least three gems, so the score is at least three gem scores.
            Assert.True(Game<IScore>().amount >= 3 * ItemFactory.GEM_SCORE);
            Host.Run(2);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.Single(Game<IRoundStats>().possibleMovesHistory);
            Assert.Equal(2, hint.hintedItems.Count);
            // Cream is set to spread on the following turn.
            Assert.True(Game<ICreamSpread>().isSpreading);

            // Two taps: the cream spreads first, the move is prepared half a second later.
            int cream = Count(ItemTypeId.Cream);
            var move = AMove();
            Program.Raise(new GamingEventArgs.BoardTapEventArg { index = move.move.origin });
            Program.Raise(new GamingEventArgs.BoardTapEventArg { index = move.move.target });
            // Two taps on neighbouring cells make the move, so moves rises to 2 at once.
            Assert.Equal(2, Game<IRound>().moves);
            Host.Run(10);
            // After 10 frames one more cream item exists while the board is still refilling.
            Assert.Equal(cream + 1, Count(ItemTypeId.Cream));
            Assert.Equal(PhaseType.RenderRefilling, Phase);
            Host.Run(30);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            // Each completed turn adds one entry to the possible-moves history.
            Assert.Equal(2, Game<IRoundStats>().possibleMovesHistory.Count);
            Program.NoExceptions();
        }

        [Fact]
        public void TheBossWakesOnTheFirstSwapThenPlaysItsPatternOneStepPerTurn()
        {
            Enter(10);
            Host.Run(185);
            var actions = new List<string>();
            // Boss actions and boss moves are logged in one list in order.
            Game<ActivateBossActionSignal>().AddListener(a => actions.Add(a.ToString()));
            Game<MoveBossSignal>().AddListener(() => actions.Add("M"));
            for (int turn = 0; turn < 5; turn++) {
                Drag(AMove());
                Host.Run(3);
                Assert.Equal(PhaseType.ReceivingInput, Phase);
            }
            // Pattern "CXM": C is action 2, X is -1, M moves the boss, and it wraps.
            Assert.Equal(new[] { "2", "-1", "M", "2" }, actions);
            Assert.True(Game<IBoss>().isWake);
            // The boss goal is the boss's hitpoints.
            Assert.Equal(15, Game<IObjectives>().levelObjectives.Single().target);
            Assert.Equal("objective_boss", Game<IObjectives>().description.value);
            Program.NoExceptions();
        }

        [Fact]
        public void WithNoMoveLeftTheBoardIsReshuffledAndTheTurnDoesNotEnd()
        {
            Enter(1);
            Host.Run(185);
            int reshuffles = 0;
            // Counts dispatches of the possible-moves signal; turning every cell to stone leaves
            // no move, so at least two dispatches show a reshuffle.
            Game<CreatePossibleMovesSignal>().AddListener(() => reshuffles++);
            Drag(AMove());
            foreach (var i in Game<IBoard>().allIndices) {
                Game<IItemFactory>().InitStone(Item(i), i);
            }
            Host.Run(3);
            Assert.True(reshuffles >= 2);
            // The turn does not end: the phase stays in refilling, and no history entry records a
            // positive move count.
            Assert.Equal(PhaseType.RenderRefilling, Phase);
            Assert.DoesNotContain(Game<IRoundStats>().possibleMovesHistory, n => n > 0);
            Program.NoExceptions();
        }

        [Fact]
        public void PauseResumeAndRestart()
        {
            Enter(1);
            Host.Run(185);
            Program.Raise(new GamingEventArgs.GamePauseArg());
            // The second pause must not overwrite pausedPhase with Pausing, or resuming would
            // return to the pause itself.
            Program.Raise(new GamingEventArgs.GamePauseArg());
            Assert.Equal(PhaseType.Pausing, Phase);
            Assert.Equal(PhaseType.ReceivingInput, Game<IRound>().pausedPhase);
            // With energy storage marked complete, resuming shows the skill-ready marker.
            View<GameSkillView_UGUI>()._isEnergStorageComplete = true;
            Program.Raise(new GamingEventArgs.GamePauseResumeGoOnArg());
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.True(View<GameSkillView_UGUI>().skillReady.activeSelf);

            // Resuming safely does nothing outside a pause.
            Game<IGamePhases>().Enter(PhaseType.RenderRefilling);
            Game<ResumeGameSafelySignal>().Dispatch();
            Assert.Equal(PhaseType.RenderRefilling, Phase);
            Host.Run(2);
            Program.Raise(new GamingEventArgs.GamePauseArg());
            Game<ResumeGameSafelySignal>().Dispatch();
            Assert.Equal(PhaseType.ReceivingInput, Phase);

            // A restart removes the game and enters the same level afresh.
            Drag(AMove());
            var oldBoard = Game<IBoard>();
            // The restart builds a new game context: a new board, the mediator pointing at it,
            // moves back to 0, and one context view.
            Game<RestartLevelSignal>().Dispatch(HandleScreenFlow.GAME_SCREEN_ID);
            Host.Run(2);
            Assert.NotSame(oldBoard, Game<IBoard>());
            Assert.Same(Game<IBoard>(), GameMediator_UGUI.Instance.board);
            Assert.Equal(0, Game<IRound>().moves);
            Assert.Single(Object.FindObjectsOfType<GameContextView>());
            Program.NoExceptions();
        }

        [Fact]
        public void QuittingSendsTheLevelLogAndGoesBackToTheMapRetryingOpensTheLevelAgain()
        {
            Enter(2);
            Host.Run(185);
            // Cast to the concrete service to read its sentLogs.
            var server = (Pitaya.Services.PitayaService)ModelInstance.Instance.pitayaService;
            var returned = Program.Record<GameDataEventArgs.ReturnAllProp>();
            Program.Raise(new GamingEventArgs.QuitLevelArg { isAutoStartNextLevel = true });
            var log = server.sentLogs.Last();
            Assert.Equal("level_info", log.Key);
            // The log's first value is the level number as text.
            Assert.Equal("2", log.Value[0]);
            // After one slot per prop: revives 0, levelState 2 (no first score), stars 0.
            Assert.Equal(new object[] { 0, 2, 0 }, log.Value.Skip(9).Take(3));
            // The UI state's levelState is reset to 0 after the quit, while the sent log carries
            // 2.
            Assert.Equal(0, ModelInstance.Instance.uiState.levelInfo.levelState);
            Assert.Single(returned);
            Assert.NotNull(View<MapScreenView_UGUI>());
            Assert.NotNull(View<MapScreenTopView_UGUI>());
            Assert.Null(View<GameHudView_UGUI>());
            Assert.Null(View<GameSkillView_UGUI>());
            // With isAutoStartNextLevel the current level moves from 2 to 3.
            Assert.Equal(3, ModelInstance.Instance.levelListService.currentLevelIndex);
            // The map shows at once; the game object goes and the start screen opens after 40
            // frames.
            Host.Run(40);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.NotNull(View<MapLevelStartView_UGUI>());

            UIManager.CloseUI<MapLevelStartView_UGUI>();
            StartLevel(2);
            Host.Run(185);
            // A restart from inside the level takes the same path as quitting: the map, then the
            // start screen.
            Program.Raise(new GamingEventArgs.RestartGameArg());
            Assert.Null(View<GameHudView_UGUI>());
            Assert.NotNull(View<MapScreenView_UGUI>());
            Host.Run(40);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.NotNull(View<MapLevelStartView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void WinningTurnsTheMovesLeftIntoBombsThenRecordsTheLevel()
        {
            // Energy 3 before entering, so entering takes one and the first clear must bring the
            // total back to 3.
            Enter(1, () => ModelInstance.Instance.user.energy = 3);
            Host.Run(185);
            var wins = new List<Dictionary<ColorId, int>>();
            // Takes a copy of the colour counts at the moment of the win, to compare with what the
            // victory view stored.
            calmefen.Base.EventManager.AddEvent<GamingEventArgs.GameWinArg>(wins, (o, a) => wins.Add(new Dictionary<ColorId, int>(Game<IObjectives>().colors)));
            var refreshes = Program.Record<GameDataEventArgs.AchievementDataRefresh>();
            var saves = Program.Record<GameDataEventArgs.AchievementSaveArg>();
            // Adding 600 points lets the next move meet level 1's score goal.
            Game<IScore>().AddScore(600, 0);
            Drag(AMove());
            Host.Run(2);
            Assert.Single(wins);
            Assert.Equal(PhaseType.LastHurrahRenderItemPlacing, Phase);
            Assert.Equal(wins[0], ModelInstance.Instance.uiState.victoryView.colorCounts);
            Assert.Equal(1, ModelInstance.Instance.uiState.levelInfo.levelState);
            int score = Game<IScore>().amount;

            // 15 moves were left: 15 gems become bombs, the bombs go off, and the win is recorded.
            Host.Run(200);
            // Level 1 gives 16 moves and the winning move used one, so 15 gems become bombs.
            Assert.Equal(15, Game<ILastHurrah>().movesPlaced);
            Assert.Equal(1, Game<ILastHurrah>().lastRefillingCount);
            Assert.Equal(PhaseType.Winning, Phase);
            // The bombs going off add more than 15 gem scores on top of the score at the win.
            Assert.True(Game<IScore>().amount > score + 15 * ItemFactory.GEM_SCORE);
            var user = ModelInstance.Instance.user;
            int stars = Program.Get<ILevelList>().level.GetStarsForScore(Game<IScore>().amount);
            Assert.Equal(Game<IScore>().amount, user.GetLevelData(1).score);
            Assert.Equal(stars, user.GetLevelData(1).star);
            Assert.Equal(stars, ModelInstance.Instance.uiState.levelInfo.starsCount);
            // Entering took one energy of the 3; the first clear gives it back.
            Assert.Equal(3, user.energy);
            Assert.Equal(1, user.newLevelIndex);
            Assert.Equal(2, user.maxWillClearLevelID);
            Assert.Equal(RoundStats.Result.Won, Game<IRoundStats>().result);
            Assert.NotNull(View<VictoryView_UGUI>());
            Assert.Equal(stars, refreshes.First(r => r.achievementType == Achievement.Achievement_Type.Achievement_Type_Star).num);
            // The decided level also counts its start items (none here) for the boost achievement.
            Assert.Equal(5, refreshes.Count);
            Assert.Equal(2, saves.Count);
            Program.NoExceptions();
        }

        [Fact]
        public void OutOfMovesWithTheObjectiveUnmetOpensTheContinueView()
        {
            Enter(1);
            Host.Run(185);
            var wins = Program.Record<GamingEventArgs.GameWinArg>();
            // One move short of the budget, so the drag uses the last move.
            Game<IRound>().moves = Game<IRound>().maxMoves - 1;
            Drag(AMove());
            Host.Run(2);
            Assert.Equal(PhaseType.Losing, Phase);
            Assert.NotNull(View<ContinueView_UGUI>());
            Assert.Empty(wins);

            // Meeting the objective with the last move wins.
            UIManager.CloseUI<ContinueView_UGUI>();
            // Buys one move without a cost, so the next move can meet the goal.
            Program.Raise(new GameDataEventArgs.BuyGameStepArg { buyStepCount = 1 });
            Game<IScore>().AddScore(600, 0);
            Drag(AMove());
            Host.Run(2);
            Assert.Single(wins);
            Assert.Null(View<ContinueView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void BoughtMovesReplaceTheBudgetTheFirstBuyIsFree()
        {
            Enter(1);
            Host.Run(185);
            var user = ModelInstance.Instance.user;
            user.currency = 100;
            var moveUpdates = Program.Record<GamingEventArgs.UpdateMovesEventArg>();
            var saves = new List<bool>();
            Program.Get<SaveUserSignal>().AddListener(saves.Add);
            // The continue view is open and the phase is Losing, as after a real loss, before the
            // buy.
            UIManager.OpenUI<ContinueView_UGUI>();
            Game<IGamePhases>().Enter(PhaseType.Losing);
            Program.Raise(new GameDataEventArgs.BuyGameStepArg { buyStepCount = 5, buyStepDiamondCost = 10 });
            Assert.Equal(100, user.currency);
            Assert.False(user.isFirstBuyStepInLevel);
            // The first buy is free and replaces the budget: max moves 5, moves 0, so 5 are left.
            Assert.Equal(5, Game<IRound>().maxMoves);
            Assert.Equal(0, Game<IRound>().moves);
            Assert.Equal(5, moveUpdates.Single().leftMoves);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.Null(View<ContinueView_UGUI>());
            Assert.Equal(1, ModelInstance.Instance.uiState.levelInfo.reviveTimes);

            Program.Raise(new GameDataEventArgs.BuyGameStepArg { buyStepCount = 5, buyStepDiamondCost = 10 });
            // The second buy charges the 10 gems, leaving 90, and counts one buy.
            Assert.Equal(90, user.currency);
            Assert.Equal(1, user.currentBuyStepTimes);
            Assert.Equal(new[] { false, false }, saves);
            Program.NoExceptions();
        }

        [Fact]
        public void APropIsArmedThenAppliedOnTheTappedCellOrCancelled()
        {
            Enter(1);
            Host.Run(185);
            var results = Program.Record<GamingEventArgs.InnerLevelCompleteUsePropArg>();
            Program.Raise(new GamingEventArgs.GamePauseArg());
            // A prop used during a pause fails and is reported with isSuccess false.
            Program.Raise(new GamingEventArgs.InnerLevelUsePropArg { propId = 5 });
            Assert.False(results.Single().isSuccess);
            Program.Raise(new GamingEventArgs.GamePauseResumeGoOnArg());

            Program.Raise(new GamingEventArgs.InnerLevelUsePropArg { propId = 5 });
            // Using prop 5 arms it and waits for a tapped cell.
            Assert.Equal(PhaseType.ActivatingBoost, Phase);
            var gem = Item(30);
            var ends = Program.Record<UIViewArgs.BoostEffectEndtArg>();
            Program.Raise(new GamingEventArgs.BoardTapEventArg { index = 30 });
            var effect = View<BoostEffectView_UGUI>().effectContainer.GetChild(0).GetComponent<SkeletonGraphic>();
            Assert.Equal("animation", Current(effect));
            // Prop 5 is counted in propInfo slot 4, with one use recorded.
            Assert.Equal(1, ModelInstance.Instance.uiState.levelInfo.propInfo[4]);
            // The effect view ends and hands back its cell, boost and signal: the prop takes the cell's gem, and the
            // board goes on to the next move.
            int score = Game<IScore>().amount;
            var scored = new List<int>();
            // Records the score at the moment the effect ends, to show the gem's score is added
            // then.
            calmefen.Base.EventManager.AddEvent<UIViewArgs.BoostEffectEndtArg>(scored, (o, a) => scored.Add(Game<IScore>().amount));
            Assert.Empty(ends);
            Host.Run(1);
            var end = ends.Single();
            Assert.Equal(30, end.index);
            Assert.Same(Game<IBoost>(), end.boost);
            Assert.Same(Game<AcceptTileClearBoostSignal>(), end.signal);
            Assert.Null(View<BoostEffectView_UGUI>());
            // Cell 30 holds a new entity, so the prop removed the gem and the board refilled.
            Assert.NotSame(gem, Item(30));
            Assert.Equal(score + ItemFactory.GEM_SCORE, scored.Single());
            Host.Run(2);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            // A prop uses no move.
            Assert.Equal(0, Game<IRound>().moves);

            Program.Raise(new GamingEventArgs.InnerLevelUsePropArg { propId = 5 });
            Program.Raise(new GamingEventArgs.InnerLevelCancelUsePropArg());
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            // Cancelling returns to input and restores the two hinted items.
            Assert.Equal(2, Game<IHint>().hintedItems.Count);

            // Confirmed without a cell, it goes on a random one.
            score = Game<IScore>().amount;
            Program.Raise(new GamingEventArgs.InnerLevelUsePropArg { propId = 5 });
            // Confirming without a cell applies the prop at once, so the score rises before any
            // frame runs.
            Program.Raise(new GamingEventArgs.InnterLevelComfirmAutoUsePropArg());
            Assert.True(Game<IScore>().amount > score);
            Host.Run(2);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Program.NoExceptions();
        }

        [Fact]
        public void TheCompanionSkillIsArmedFiredOnACellOrCancelled()
        {
            Enter(1);
            Host.Run(185);
            var results = Program.Record<GamingEventArgs.CompleteReleaseSkillArg>();
            var backgrounds = new List<float>();
            // Records the red channel of each background colour the game sets.
            Game<SetBackgroundColorSignal>().AddListener(c => backgrounds.Add(c.r));
            Program.Raise(new GamingEventArgs.ReleaseSkillArg());
            Assert.Equal(CompanionState.Activated, Game<ICompanion>().state);
            Assert.Equal(PhaseType.ActivatingCompanion, Phase);
            Assert.Equal(1, Game<IRoundStats>().skillUseTime);
            Assert.Empty(Game<IHint>().hintedItems);
            Program.Raise(new GamingEventArgs.CancelReleaseSkillArg());
            Assert.Equal(CompanionState.Ready, Game<ICompanion>().state);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            // Activating and cancelling produce one background change, with red 1.
            Assert.Equal(new[] { 1f }, backgrounds);

            // Fired with no cell chosen: after the 3 s head animation a bomb goes on a random gem's cell.
            Program.Raise(new GamingEventArgs.ReleaseSkillArg());
            // Index -1 means no cell was chosen, so a random gem's cell is used.
            Program.Raise(new GamingEventArgs.ComfirmAutoReleaseSkillArg { index = -1 });
            Host.Run(170);
            // At 170 frames, short of the 3 s head animation, no bomb exists; by 190 frames one
            // RoundBomb is on the board.
            Assert.Equal(0, Count(ItemTypeId.RoundBomb));
            Host.Run(20);
            Assert.Equal(1, Count(ItemTypeId.RoundBomb));
            Assert.Equal(CompanionState.Charging, Game<ICompanion>().state);
            Assert.Equal(PhaseType.ReceivingInput, Phase);

            Game<IGamePhases>().Enter(PhaseType.RenderRefilling);
            Program.Raise(new GamingEventArgs.ReleaseSkillArg());
            // Releasing while the board refills is refused and reported with isSuccess false.
            Assert.False(results.Single().isSuccess);
            Program.NoExceptions();
        }

        [Fact]
        public void StartItemsLengthenTheBoardLockAndGiveTheirEffects()
        {
            // Four start items, ids 1 to 4.
            Enter(1, null, 1, 2, 3, 4);
            var mediator = GameMediator_UGUI.Instance;
            // 2.8 + 0.65 s per item: 5.4 s for four.
            Host.Run(320);
            Assert.False(mediator.boardView.acceptingInput);
            Host.Run(10);
            Assert.True(mediator.boardView.acceptingInput);

            // The items flew to their targets (ShowLevelTarget) and gave their moves and charge.
            Assert.Equal(16 + 3, Game<IRound>().maxMoves);
            Assert.Equal(60, Game<ICompanion>().charge);
            Assert.Equal(CompanionState.Charging, Game<ICompanion>().state);
            // The random-bomb item picks one of two bomb effects, "b" or "s".
            Assert.Contains(mediator.GetStartItemEffect_RanmdomBomb(), new[] { "b", "s" });
            Program.NoExceptions();
        }

        [Fact]
        public void ResetItemEmptiesABoardItemDropsItsHintAndDestroysItsView()
        {
            Enter(1);
            Host.Run(185);
            var hinted = Game<IHint>().hintedItems[0];
            var view = hinted.GetComponent<ViewComponent>(CId.ViewComponent).view;
            // Resetting drops the entity from the hint and removes its type at once; the view goes
            // on the next frame.
            Game<ResetItemSignal>().Dispatch(hinted);
            Assert.DoesNotContain(hinted, Game<IHint>().hintedItems);
            Assert.False(hinted.HasComponent(CId.ItemType));
            Host.Run(1);
            // Unity's == reports a destroyed object as null, which Assert.Null would not see.
            Assert.True(view == null);
            Program.NoExceptions();
        }

        [Fact]
        public void TheIdleVoicePlaysAfterTheIntervalWithoutInput()
        {
            Enter(1);
            // A retry from the defeat view leaves one countdown running, not two.
            Host.Run(185);
            // Retrying from defeat and starting again ensures a restart does not leave a second
            // idle countdown running.
            InLevelViewTests.Defeat().OnClickRetry();
            Host.Run(40);
            UIManager.CloseUI<MapLevelStartView_UGUI>();
            StartLevel(1);
            // Eight seconds pass without input before the input event restarts the count.
            Host.Run(60 * 8);
            Program.Raise(new GamingEventArgs.OnAnyInputArg());
            // The input at 8 s puts the 10 s count back: the voice plays 10 s after it, not at 10 s.
            int playedAt = -1;
            // Checks frame by frame for up to 12 s after the input and records when the standby
            // voice starts.
            for (int frame = 0; frame < 60 * 12 && playedAt < 0; frame++) {
                Host.Run(1);
                if (AudioManager.GetPlayingAudio(AudioService.VOICE_PATH + VoiceId.standby) != null) playedAt = frame;
            }
            // The voice must start about 10 s after the input, between 9 and 11 s, not 2 s after
            // it.
            Assert.InRange(playedAt, 60 * 9, 60 * 11);
            Program.NoExceptions();
        }
    }
}
