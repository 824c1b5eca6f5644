/*
 * Registers each model and config under its interface as a single shared instance. Because the
 * bindings are cross-context, the app context and any context made later (such as the level's)
 * inject the very same objects. State written by one context's commands is therefore seen by all
 * of them. A model reached through an interface that is not bound here cannot be injected from
 * another context.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Binds the models and configs as singletons shared with every context.
    /// </summary>
    public class BindCrossContextModels : Command
    {
        public override void Execute()
        {
            // The player's state and the app's running state come first; the config tables follow.
            Bind<IUser, User>();
            Bind<ISettings, Settings>();
            Bind<ITimeTicker, TimeTicker>();
            Bind<IUIState, UIState>();
            Bind<IEnergy, Energy>();

            // Configs
            Bind<IGeneral, General>();
            Bind<IGameConfig, GameConfig>();
            Bind<ILevelList, LevelList>();
            Bind<ITutorialList, TutorialList>();
            Bind<IUIFlow, UIFlow>();
            Bind<IBoostsConfig, BoostsConfig>();
            Bind<ILevelUnlockList, LevelUnlockList>();
            Bind<IUnlockConfigList, UnlockConfigList>();
            Bind<IMissionConfigList, MissionConfigList>();
            Bind<ILoginActivityConfigList, LoginActivityConfigList>();
            Bind<IPuzzleMissionConfigList, PuzzleMissionConfigList>();
            Bind<ICharacterInfoList, CharacterInfoList>();
            Bind<IAvatarItemDic, AvatarItemDic>();
            Bind<IMiniCharDic, MiniCharDic>();
            Bind<ISkillDic, SkillDic>();
            Bind<IBuffDic, BuffDic>();
            Bind<IThemeLevelList, ThemeLevelList>();
            Bind<IAvatarAnimationList, AvatarAnimationList>();
            Bind<ICustomLevelDic, CustomLevelDic>();
            Bind<IDiceBuffDic, DiceBuffDic>();
            Bind<ILocalMailDic, LocalMailDic>();
            Bind<IActivityConfig, ActivityConfig>();
            Bind<IEventShopItemList, EventShopItemList>();
            Bind<ICornerAnimList, CornerAnimList>();
            Bind<IAdConfigDic, AdConfigDic>();
            Bind<ITreasureBoxList, TreasureBoxList>();
            Bind<ITreasureSpawnList, TreasureSpawnList>();
            Bind<IItemConfig, ItemConfig>();
            Bind<IshopConfig, ShopConfig>();
            Bind<ITaskItemConfig, TaskItemConfig>();
            Bind<ITaskConfig, TaskConfig>();
            Bind<IAchievementConfig, AchievementConfig>();
            Bind<IPassiveSkillDataPerRound, PassiveSkillDataPerRound>();
        }

        /// <summary>
        /// The constraint makes the compiler reject a model that does not implement its interface,
        /// so a wrong pairing fails at build time rather than at injection.
        /// </summary>
        private void Bind<TInterface, TModel>() where TModel : TInterface
        {
            // ToSingleton makes one instance per interface. CrossContext shares that instance
            // beyond this binder's own context.
            injectionBinder.Bind<TInterface>().To<TModel>().ToSingleton().CrossContext();
        }
    }
}
