using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The config tables: loaded by key into configs, which RefreshFromConfig reads.
    /// </summary>
    public interface IConfigService
    {
        bool enforceUpdate { get; }
        IDictionary<string, JSONNode> configs { get; }
        /// <summary>
        /// Set once new tables are loaded, until the models have been refreshed from them.
        /// </summary>
        bool updatePending { get; set; }
        void LoadBundleConfig();
        bool isCompleted();
    }

    /// <summary>
    /// Loads the shipped config tables from the Resources folder "Configuration/". It sits on the
    /// "Services" object.
    /// </summary>
    public class ConfigService : MonoBehaviour, IConfigService
    {
        public const string CONFIG_PATH = "Configuration/";

        /// <summary>
        /// The tables the config refresh reads, by key; "ui" and "localization" are loaded on
        /// their own.
        /// </summary>
        public static readonly string[] CONFIG_KEYS =
        {
            "general", "settings", "game",
            "normal_level_1", "normal_level_2", "event_level_1",
            "corner_anim", "level_lock", "unlock_config", "login_activity_config",
            "characterinfo", "avatar_item", "buff_config", "animation", "themeconfig",
            "levels_custom", "ad", "local_mail", "event_shop", "tutorials", "boosts",
            "item_config", "shop_config", "avatar_config", "album_task", "album_pic",
            "achievement_config", "skillconfig", "loading_tips", "gameui_tutorial_config",
            "tutorial_ui_config", "picture_books", "reward_config", "treasure", "event_reward_config"
        };

        private readonly Dictionary<string, JSONNode> _configs = new Dictionary<string, JSONNode>();
        private bool _completed;

        /// <summary>
        /// Nothing demands an update, so it stays false.
        /// </summary>
        public bool enforceUpdate { get; private set; }

        public IDictionary<string, JSONNode> configs
        {
            get { return _configs; }
        }

        public bool updatePending { get; set; }

        /// <summary>
        /// Starts loading; the tables arrive on a following frame, when isCompleted turns true.
        /// </summary>
        public void LoadBundleConfig()
        {
            _completed = false;
            StartCoroutine(LoadConfigs());
        }

        public bool isCompleted()
        {
            return _completed;
        }

        private IEnumerator LoadConfigs()
        {
            yield return null;

            foreach (var key in CONFIG_KEYS)
            {
                // A table that is missing or does not parse is logged and left out, so the refresh
                // stops at its key.
                var asset = calmefen.ResourcesEx.LoadResourcesOrLocal<TextAsset>(CONFIG_PATH + key);
                if (asset == null)
                {
                    calmefen.Log.Error("ConfigService: no config " + CONFIG_PATH + key);
                    continue;
                }
                try
                {
                    _configs[key] = JSON.Deserialize(asset.text);
                }
                catch (System.Exception e)
                {
                    calmefen.Log.Error("ConfigService: config " + key + " does not parse: " + e.Message);
                }
            }

            updatePending = true;
            _completed = true;
        }
    }
}
