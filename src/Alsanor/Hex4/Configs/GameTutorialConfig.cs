using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The tutorials shown over the game views, from the "gameui_tutorial_config" config, by view.
    /// </summary>
    public class GameTutorialConfig : IUpdateable
    {
        /// <summary>
        /// The tutorial steps of one view, in order.
        /// </summary>
        public class GameTutorialInfo : IUpdateable
        {
            /// <summary>
            /// One step: its tutorial id and the localization key of its words.
            /// </summary>
            public class TutorialStepInfo : IUpdateable
            {
                public int tutorialID { get; private set; }

                public string words { get; private set; }

                public void Update(JSONNode data)
                {
                    tutorialID = data.GetInt("tutorialID", 0);
                    words = data.GetString("words", null);
                }
            }

            private readonly List<TutorialStepInfo> _steps = new List<TutorialStepInfo>();

            public string viewName { get; private set; }

            public List<TutorialStepInfo> steps
            {
                get { return _steps; }
            }

            public void Update(JSONNode data)
            {
                viewName = data.GetString("viewName", null);
                _steps.Clear();
                foreach (var node in data.GetCollection("steps", new JSONArray()))
                {
                    var step = new TutorialStepInfo();
                    step.Update(node);
                    _steps.Add(step);
                }
            }
        }

        private static readonly GameTutorialConfig _instance = new GameTutorialConfig();

        private readonly List<GameTutorialInfo> _tutorials = new List<GameTutorialInfo>();

        public static GameTutorialConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Null when the view has no tutorial.
        /// </summary>
        public static GameTutorialInfo GetTutorialByViewName(string viewName)
        {
            foreach (var info in _instance._tutorials)
            {
                if (info.viewName == viewName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// The step with that tutorial id in any view; null when there is none.
        /// </summary>
        public static GameTutorialInfo.TutorialStepInfo GetTutorialStepByID(int tutorialID)
        {
            foreach (var info in _instance._tutorials)
            {
                foreach (var step in info.steps)
                {
                    if (step.tutorialID == tutorialID)
                    {
                        return step;
                    }
                }
            }
            return null;
        }

        public void Update(JSONNode data)
        {
            _tutorials.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var info = new GameTutorialInfo();
                info.Update(node);
                _tutorials.Add(info);
            }
        }
    }
}
