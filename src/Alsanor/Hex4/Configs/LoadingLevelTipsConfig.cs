namespace Alsanor.Hex4
{
    /// <summary>
    /// The tips shown while a level loads, from the "loading_tips" config.
    /// </summary>
    public class LoadingLevelTipsConfig : ConfigEntries
    {
        private static readonly LoadingLevelTipsConfig _instance = new LoadingLevelTipsConfig();

        public static LoadingLevelTipsConfig GetInstance()
        {
            return _instance;
        }
    }
}
