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
    }

    public partial interface IUser
    {
        /// <summary>
        /// Null for a task item never counted.
        /// </summary>
        TaskItemData GetTaskItemData(int taskItemId);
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
        public Dictionary<int, List<int>> newTaskUnlocked { get; set; } = new Dictionary<int, List<int>>();
        public List<int> completeSharedPuzzleTaskIDList { get; set; } = new List<int>();

        public TaskItemData GetTaskItemData(int taskItemId)
        {
            TaskItemData data;
            taskItemDatas.TryGetValue(taskItemId, out data);
            return data;
        }
    }
}
