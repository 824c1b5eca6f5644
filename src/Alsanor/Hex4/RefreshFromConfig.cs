/*
 * Pushes loaded configuration JSON into the injected config models and several singletons. It
 * first reloads localization, then feeds each model its entry from configService.configs by a
 * fixed key. The "ui" flow config comes instead from resources or a local path via
 * LoadBundleConfig, and activity config comes from the server service's activity array. Everything
 * runs inside one try in Execute. An exception therefore stops every later update, keeps the
 * earlier ones, and is logged with details about the service and its collection.
 */
using UnityEngine;
using System;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Alsanor.Hex4.Game;
using Sumikko.Activity.Sidequest.Config;
using Sumikko.Activity.Sidequest;

namespace Alsanor.Hex4
{
    public class RefreshFromConfig : Command
    {

        /// <summary>
        /// Prefix shared by LoadBundleConfig; the localization load uses the same literal folder.
        /// </summary>
        public static readonly string CONFIG_PATH = "Configuration/";

        [Inject]
        public IConfigService configService { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IGeneral general { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public ITutorialList tutorials { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IBoostsConfig boostsConfig { get; set; }

        [Inject]
        public ILevelUnlockList levelUnlocks { get; set; }

        [Inject]
        public IUnlockConfigList unlockConfig { get; set; }

        [Inject]
        public IMissionConfigList missionConfig { get; set; }

        [Inject]
        public ILoginActivityConfigList loginActivityConfig { get; set; }

        [Inject]
        public IPuzzleMissionConfigList puzzleMissionConfigs { get; set; }

        [Inject]
        public ICharacterInfoList characterList { get; set; }

        [Inject]
        public IAvatarItemDic avatarItemDic { get; set; }

        [Inject]
        public IMiniCharDic miniCharDic { get; set; }

        [Inject]
        public ISkillDic skillDic { get; set; }

        [Inject]
        public IBuffDic buffDic { get; set; }
        [Inject]
        public IThemeLevelList themeLevelList { get; set; }
        [Inject]
        public IAvatarAnimationList animationList { get; set; }

        [Inject]
        public ICustomLevelDic customLeveDic { get; set; }

        [Inject]
        public IDiceBuffDic diceBuffDic { get; set; }

        [Inject]
        public ILocalMailDic localMailDic { get; set; }


        [Inject]
        public IActivityConfig activityConfig { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        //--------------------
        //k样式设定部分
        //---------------------
        [Inject]
        public IEventShopItemList eventShopItemList { get; set; }
        [Inject]
        public ICornerAnimList cornerAnimationList{ get; set;}

        //-----------------------
        //E广告设定部分
        //-----------------------
        [Inject]
        public IAdConfigDic adConfigDic{ get; set;}

        //---------------------
        //G宝箱
        //--------------------
        [Inject]
        public ITreasureBoxList treasureBoxList{ get; set;}
        [Inject]
        public ITreasureSpawnList treasureSpawnList{ get; set;}

        //--------------------
        //C商店
        //--------------------
        [Inject]
        public IItemConfig itemConfig{ get; set;}
        [Inject]
        public IshopConfig shopConfig{ get; set;}

        //-----------------
        //A集卡
        //-----------------
        [Inject]
        public ITaskItemConfig taskItemConfig{ get; set;}
        [Inject]
        public ITaskConfig taskConfig{ get; set;}

        //-----------------
        //成就
        //-----------------
        [Inject]
        public IAchievementConfig achievementConfig { get; set;}
        public override void Execute()
        {
            try
            {
                RefreshConfigs();
            }
            catch (System.Exception e)
            {
                bool is_service_null = configService == null? true : false;
                // If the service is null the collection also counts as null, so configs is never
                // read on a null service.
                bool is_collection_null = is_service_null? true:configService.configs == null ? true : false;
                // The logged count is 0 whenever the collection is unavailable, and the real count
                // otherwise.
                int count = is_collection_null ? 0 : configService.configs.Count;
                Debug.LogError("RefreshFormconfig Exception e=" + e);
                Debug.LogError("RefreshFormconfig Exception config service is null  " + is_service_null + " configs is null " + is_collection_null + " config count " + count);
            }
        }

        private void RefreshConfigs()
        {
            //先清缓存在load
            calmefen.Base.Localization.Clear();
            calmefen.Localization.LoadWithJsonResourcesOrLocalPath("Configuration/", true);

            // Updates run in this order on purpose. Anything that throws ends the method, so every
            // update below it is skipped.
            general.Update(configService.configs["general"]);
            settings.Update(configService.configs["settings"]);
            gameConfig.Update(configService.configs["game"]);
            //关卡配置
            levelList.Update(configService.configs["normal_level_1"]);
            levelList.UpdateLevelUnit(configService.configs["normal_level_2"]);
            levelList.UpdateLevelUnit(configService.configs["event_level_1"]);

			uiFlow.Update(LoadBundleConfig("ui"));

            cornerAnimationList.Update(configService.configs["corner_anim"]);

            levelUnlocks.Update(configService.configs["level_lock"]);
            unlockConfig.Update(configService.configs["unlock_config"]);

            loginActivityConfig.Update(configService.configs["login_activity_config"]);

            // Activity data comes from the server service, not from configs.
            activityConfig.Update(pitayaService.activityArray);

            characterList.Update(configService.configs["characterinfo"]);
            avatarItemDic.Update(configService.configs["avatar_item"]);
            buffDic.Update(configService.configs["buff_config"]);

            animationList.Update(configService.configs["animation"]);

            themeLevelList.Update(configService.configs["themeconfig"]);


            customLeveDic.Update(configService.configs["levels_custom"]);

            adConfigDic.Update(configService.configs["ad"]);
            localMailDic.Update(configService.configs["local_mail"]);

            eventShopItemList.Update(configService.configs["event_shop"]);

            //tutorial 配置
            tutorials.Update(configService.configs["tutorials"]);

            boostsConfig.Update(configService.configs["boosts"]);

            // Placed after levelList is updated because it takes the level list as input.
            user.EnsureStars(levelList);

            itemConfig.Update(configService.configs["item_config"]);
            shopConfig.Update(configService.configs["shop_config"]);
            // Singleton configs are updated alongside the injected ones, from the same configs
            // collection.
            AvatarConfig.Instance.Update(configService.configs["avatar_config"]);
            taskItemConfig.Update(configService.configs["album_task"]);
            taskConfig.Update(configService.configs["album_pic"]);
            achievementConfig.Update(configService.configs["achievement_config"]);
            skillDic.Update(configService.configs["skillconfig"]);
			
			LoadingLevelTipsConfig.GetInstance().Update(configService.configs["loading_tips"]);
			
			GameTutorialConfig.GetInstance().Update(configService.configs["gameui_tutorial_config"]);
            UITutorialConfig.GetInstance().Update(configService.configs["tutorial_ui_config"]);
			
		    PictureBookConfig.GetInstance().Update(configService.configs["picture_books"]);

            RewardConfig.GetInstance().Update(configService.configs["reward_config"]);

            TreasureConfig.GetInstance().Update(configService.configs["treasure"]);

            EventRewardConfig.GetInstance().Update(configService.configs["event_reward_config"]);

            // Cleared last, so a failing key leaves it set.
            configService.updatePending = false;
        }

        /// <summary>
        /// Loads the asset at CONFIG_PATH + path and parses its string form as JSON. This relies on
        /// ToString returning the text, as it does for a TextAsset. A null asset makes ToString
        /// throw, which ends up in Execute's catch.
        /// </summary>
        private JSONNode LoadBundleConfig(string path)
        {
            string text = calmefen.ResourcesEx.LoadResourcesOrLocal<UnityEngine.Object>(CONFIG_PATH + path).ToString();
            return JSON.Deserialize(text);
        }
    }
}
