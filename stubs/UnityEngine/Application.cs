// Stand-in for Unity's Application (UnityEngine): data paths, platform, version, frame rate, OpenURL and Quit records.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        // The folder named by HEX4_DATA, else a folder under the temp dir; created when asked for.
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("HEX4_DATA");
                var path = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "hex4-data") : env;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Writable stand-in for the player's data folder, kept inside persistentDataPath.
        public static string dataPath
        {
            get
            {
                var path = Path.Combine(persistentDataPath, "Data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// platform and version can be set here; in Unity they are read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isEditor => false;

        public static string version { get; set; } = "1.0.0";

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string lastOpenedURL { get; private set; }

        public static bool quitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            version = "1.0.0";
            targetFrameRate = -1;
            systemLanguage = SystemLanguage.English;
            lastOpenedURL = null;
            quitRequested = false;
        }
    }
}
