using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One task item of the "album_task" config: what must be done (type, para_1, para_2, goal
    /// types), with which avatars and in which level range.
    /// </summary>
    public interface ITaskItem
    {
        int id { get; }
        TaskItem.TaskType type { get; }
        /// <summary>
        /// A localization key for the description.
        /// </summary>
        string inform { get; }
        /// <summary>
        /// The value the stored progress must reach.
        /// </summary>
        int para_1 { get; }
        int para_2 { get; }
        bool isSingCount { get; }
        /// <summary>
        /// 0 or less means no lower bound.
        /// </summary>
        int startLevel { get; }
        /// <summary>
        /// 0 or less means no upper bound.
        /// </summary>
        int endLevel { get; }
        List<int> avatars { get; }
        List<int> goal_type { get; }
    }

    /// <summary>
    /// The task items by id.
    /// </summary>
    public interface ITaskItemConfig : IUpdateable
    {
        ITaskItem GetTaskItem(int id);
    }

    public class TaskItem : ITaskItem, IUpdateable
    {
        /// <summary>
        /// The kinds of task item. The config names the kind by its member name.
        /// </summary>
        public enum TaskType
        {
            Pass_Level,
            Achieve_Score,
            Clear_Block,
            Use_Skill,
            Collection_Star_Count,
            Defeat_Level,
            Get_ThreeStar,
            ThreeStar_Pass_Level,
            OneStep_Clear_Block,
            Challenge_Combo,
            Remain_Step_Pass_Level,
            More_Step_Pass_Level,
            Less_Step_Pass_Level
        }

        private readonly List<int> _avatars = new List<int>();
        private readonly List<int> _goalType = new List<int>();

        public int id { get; private set; }

        public TaskType type { get; private set; }

        public string inform { get; private set; }

        public int para_1 { get; private set; }

        public int para_2 { get; private set; }

        public bool isSingCount { get; private set; }

        public int startLevel { get; private set; }

        public int endLevel { get; private set; }

        public List<int> avatars
        {
            get { return _avatars; }
        }

        public List<int> goal_type
        {
            get { return _goalType; }
        }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            type = Item.ParseName<TaskType>(data.GetString("type", null));
            inform = data.GetString("inform", null);
            para_1 = data.GetInt("para_1", 0);
            para_2 = data.GetInt("para_2", 0);
            isSingCount = data.GetBoolean("isSingCount", false);
            startLevel = data.GetInt("startLevel", 0);
            endLevel = data.GetInt("endLevel", 0);
            _avatars.Clear();
            foreach (var avatar in data.GetCollection("avatars", new JSONArray()))
            {
                _avatars.Add(avatar.AsInt);
            }
            _goalType.Clear();
            foreach (var goal in data.GetCollection("goal_type", new JSONArray()))
            {
                _goalType.Add(goal.AsInt);
            }
        }
    }

    public class TaskItemConfig : ITaskItemConfig
    {
        private readonly Dictionary<int, ITaskItem> _taskItems = new Dictionary<int, ITaskItem>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public ITaskItem GetTaskItem(int id)
        {
            ITaskItem item = null;
            _taskItems.TryGetValue(id, out item);
            return item;
        }

        public void Update(JSONNode data)
        {
            _taskItems.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var item = new TaskItem();
                item.Update(node);
                _taskItems[item.id] = item;
            }
        }
    }
}
