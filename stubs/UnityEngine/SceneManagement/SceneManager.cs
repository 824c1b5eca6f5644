// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement): scenes built from what the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle => m_Handle;

        public string name => SceneManager.NameOf(m_Handle);

        public bool isLoaded => SceneManager.IsLoaded(m_Handle);

        public bool IsValid() => SceneManager.NameOf(m_Handle) != null;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    // The host says what each scene holds with Register(name, build); loading a scene runs its build action, and every
    // GameObject created meanwhile belongs to that scene. Single mode first destroys all objects not kept by
    // DontDestroyOnLoad and makes the new scene the active one. Before any load the active scene is "Untitled".
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, string> s_Loaded = new Dictionary<int, string>();
        private static int s_NextHandle;
        private static int s_Active;
        private static int s_Building;

        static SceneManager()
        {
            Reset();
        }

        public static void Register(string sceneName, Action build)
        {
            s_Builders[sceneName] = build;
        }

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return;
            // Unlike Unity, where LoadScene only takes effect on the next frame, this stub runs
            // the scene's build action at once, so the new scene's objects exist as soon as the
            // call returns.
            Build(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return null;
            return new SceneLoadOperation(sceneName, mode);
        }

        internal static int HandleForNewObjects => s_Building != 0 ? s_Building : s_Active;

        internal static string NameOf(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return "DontDestroyOnLoad";
            return s_Loaded.TryGetValue(handle, out var n) ? n : null;
        }

        internal static bool IsLoaded(int handle) => handle == DontDestroyOnLoadHandle || s_Loaded.ContainsKey(handle);

        private static bool CanLoad(string sceneName)
        {
            if (sceneName != null && s_Builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        private static void Build(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in SceneRuntime.Objects())
                    if (go.m_Transform.m_Parent == null && go.m_SceneHandle != DontDestroyOnLoadHandle)
                        SceneRuntime.DestroyNow(go);
                s_Loaded.Clear();
            }
            int handle = ++s_NextHandle;
            s_Loaded[handle] = sceneName;
            if (mode == LoadSceneMode.Single) s_Active = handle;
            int previous = s_Building;
            s_Building = handle;
            try
            {
                s_Builders[sceneName]();
            }
            catch (Exception e)
            {
                SceneRuntime.Report(e);
            }
            finally
            {
                s_Building = previous;
            }
        }

        internal static void Reset()
        {
            s_Builders.Clear();
            s_Loaded.Clear();
            s_NextHandle = 1;
            s_Active = 1;
            s_Building = 0;
            s_Loaded[1] = "Untitled";
        }

        // Reaches progress 0.9 on the frame after the call; on a later frame where allowSceneActivation is true it builds the scene.
        private sealed class SceneLoadOperation : AsyncOperation
        {
            private readonly string m_Scene;
            private readonly LoadSceneMode m_Mode;

            public SceneLoadOperation(string scene, LoadSceneMode mode)
            {
                m_Scene = scene;
                m_Mode = mode;
            }

            protected override void OnFrame()
            {
                if (progress < 0.9f)
                {
                    // Unity raises progress step by step as the scene loads; this stub jumps
                    // straight to 0.9 on the first frame and builds the scene only on a later
                    // frame, even when allowSceneActivation is already true.
                    progress = 0.9f;
                    return;
                }
                if (!allowSceneActivation) return;
                Build(m_Scene, m_Mode);
                Complete();
            }
        }
    }
}
