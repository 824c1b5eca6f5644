using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The tutorials over the menu views, from the "tutorial_ui_config" config: which view and
    /// event start each, its level conditions and its steps.
    /// </summary>
    public class UITutorialConfig : IUpdateable
    {
        /// <summary>
        /// One step of a UI tutorial: the target object and view, the words and who says them, the
        /// hand, the mask and the timing.
        /// </summary>
        public class UITutorialStepInform : IUpdateable
        {
            public string viewName { get; private set; }

            /// <summary>
            /// The name of the object tagged Tutorial that the step points at.
            /// </summary>
            public string gameObj { get; private set; }

            public string words { get; private set; }

            public string WordsPos { get; private set; }

            public string characterName { get; private set; }

            public string characterIcon { get; private set; }

            /// <summary>
            /// 0 means no voice.
            /// </summary>
            public int voice { get; private set; }

            public bool showHand { get; private set; }

            public int handType { get; private set; }

            public float handRotation_x { get; private set; }

            public float handRotation_y { get; private set; }

            public float handRotation_z { get; private set; }

            public bool showMask { get; private set; }

            public float maskAlpha { get; private set; }

            /// <summary>
            /// Seconds before the step is drawn.
            /// </summary>
            public float delayTime { get; private set; }

            /// <summary>
            /// When set, the tutorial counts as done once its first step shows.
            /// </summary>
            public bool disposable { get; private set; }

            public string openPictureBook { get; private set; }

            /// <summary>
            /// The funnel tracking name; empty or "0" means none.
            /// </summary>
            public string funnelTrack { get; private set; }

            public void Update(JSONNode data)
            {
                viewName = data.GetString("viewName", null);
                gameObj = data.GetString("gameObj", null);
                words = data.GetString("words", null);
                WordsPos = data.GetString("WordsPos", null);
                characterName = data.GetString("characterName", null);
                characterIcon = data.GetString("characterIcon", null);
                voice = data.GetInt("voice", 0);
                showHand = data.GetBoolean("showHand", false);
                handType = data.GetInt("handType", 0);
                handRotation_x = data.GetFloat("handRotation_x", 0f);
                handRotation_y = data.GetFloat("handRotation_y", 0f);
                handRotation_z = data.GetFloat("handRotation_z", 0f);
                showMask = data.GetBoolean("showMask", false);
                maskAlpha = data.GetFloat("maskAlpha", 0f);
                delayTime = data.GetFloat("delayTime", 0f);
                disposable = data.GetBoolean("disposable", false);
                openPictureBook = data.GetString("openPictureBook", null);
                funnelTrack = data.GetString("funnelTrack", null);
            }
        }

        /// <summary>
        /// One UI tutorial: the view that starts it, the event it waits for (empty means any),
        /// the level it opens on and the level that must be cleared (0 or less means no
        /// condition), and its steps from 1.
        /// </summary>
        public class UITutorialInform : IUpdateable
        {
            private readonly List<UITutorialStepInform> _steps = new List<UITutorialStepInform>();

            public int id { get; private set; }

            public string triggerView { get; private set; }

            public string eventName { get; private set; }

            public int openLevelId { get; private set; }

            public int completeLevelId { get; private set; }

            public List<UITutorialStepInform> steps
            {
                get { return _steps; }
            }

            public void Update(JSONNode data)
            {
                id = data.GetInt("id", 0);
                triggerView = data.GetString("triggerView", null);
                eventName = data.GetString("eventName", null);
                openLevelId = data.GetInt("openLevelId", 0);
                completeLevelId = data.GetInt("completeLevelId", 0);
                _steps.Clear();
                foreach (var node in data.GetCollection("steps", new JSONArray()))
                {
                    var step = new UITutorialStepInform();
                    step.Update(node);
                    _steps.Add(step);
                }
            }
        }

        private static readonly UITutorialConfig _instance = new UITutorialConfig();

        private readonly List<UITutorialInform> _tutorials = new List<UITutorialInform>();

        public static UITutorialConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// A new list of every tutorial id, in config order.
        /// </summary>
        public static List<int> GetTutorialIds()
        {
            var ids = new List<int>();
            foreach (var tutorial in _instance._tutorials)
            {
                ids.Add(tutorial.id);
            }
            return ids;
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public static UITutorialInform GetUITutorialById(int id)
        {
            foreach (var tutorial in _instance._tutorials)
            {
                if (tutorial.id == id)
                {
                    return tutorial;
                }
            }
            return null;
        }

        /// <summary>
        /// Step number step (from 1) of the tutorial; null when the tutorial or the step is
        /// missing.
        /// </summary>
        public static UITutorialStepInform GetUiTutoriaStepInform(int id, int step)
        {
            var tutorial = GetUITutorialById(id);
            if (tutorial == null || step < 1 || step > tutorial.steps.Count)
            {
                return null;
            }
            return tutorial.steps[step - 1];
        }

        /// <summary>
        /// A new list of the ids of the tutorials the view starts, in config order.
        /// </summary>
        public static List<int> GetTutorByTriggerView(string viewName)
        {
            var ids = new List<int>();
            foreach (var tutorial in _instance._tutorials)
            {
                if (tutorial.triggerView == viewName)
                {
                    ids.Add(tutorial.id);
                }
            }
            return ids;
        }

        /// <summary>
        /// A new list of the levels the tutorials require cleared, leaving out those with none.
        /// </summary>
        public List<int> GetAllCompleteLevel()
        {
            var levels = new List<int>();
            foreach (var tutorial in _tutorials)
            {
                if (tutorial.completeLevelId > 0)
                {
                    levels.Add(tutorial.completeLevelId);
                }
            }
            return levels;
        }

        public void Update(JSONNode data)
        {
            _tutorials.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var tutorial = new UITutorialInform();
                tutorial.Update(node);
                _tutorials.Add(tutorial);
            }
        }
    }
}
