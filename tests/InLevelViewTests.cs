/*
 * Drives the level's views through the helpers imported from LevelPlayTests. Each test starts the
 * program, enters a level, advances frames with Host.Run or FrameDriver.Run, raises events with
 * Program.Raise, and then checks view fields, game-context services and recorded events. The
 * helpers chain: OutOfMoves spends the move budget and dispatches the loss, which opens the
 * continue view, and Defeat gives up in that view. Every test here finishes with
 * Program.NoExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using Hex4.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Hex4.Tests.LevelPlayTests;

namespace Hex4.Tests
{
    /// <summary>
    /// The views over a level: the HUD and the goals' flight, pause and the menu, continue, defeat and victory.
    /// </summary>
    public class InLevelViewTests
    {
        /// <summary>
        /// Enters a level with the app-wide views open that the start screen's mediator (GameInitMediator, not
        /// in this build) opens at start.
        /// </summary>
        internal static void EnterWithStartViews(int level, Action before = null)
        {
            // Enter runs its callback after Program.Start and before StartLevel, so these views
            // are open before the level begins. The caller's own callback runs after they open.
            Enter(level, () => {
                UIManager.OpenUI<GlobalAnimationView_UGUI>();
                UIManager.OpenUI<GlobalGameInput_UGUI>();
                before?.Invoke();
            });
        }

        /// <summary>
        /// A Transform enumerates only its direct children; Cast turns that non-generic sequence
        /// into Transforms.
        /// </summary>
        static IEnumerable<Transform> Children(Component parent) => parent.transform.Cast<Transform>();

        /// <summary>
        /// Goal icons are grandchildren of the arrange component whose names start with "icon",
        /// taken in hierarchy order. For level 6 that gives Dirt from the type goal, then Color1
        /// and Color2 from the colour goal.
        /// </summary>
        static IEnumerable<Image> GoalIcons(LevelConditionArrange goals) =>
            Children(goals).SelectMany(Children).Where(t => t.name.StartsWith("icon")).Select(t => t.GetComponent<Image>());

        /// <summary>
        /// The level's last move is used up: the turn ends with the objectives unmet.
        /// </summary>
        static void OutOfMoves()
        {
            // Setting moves equal to maxMoves spends the budget without a drag. The loss signal
            // then runs the end-of-turn loss handling, which the tests see open ContinueView_UGUI
            // while goals are unmet.
            Game<IRound>().moves = Game<IRound>().maxMoves;
            Game<HandleLossSignal>().Dispatch();
        }

        [Fact]
        public void TheHudShowsMovesScoreAndGoalsFollowsThemAndTheGoalIconsFlyToTheirSlots()
        {
            // Level 6 has a goal of 3 Dirt and a colour goal of 5, so the HUD starts with "3" and
            // "5" and 21 moves.
            Enter(6);
            var hud = View<GameHudView_UGUI>();
            Assert.Equal("21", hud.stepTx.text);
            Assert.Equal("0", hud.scoreTx.text);
            Assert.Equal(new[] { "3", "5" }, hud.GetConditionTxList().Select(t => t.text));
            Assert.Equal(new[] { "Dirt", "Color1", "Color2" }, GoalIcons(hud.levelCondition).Select(i => i.sprite.name));

            // The target view shows the same goals, and its icons fly to the HUD's slots, at 30 frames a second too.
            var target = View<ShowLevelTarget_UGUI>();
            Assert.Equal(new[] { "Dirt", "Color1", "Color2" }, GoalIcons(target.levelCondition).Select(i => i.sprite.name));
            // All HUD slots are moved to one known point, so every flying icon has the same
            // destination to measure against.
            foreach (var slot in GoalIcons(hud.levelCondition)) slot.transform.position = new Vector3(3, 1, 0);
            var flown = Program.Record<UIEventArgs.LevelTargetFlyComplteArg>();
            // 100 frames at 1/30 s is about 3.3 s of flight, after which each icon must be within
            // 0.2 of the slot.
            FrameDriver.Run(100, 1f / 30);
            Assert.All(GoalIcons(target.levelCondition), i => Assert.InRange(Vector3.Distance(i.transform.position, new Vector3(3, 1, 0)), 0, 0.2f));
            // After the further frames the target view has closed. The recorded fly-complete event
            // carries the skill view's name.
            Host.Run(300);
            Assert.Null(View<ShowLevelTarget_UGUI>());
            Assert.Equal("GameSkillView_UGUI", flown.Single().viewName);

            // A turn: the moves, the score and what is still to get follow; a goal reached is marked cleared.
            Game<IObjectives>().types[ItemTypeId.Dirt] = 1;
            // 1100 points are added so that the first star's "active" child is lit after the turn.
            Game<IScore>().AddScore(1100, 0);
            Drag(AMove());
            // Two frames let the turn settle before the HUD texts are read.
            Host.Run(2);
            Assert.Equal("20", hud.stepTx.text);
            Assert.Equal(Game<IScore>().amount.ToString(), hud.scoreTx.text);
            Assert.True(hud.stars[0].transform.Find("active").gameObject.activeSelf);
            Assert.Equal("2", hud.GetConditionTxList()[0].text);
            Game<IObjectives>().types[ItemTypeId.Dirt] = 3;
            Drag(AMove());
            Host.Run(2);
            Assert.Equal("0", hud.GetConditionTxList()[0].text);
            Assert.True(hud.GetConditionTxList()[0].transform.Find("Clear").gameObject.activeSelf);

            // The board's background shows the level's theme when asked.
            Program.Raise(new UIViewArgs.SetBoardBackgroundArg());
            // The background lives under the "Game"-tagged object, the same object Game<T>
            // resolves services from.
            var background = GameObject.FindGameObjectWithTag("Game").GetComponentInChildren<BoardBackground>();
            Assert.Equal("theme_bg_1", background.spriteRanderer.sprite.name);

            // Each tutorial highlight makes the HUD a button that advances the tutorial once.
            int advances = 0;
            GameMediator_UGUI.Instance.advanceTutorial.AddListener(() => advances++);
            // Each round raises a highlight, clicks the HUD button, then raises a tutorial step. A
            // total of exactly 2 shows one advance per highlight.
            for (int i = 0; i < 2; i++) {
                Program.Raise(new TutorialEventArgs.ShowHudHighlightArg());
                hud.hudButton.GetComponent<Button>().onClick.Invoke();
                Program.Raise(new TutorialEventArgs.DoTutorialStepArg());
                Host.Run(1);
            }
            Assert.Equal(2, advances);
            Program.NoExceptions();
        }

        [Fact]
        public void TheLevelStartScreenShowsTheChosenLevelsGoalsNotThoseOfTheLevelPlayedBefore()
        {
            Enter(1);
            // Level 1 is played and quit first, so stale goals from it would show up in the start
            // screen if they leaked.
            Program.Raise(new GamingEventArgs.QuitLevelArg());
            ModelInstance.Instance.levelListService.currentLevelIndex = 6;
            var start = UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs { level = 6 });
            // On the start screen the goal texts are direct children of levelCondition, unlike the
            // HUD's GetConditionTxList.
            Assert.Equal(new[] { "3", "5" }, Children(start.levelCondition).Select(t => t.GetComponent<Text>().text));
            Assert.Equal(new[] { "Dirt", "Color1", "Color2" }, GoalIcons(start.levelCondition).Select(i => i.sprite.name));
            Program.NoExceptions();
        }

        [Fact]
        public void PauseHoldsTheLevelUntilResumedQuitGoesBackToTheMapWhoseMenuOpensItsViews()
        {
            EnterWithStartViews(1);
            // 185 frames pass the start lock (180 frames is 3 s at the 60 frames a second the
            // other tests count with).
            Host.Run(185);
            var skill = View<GameSkillView_UGUI>();
            skill.OnClickPause();
            var pause = View<GamePauseView_UGUI>();
            Assert.Equal(PhaseType.Pausing, Phase);
            Assert.Equal(calmefen.Base.Localization.GetTextFormat("stage_title", 1), pause.titleText.text);
            var saves = new List<bool>();
            // The listener records the bool of each save dispatch. Toggling music must save at
            // least once and never with true.
            Program.Get<SaveUserSignal>().AddListener(saves.Add);
            pause.ClickSetMusic(pause.music_off);
            Assert.False(ModelInstance.Instance.user.isBgmOn);
            Assert.NotEmpty(saves);
            Assert.DoesNotContain(true, saves);
            // GoOnGame returns to input; the pause view needs up to 15 frames to close.
            pause.GoOnGame();
            Host.Run(15);
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.Null(View<GamePauseView_UGUI>());

            // The back key resumes too.
            skill.OnClickPause();
            // The back request resumes the phase at once, while the view still takes frames to
            // close.
            UIManager.BackRequest();
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Host.Run(15);
            Assert.Null(View<GamePauseView_UGUI>());

            // A prop not held is offered for sale.
            skill.OnClickProp(5);
            Assert.NotNull(View<GamePropBuyView_UGUI>());
            UIManager.CloseUI<GamePropBuyView_UGUI>();

            // Quitting waits for the tap, closes the view and leaves the level for the map.
            skill.OnClickPause();
            View<GamePauseView_UGUI>().QuiteGame();
            // 40 frames cover the view closing and the move from the level to the map.
            Host.Run(40);
            Assert.Null(View<GamePauseView_UGUI>());
            Assert.Null(View<GameHudView_UGUI>());
            var map = View<MapScreenView_UGUI>();
            Assert.NotNull(map);

            map.OnClickMenuBt();
            var menu = View<GameMenuView_UGUI>();
            menu.OnClickSettingsBt();
            Assert.NotNull(View<OptionView_UGUI>());
            menu.CloseBt();
            Host.Run(15);
            Assert.Null(View<GameMenuView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void OutOfMovesTheContinueViewShowsTheUnmetGoalsAndSellsMovesFirstFreeThenForGemsElseDefeat()
        {
            // Color3 is added to the first colour goal of levels[5] before the level starts, so
            // that goal shows three icons.
            Enter(6, () => Program.Get<ILevelList>().levels[5].colorWinningConditions[0].colors.Add(ColorId.Color3));
            Host.Run(185);
            var user = ModelInstance.Instance.user;
            // With 15 gems, the first buy is free (15 left), the second costs 10 (5 left), and the
            // third costs 20, more than the 5 held.
            user.currency = 15;
            // Three Dirt meets the type goal, leaving only the colour goal unmet with 5 still to
            // get.
            Game<IObjectives>().types[ItemTypeId.Dirt] = 3;
            OutOfMoves();
            var view = View<ContinueView_UGUI>();
            Host.Run(1);
            // Only the colour goal is unmet: one item, its three icons, what is still to get.
            var items = Children(view).Where(t => t.gameObject != view.conditionModel && t.GetComponent<ContinueConditionItem>() != null)
                .Select(t => t.GetComponent<ContinueConditionItem>()).ToList();
            var item = Assert.Single(items);
            // GetComponentsInChildren includes the item itself, so its three icons come from the
            // item and its nested items.
            Assert.Equal(new[] { "Color1", "Color2", "Color3" }, item.GetComponentsInChildren<ContinueConditionItem>().Select(i => i.Icon.sprite.name));
            Assert.Equal("5", item.Value.text);
            Assert.Equal("+5", view.textPerBuyStepCount.text);
            Assert.Equal(calmefen.Base.Localization.GetText("buy_step_cost_free", ""), view.textPerBuyStepDiamondCost.text);

            // The first buy is free; the moves come after the view's animation.
            view.OnClickContinue();
            Host.Run(3);
            Assert.Null(View<ContinueView_UGUI>());
            // The bought 5 moves replace the budget rather than add to it, and no gems are taken
            // for the first buy.
            Assert.Equal(5, Game<IRound>().maxMoves);
            Assert.Equal(15, user.currency);
            Assert.Equal(PhaseType.ReceivingInput, Phase);

            OutOfMoves();
            Assert.Equal("10", View<ContinueView_UGUI>().textPerBuyStepDiamondCost.text);
            View<ContinueView_UGUI>().OnClickContinue();
            Host.Run(3);
            Assert.Equal(5, user.currency);

            // Too few gems: the not-enough view; giving up leads to defeat.
            OutOfMoves();
            view = View<ContinueView_UGUI>();
            Assert.Equal("20", view.textPerBuyStepDiamondCost.text);
            view.OnClickContinue();
            Host.Run(3);
            Assert.NotNull(View<NotEnoughView_UGUI>());
            // After the failed purchase the continue button stays usable and the 5 gems are
            // untouched.
            Assert.True(view.continueButton.interactable);
            Assert.Equal(5, user.currency);
            view.OnClickGiveUp();
            Host.Run(15);
            Assert.Null(View<ContinueView_UGUI>());
            Assert.NotNull(View<DefeatView_UGUI>());
            Program.NoExceptions();
        }

        /// <summary>
        /// Needs a level in play; it ends the moves, gives up in the continue view and returns the
        /// defeat view. LevelPlayTests reuses it.
        /// </summary>
        internal static DefeatView_UGUI Defeat()
        {
            OutOfMoves();
            View<ContinueView_UGUI>().OnClickGiveUp();
            Host.Run(15);
            return View<DefeatView_UGUI>();
        }

        [Fact]
        public void DefeatRetriesTheLevelOrQuitsToTheMapWithTheDaysLoginBonusOnce()
        {
            // Gives the user three cleared levels at 900 points and 1 star, unlocks level 4, and
            // sets a new day with the first login bonus pending.
            EnterWithStartViews(3, () => {
                var player = ModelInstance.Instance.user;
                player.levelScores.AddRange(new[] { 900, 900, 900 });
                player.levelStars.AddRange(new[] { 1, 1, 1 });
                player.maxWillClearLevelID = 4;
                player.isNewDay = player.isFirstLoginBonus = true;
            });
            // Recorded before the defeat, so the single task refresh is the defeat's, with isWin
            // false.
            var tasks = Program.Record<UIEventArgs.TaskRefshArg>();
            var defeat = Defeat();
            Assert.Equal(calmefen.Base.Localization.GetTextFormat("stage_title", 3), defeat.levelTx.text);
            Assert.False(tasks.Single().isWin);

            var saves = new List<bool>();
            Program.Get<SaveUserSignal>().AddListener(saves.Add);
            // Closing the defeat view leaves for the map, clears the first-login flag, saves, and
            // opens the login bonus view.
            defeat.OnClickClose();
            Host.Run(15);
            Assert.Null(View<DefeatView_UGUI>());
            Assert.Null(View<GameHudView_UGUI>());
            Assert.NotNull(View<MapScreenView_UGUI>());
            Assert.False(ModelInstance.Instance.user.isFirstLoginBonus);
            Assert.NotEmpty(saves);
            Assert.DoesNotContain(true, saves);
            Assert.NotNull(View<LoginBonusView_UGUI>());

            UIManager.CloseUI<LoginBonusView_UGUI>();
            StartLevel(3);
            // Retrying removes the game object and reopens the start screen for level 3 rather
            // than restarting in place.
            Defeat().OnClickRetry();
            Host.Run(40);
            Assert.Null(View<DefeatView_UGUI>());
            Assert.Null(View<GameHudView_UGUI>());
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.NotNull(View<MapLevelStartView_UGUI>());
            Assert.Equal(3, ModelInstance.Instance.levelListService.currentLevelIndex);
            Program.NoExceptions();
        }

        [Fact]
        public void VictoryShowsStarsAndScoreGrantsTheCoinsOnceAndRetriesOrGoesOn()
        {
            EnterWithStartViews(1);
            var user = ModelInstance.Instance.user;
            var rewards = Program.Record<GameDataEventArgs.BaseRewardHandleArg>();
            int coins = user.coin;
            // Level 1's first clear grants 10 coins for the win plus 20 for the first clear, 30 in
            // one reward event.
            var victory = Win();
            int stars = user.GetLevelData(1).star;
            // The score uses thousands separators under the invariant culture, so 1234 shows as
            // "1,234".
            Assert.Equal(Game<IScore>().amount.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture), victory.textGameScore.text);
            // The stars spine plays "score_star_" followed by the star count saved for level 1.
            Assert.Equal("score_star_" + stars, Current(victory.spineStars));
            Assert.Equal("10", victory.textRewardCount.text);
            Assert.True(victory.panelFirstCleardLevle.activeSelf);
            Assert.Equal("20", victory.textFirstCleardLevelRewardCount.text);
            Assert.Equal(30, rewards.Single().rewardCount);
            Assert.Equal(coins + 30, user.coin);
            Assert.True(victory.retryAndNextBtns.activeSelf);
            Assert.False(victory.ensureBtn.activeSelf);

            // Retry: back to the level's start screen, then the level again; a replay brings no first-clear coins.
            victory.OnClickRetry();
            Host.Run(60);
            Assert.False(victory.gameObject.activeSelf);
            Assert.NotNull(View<MapLevelStartView_UGUI>());
            UIManager.CloseUI<MapLevelStartView_UGUI>();
            // A better saved record is set, so the replay's lower score must not overwrite it.
            user.SetLevelData(1, new LevelData { levelNum = 1, score = 999999, star = 3 });
            StartLevel(1);
            // The same victory view instance is reused for the second win.
            Assert.Same(victory, Win());
            Assert.False(victory.panelFirstCleardLevle.activeSelf);
            // A lower replay keeps the best record.
            Assert.Equal(999999, user.GetLevelData(1).score);
            Assert.Equal(3, user.GetLevelData(1).star);
            // The replay adds only the 10-coin win reward: 30 from the first clear plus 10 gives
            // 40.
            Assert.Equal(coins + 40, user.coin);

            victory.OnClickNextStage();
            Host.Run(60);
            // Going on moves the current level from 1 to 2 and opens its start screen.
            Assert.Equal(2, ModelInstance.Instance.levelListService.currentLevelIndex);
            Assert.NotNull(View<MapLevelStartView_UGUI>());

            // The clear jingle closes itself.
            UIManager.OpenUI<VictoryClearView_UGUI>();
            Assert.NotNull(AudioManager.GetPlayingAudio(AudioService.SOUND_PATH + AudioId.FinishLevel));
            // The clear view closes by itself within 215 frames of opening.
            Host.Run(215);
            Assert.Null(View<VictoryClearView_UGUI>());
            Program.NoExceptions();
        }
    }
}
