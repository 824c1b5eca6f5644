using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// Language choice and loading, handed on to <see cref="calmefen.Base.Localization"/>, which holds the texts.
    /// </summary>
    public static class Localization
    {
        public static void AutoSetCurrentLanuageWithLocalSave()
        {
            calmefen.Base.Localization.AutoSetCurrentLanuageWithLocalSave();
        }

        public static SystemLanguage GetCurrentLanguage()
        {
            return calmefen.Base.Localization.GetCurrentLanguage();
        }

        public static void LoadWithJsonResourcesOrLocalPath(string directory, bool clear)
        {
            calmefen.Base.Localization.LoadWithJsonResourcesOrLocalPath(directory, clear);
        }
    }
}
