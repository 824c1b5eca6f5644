using System;
using UnityEngine;
using UnityEngine.SceneManagement;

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
            SceneManager.Register("Splash", () => new GameObject("SplashLoading").AddComponent<SplashLoading>());
            SceneManager.Register("Loading", () => new GameObject("Loading"));
            SceneManager.LoadScene("Splash");
        }

        public static void Run(int frames)
        {
            FrameDriver.Run(frames, FRAME_TIME);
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
