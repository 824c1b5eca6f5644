using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using calmefen.Base;
using Hex4.Example;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hex4.Tests
{
    /// <summary>
    /// Starts the program as the example does, in a data folder of the test's own.
    /// </summary>
    public static class Program
    {
        public const int START_FRAMES = 400;

        public static string dataPath;

        /// <summary>
        /// What the program wrote to the console since its last start.
        /// </summary>
        public static StringWriter log;

        /// <summary>
        /// A fresh start in a new data folder; with keepData, the next start of the same player.
        /// </summary>
        public static void Start(bool keepData = false, int frames = START_FRAMES)
        {
            if (!keepData || dataPath == null) {
                dataPath = Path.Combine(Path.GetTempPath(), "hex4-test-" + Guid.NewGuid().ToString("N"));
            }
            Environment.SetEnvironmentVariable("HEX4_DATA", dataPath);
            Console.SetOut(log = new StringWriter());
            Host.Start();
            Host.Run(frames);
        }

        public static T Get<T>()
        {
            return ((CrossContext)Context.firstContext).injectionBinder.GetInstance<T>();
        }

        /// <summary>
        /// Collects the events of one type raised from now on.
        /// </summary>
        public static List<T> Record<T>() where T : BaseEventArg
        {
            var list = new List<T>();
            EventManager.AddEvent<T>(list, (sender, arg) => list.Add((T)arg));
            return list;
        }

        /// <summary>
        /// The rows a list view shows, in order.
        /// </summary>
        public static List<T> Rows<T>(calmefen.ListView list) where T : Component
        {
            return Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).GetComponent<T>()).ToList();
        }

        public static PopupMessageView_UGUI Popup()
        {
            return calmefen.UIManager.GetUIComponent<PopupMessageView_UGUI>();
        }

        /// <summary>
        /// Raises the event as its sender in the game would.
        /// </summary>
        public static void Raise(BaseEventArg arg)
        {
            EventManager.InvokeEvent(null, arg);
        }

        public static void NoExceptions()
        {
            Assert.Empty(FrameDriver.Exceptions);
        }

        public static void NoErrors()
        {
            Assert.DoesNotContain("[Error]", log.ToString());
        }
    }
}
