using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The progress of one album task item.
    /// </summary>
    public class TaskItemData
    {
        public int currentValue;
        public bool isCpmplete;

        /// <summary>
        /// A single-count value is one level's own: the best is kept; otherwise it adds to the progress.
        /// </summary>
        public void SetCurrentValue(int value, bool isSingCount)
        {
            currentValue = isSingCount ? System.Math.Max(currentValue, value) : currentValue + value;
        }
    }

    /// <summary>
    /// An album's state: all its items done, its reward mailed, its share reward given.
    /// </summary>
    public class TaskData
    {
        public int id;
        public bool IsComplte;
        public bool reward;
        public int sharereward;
    }

    public partial interface IUser
    {
        /// <summary>
        /// Null for a task item never counted.
        /// </summary>
        TaskItemData GetTaskItemData(int taskItemId);
        /// <summary>
        /// The item's progress, made on first use.
        /// </summary>
        TaskItemData EnsureTaskItemData(int taskItemId);
        /// <summary>
        /// Null for an album never counted.
        /// </summary>
        TaskData GetTaskData(int taskId);
        /// <summary>
        /// The album's state, made on first use.
        /// </summary>
        TaskData EnsureTaskData(int taskId);
        /// <summary>
        /// Album id to the ids of its items completed but not yet shown in the album.
        /// </summary>
        Dictionary<int, List<int>> newTaskUnlocked { get; }
        /// <summary>
        /// The albums whose share has been rewarded.
        /// </summary>
        List<int> completeSharedPuzzleTaskIDList { get; }
    }

    public partial class User
    {
        public Dictionary<int, TaskItemData> taskItemDatas { get; set; } = new Dictionary<int, TaskItemData>();
        public Dictionary<int, TaskData> taskDatas { get; set; } = new Dictionary<int, TaskData>();
        public Dictionary<int, List<int>> newTaskUnlocked { get; set; } = new Dictionary<int, List<int>>();
        public List<int> completeSharedPuzzleTaskIDList { get; set; } = new List<int>();

        public TaskItemData GetTaskItemData(int taskItemId)
        {
            TaskItemData data;
            taskItemDatas.TryGetValue(taskItemId, out data);
            return data;
        }

        public TaskItemData EnsureTaskItemData(int taskItemId)
        {
            if (!taskItemDatas.ContainsKey(taskItemId)) taskItemDatas[taskItemId] = new TaskItemData();
            return taskItemDatas[taskItemId];
        }

        public TaskData GetTaskData(int taskId)
        {
            TaskData data;
            taskDatas.TryGetValue(taskId, out data);
            return data;
        }

        public TaskData EnsureTaskData(int taskId)
        {
            if (!taskDatas.ContainsKey(taskId)) taskDatas[taskId] = new TaskData { id = taskId };
            return taskDatas[taskId];
        }
    }
}
