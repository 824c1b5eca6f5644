using System;
using Alsanor.Hex4;
using Pitaya.Services;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Hex4.Example
{
    /// <summary>
    /// The host's part: what Unity does for the game code. It says what each scene holds, loads the first one
    /// and runs frames.
    /// </summary>
    public static class Host
    {
        public const float FRAME_TIME = 1f / 60f;

        /// <summary>
        /// Starts the program afresh: registers the scenes and loads Splash. Tests start it the same way.
        /// </summary>
        public static void Start()
        {
            FrameDriver.Reset();
            strange.extensions.context.impl.Context.ResetAll();
            calmefen.Base.EventManager.Clear();
            calmefen.UIManager.Clear();
            // The task mediator's static table of checks, which a new process starts with empty.
            ((System.Collections.IDictionary)typeof(TaskMediator_UGUI).GetField("funcDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            // The input lock and the level's mediator, which a new process starts without.
            typeof(BlockInput).GetField("unlockTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(BlockInput.Instance, 0f);
            typeof(GameMediator_UGUI).GetField("_instnace", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            SceneManager.Register("Splash", BuildSplash);
            SceneManager.Register("Loading", BuildLoading);
            SceneManager.Register("Main", BuildMain);
            SceneManager.LoadScene("Splash");
        }

        public static void Run(int frames)
        {
            FrameDriver.Run(frames, FRAME_TIME);
        }

        private static void BuildSplash()
        {
            new GameObject("SplashLoading").AddComponent<SplashLoading>();
        }

        /// <summary>
        /// The loading scene: the loading handler, with its intro animation and skip button.
        /// </summary>
        private static void BuildLoading()
        {
            var go = new GameObject("LoadingHandler") { tag = "LoadingHandler" };
            go.SetActive(false);
            var handler = go.AddComponent<LoadingHandler>();
            handler.loadingAnimation = Child<SkeletonAnimation>(go, "loadingAnimation");
        handler.loadingAnimation.AnimationName = "title";
            handler.buttonSkipAnimation = Child<Button>(go, "buttonSkipAnimation");
            go.SetActive(true);
        }

        /// <summary>
        /// The main scene: the object tagged Services with the service components, the UI's event system, the board's and the
        /// UI's cameras and canvas, the feature locker, and the root of the app's context.
        /// </summary>
        private static void BuildMain()
        {
            var services = new GameObject("Services") { tag = "Services" };
            services.AddComponent<PitayaService>();
            services.AddComponent<TickService>();
            services.AddComponent<LifeCycleService>();
            services.AddComponent<ConfigService>();
            services.AddComponent<UserDataService>();
            services.AddComponent<LocalizationService>();
            services.AddComponent<NotificationService>();
            services.AddComponent<AudioService>();
            services.AddComponent<AchievementsService>();
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            new GameObject("FunctionLocker").AddComponent<FunctionLocker>();
            new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("UICamera") { tag = "UICamera" }.AddComponent<Camera>();
            new GameObject("UICanvas") { tag = "UICanvas" }.AddComponent<Canvas>();
            new GameObject("App").AddComponent<AppContextView>();
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Start();
            Run(frames);
            Console.WriteLine("Ran " + frames + " frames.");
            return FrameDriver.Exceptions.Count == 0 ? 0 : 1;
        }
    }
}
