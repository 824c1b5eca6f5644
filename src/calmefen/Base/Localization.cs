using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace calmefen.Base
{
    /// <summary>
    /// Keys to text in the current language, from the shipped localization data
    /// (Configuration/localization: language name → key → text). An unknown key returns the key.
    /// </summary>
    public static class Localization
    {
        private const string LANGUAGE_KEY = "current_language";

        private static readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
        private static SystemLanguage current = SystemLanguage.Japanese;

        public static string GetText(string key)
        {
            if (key != null && texts.TryGetValue(current.ToString(), out var table) && table.TryGetValue(key, out var text)) {
                return text;
            }
            return key;
        }

        /// <summary>
        /// The text of the key, or defaultText when the key has none.
        /// </summary>
        public static string GetText(string key, string defaultText)
        {
            string text = GetText(key);
            return text == key ? defaultText : text;
        }

        public static string GetTextFormat(string key, params object[] args)
        {
            string text = GetText(key);
            return args == null || args.Length == 0 || text == null ? text : string.Format(text, args);
        }

        public static void Clear()
        {
            texts.Clear();
        }

        public static void LoadWithJsonResourcesOrLocalPath(string directory, bool clear)
        {
            if (clear) {
                Clear();
            }
            var asset = ResourcesEx.LoadResourcesOrLocal<TextAsset>(directory + "localization");
            if (asset == null) {
                Log.Error("Localization: no data under " + directory);
                return;
            }
            var data = JSON.Deserialize(asset.text);
            foreach (var language in data.Keys) {
                if (!texts.TryGetValue(language, out var table)) {
                    texts[language] = table = new Dictionary<string, string>();
                }
                var node = data.GetNode(language);
                foreach (var key in node.Keys) {
                    table[key] = node.GetString(key);
                }
            }
        }

        public static SystemLanguage GetCurrentLanguage()
        {
            return current;
        }

        /// <summary>
        /// Switches the language and saves the choice for the next start.
        /// </summary>
        public static void SetCurrentLanguage(SystemLanguage language)
        {
            current = language;
            PlayerPrefs.SetString(LANGUAGE_KEY, language.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Takes the saved language, else the system's.
        /// </summary>
        public static void AutoSetCurrentLanuageWithLocalSave()
        {
            string saved = PlayerPrefs.GetString(LANGUAGE_KEY, "");
            current = System.Enum.TryParse(saved, out SystemLanguage language) ? language : Application.systemLanguage;
        }

        /// <summary>
        /// The texts shown by the scene's localization components take the current language.
        /// </summary>
        public static void RealoadAllLocalizationComponentsInScene()
        {
            foreach (var component in Object.FindObjectsOfType<calmefen.LocalizationComponent>()) {
                component.languageKey = component.languageKey;
            }
        }
    }
}
