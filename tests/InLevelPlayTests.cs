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
    /// In-level play through the board input part and the skill view: touches on cells, the skill tutorial, the skill
    /// and prop buttons, props used up, the board's theme, an AddScore start item, levels 6 and 10 won, the level log.
    /// </summary>
    public class InLevelPlayTests
    {
        /// <summary>
        /// A touch goes down on one cell and is lifted on another, as the engine's pointer callbacks report it.
        /// </summary>
        static void Touch(int from, int to)
        {
            var input = View<GlobalGameInput_UGUI>();
            input.OnCellDown(from);
            if (to != from) input.OnCellEnter(to);
            input.OnCellUp();
        }

        static void Play(PossibleMove m) => Touch(m.move.origin, m.move.target);

        static void UseProp(int propId, int cell)
        {
            View<GameSkillView_UGUI>().OnClickProp(propId);
            Touch(cell, cell);
            Host.Run(3);
        }

        static int Held(int propId) => ModelInstance.Instance.user.GetItemNum(propId);

        static void Hold(int propId, int count) => ((User)ModelInstance.Instance.user).itemNums[propId] = count;

        static int[] Cells(ItemTypeId type) => Game<IBoard>().allIndices.Where(i => TypeOf(Item(i)) == type).ToArray();

        /// <summary>
        /// Plays moves through the board input while the level goes on; it must end won.
        /// </summary>
        static void PlayUntilWon()
        {
            while (Phase == PhaseType.ReceivingInput) {
                Play(AMove());
                Host.Run(3);
            }
            Assert.Equal(1, ModelInstance.Instance.uiState.levelInfo.levelState);
        }

        [Fact]
        public void ADragInTheStartLockOrUnderTheSkillTutorialIsRefusedTheTutorialAdvancesOnItsTargetAndIsRecordedDone()
        {
            // The map's first tutorial, left part-way, is below the one done (102): the map skips it.
            InLevelViewTests.EnterWithStartViews(5, () => {
                ModelInstance.Instance.user.AddTutorialId(102);
                UIManager.OpenUI<UITutorialView_UGUI>();
                UIManager.OpenUI<MapScreenView_UGUI>();
            });
            Assert.Contains(101, ModelInstance.Instance.user.completedTutorials);
            var tutorial = View<UITutorialView_UGUI>();
            var saves = Program.Record<GameDataEventArgs.DateChangeSaveArg>();
            var server = (Pitaya.Services.PitayaService)ModelInstance.Instance.pitayaService;
            var items = Game<IBoard>().allIndices.Select(Item).ToList();
            Play(AMove());
            Host.Run(3);
            Assert.Equal(0, Game<IRound>().moves);
            Assert.Equal(items, Game<IBoard>().allIndices.Select(Item));

            // The skill tutorial shows on the goals' flight and blocks the board until it is done.
            Host.Run(480);
            Assert.True(UITutorialView_UGUI.isTutorial);
            Assert.False(View<GlobalGameInput_UGUI>().enabled);
            Assert.True(tutorial.mask.activeSelf);
            Assert.Equal("ui_tutorial_words_103_1", tutorial.words.text);
            Assert.Equal(new object[] { "tutorial_skill" }, server.sentLogs.Last(l => l.Key == "funnel_track").Value);
            // The skill button is lifted over the mask and only it advances the step.
            var target = View<GameSkillView_UGUI>().transform.Find("0_Skill");
            Assert.True(target.GetComponent<Canvas>().overrideSorting);
            Assert.False(tutorial.mask.GetComponent<Button>().interactable);

            target.GetComponent<Button>().onClick.Invoke();
            Assert.False(target.GetComponent<Canvas>().overrideSorting);
            Assert.True(GameMediator_UGUI.Instance.boardView.acceptingInput);
            Play(AMove());
            Host.Run(3);
            Assert.Equal(0, Game<IRound>().moves);
            Host.Run(30);
            Assert.Equal("ui_tutorial_words_103_2", tutorial.words.text);
            Assert.True(tutorial.mask.GetComponent<Button>().interactable);

            tutorial.CloseBt();
            Assert.False(UITutorialView_UGUI.isTutorial);
            Assert.False(tutorial.mask.activeSelf);
            Assert.True(View<GlobalGameInput_UGUI>().enabled);
            Assert.Contains(103, ModelInstance.Instance.user.completedTutorials);
            Assert.Single(saves);
            Play(AMove());
            Assert.Equal(1, Game<IRound>().moves);
            Program.NoExceptions();
        }

        [Fact]
        public void TheSkillIsArmedCancelledAndFiredFromTheSkillViewsButtons()
        {
            // The ChargeSkill start item gives 60 of the 100 charge; the gems the moves take give the rest.
            Enter(6, null, 3);
            Host.Run(330);
            var skill = View<GameSkillView_UGUI>();
            Assert.False(skill.skillReady.activeSelf);
            while (Game<ICompanion>().state != CompanionState.Ready) {
                Play(AMove());
                Host.Run(3);
            }
            Assert.True(skill.skillReady.activeSelf);
            skill.OnClickSkill();
            Assert.Equal(CompanionState.Activated, Game<ICompanion>().state);
            Assert.Equal(PhaseType.ActivatingCompanion, Phase);
            skill.OnClickSkillCancel();
            Assert.Equal(CompanionState.Ready, Game<ICompanion>().state);
            Assert.Equal(PhaseType.ReceivingInput, Phase);

            // Fired on a cell the game picks: a bomb after the companion's 3 s head animation.
            skill.OnClickSkill();
            skill.OnClickSkillConfirm();
            Host.Run(190);
            Assert.Single(Cells(ItemTypeId.RoundBomb));
            Assert.Equal(CompanionState.Charging, Game<ICompanion>().state);
            Assert.False(skill.skillReady.activeSelf);
            Program.NoExceptions();
        }

        [Fact]
        public void APropUsedOnACellLeavesOneFewerAndAnUnheldPropOpensThePropBuyView()
        {
            Enter(1, () => Hold(5, 2));
            Host.Run(185);
            var skill = View<GameSkillView_UGUI>();
            skill.OnClickProp(5);
            Assert.Equal(PhaseType.ActivatingBoost, Phase);
            skill.OnClickPropCancel();
            Assert.Equal(PhaseType.ReceivingInput, Phase);
            Assert.Equal(2, Held(5));

            var gem = Item(30);
            UseProp(5, 30);
            Assert.NotSame(gem, Item(30));
            Assert.Equal(1, Held(5));
            Assert.Equal(PhaseType.ReceivingInput, Phase);

            skill.OnClickProp(5);
            skill.OnClickPropConfirm();
            Assert.Equal(0, Held(5));
            Host.Run(3);
            skill.OnClickProp(5);
            Assert.NotNull(View<GamePropBuyView_UGUI>());
            Program.NoExceptions();
        }

        [Fact]
        public void TheBoardBackgroundShowsTheLevelsTheme()
        {
            var (user, map, start) = MapTests.OpenStartScreen(3);
            start.EnterLevelConfirm();
            Host.Run(161);
            var background = GameObject.FindGameObjectWithTag("Game").GetComponentInChildren<BoardBackground>();
            Assert.Equal("theme_bg_1", background.spriteRanderer.sprite.name);
            Program.NoExceptions();
        }

        [Fact]
        public void AnAddScoreStartItemRaisesTheRecordedScoreByItsPercent()
        {
            Enter(1, null, 1);
            Host.Run(330);
            PlayUntilWon();
            int score = 0;
            Game<HandleLastHurrahFinishedSignal>().AddListener(() => score = Game<IScore>().amount);
            Host.Run(200);
            Assert.Equal(score + score / 10, ModelInstance.Instance.user.GetLevelData(1).score);
            Program.NoExceptions();
        }

        [Fact]
        public void Levels6And10AreWonByPlay()
        {
            // Level 6: the three dirt taken by props, the colours by the refills and moves.
            Enter(6, () => Hold(5, 3));
            Host.Run(185);
            foreach (var dirt in Cells(ItemTypeId.Dirt)) UseProp(5, dirt);
            Assert.Equal(3, Game<IObjectives>().GetTypeCount(ItemTypeId.Dirt));
            PlayUntilWon();

            // Level 10: each hit on the boss counts toward its goal, its 15 hitpoints.
            Enter(10, () => Hold(5, 15));
            Host.Run(185);
            int boss = Cells(ItemTypeId.Boss).Single();
            UseProp(5, boss);
            Assert.Equal(14, Item(boss).GetComponent<Hitpoints>(CId.Hitpoints).amount);
            Assert.Equal(1, Game<IObjectives>().GetTypeCount(ItemTypeId.Boss));
            var wins = Program.Record<GamingEventArgs.GameWinArg>();
            for (int hit = 1; hit < 15; hit++) {
                Assert.Empty(wins);
                UseProp(5, boss);
            }
            Assert.Single(wins);
            Assert.Empty(Cells(ItemTypeId.Boss));
            Program.NoExceptions();
        }

        [Fact]
        public void TheLevelLogSentOnLeavingHoldsTheScoreAndMovesPlayedAndTheWin()
        {
            Enter(1);
            Host.Run(185);
            var server = (Pitaya.Services.PitayaService)ModelInstance.Instance.pitayaService;
            PlayUntilWon();
            int moves = Game<IRound>().moves;
            Host.Run(200);
            int score = Game<IScore>().amount;
            int stars = ModelInstance.Instance.user.GetLevelData(1).star;
            View<VictoryView_UGUI>().OnClickNextStage();
            Host.Run(60);
            // After one slot per prop: revives, levelState 1 (won), stars, moves left over and used, progress, score.
            var log = server.sentLogs.Last(l => l.Key == "level_info");
            Assert.Equal(new object[] { 0, 1, stars, 16 - moves, moves, moves / 16f, score }, log.Value.Skip(9).Take(7));
            Program.NoExceptions();
        }
    }
}
