using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One album (picture task) of the "album_pic" config: its texts and picture, the page it is
    /// shown on, its kind, its four task items and the mails it sends when done.
    /// </summary>
    public interface ITask
    {
        int id { get; }
        string name { get; }
        string desc { get; }
        string icoName { get; }
        int pageNum { get; }
        /// <summary>
        /// A Task.TaskType value.
        /// </summary>
        int taskType { get; }
        int task1 { get; }
        int task2 { get; }
        int task3 { get; }
        int task4 { get; }
        List<string> mailIds { get; }
    }

    /// <summary>
    /// The albums, in config order.
    /// </summary>
    public interface ITaskConfig : IUpdateable
    {
        ITask GetTask(int id);
        List<int> GetTasks();
        List<int> GetTaskItems(int taskId);
        List<ITask> GetTasksByType(Task.TaskType taskType);
    }

    public class Task : ITask, IUpdateable
    {
        public enum TaskType
        {
            Task_Main = 0,
            Task_Event = 1
        }

        private readonly List<string> _mailIds = new List<string>();

        public int id { get; private set; }

        public string name { get; private set; }

        public string desc { get; private set; }

        public string icoName { get; private set; }

        public int pageNum { get; private set; }

        public int taskType { get; private set; }

        public int task1 { get; private set; }

        public int task2 { get; private set; }

        public int task3 { get; private set; }

        public int task4 { get; private set; }

        public List<string> mailIds
        {
            get { return _mailIds; }
        }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            name = data.GetString("name", null);
            desc = data.GetString("desc", null);
            icoName = data.GetString("icoName", null);
            pageNum = data.GetInt("pageNum", 0);
            taskType = data.GetInt("taskType", 0);
            task1 = data.GetInt("task1", 0);
            task2 = data.GetInt("task2", 0);
            task3 = data.GetInt("task3", 0);
            task4 = data.GetInt("task4", 0);
            _mailIds.Clear();
            foreach (var mailId in data.GetCollection("mailIds", new JSONArray()))
            {
                _mailIds.Add(mailId.Value);
            }
        }
    }

    public class TaskConfig : ITaskConfig
    {
        private readonly List<ITask> _tasks = new List<ITask>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public ITask GetTask(int id)
        {
            foreach (var task in _tasks)
            {
                if (task.id == id)
                {
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// A new list of every album id, in config order.
        /// </summary>
        public List<int> GetTasks()
        {
            var ids = new List<int>();
            foreach (var task in _tasks)
            {
                ids.Add(task.id);
            }
            return ids;
        }

        /// <summary>
        /// A new list of the album's task item ids, task1 to task4, leaving out empty (0) slots;
        /// empty for an unknown album.
        /// </summary>
        public List<int> GetTaskItems(int taskId)
        {
            var ids = new List<int>();
            ITask task = GetTask(taskId);
            if (task == null)
            {
                return ids;
            }
            foreach (var itemId in new int[] { task.task1, task.task2, task.task3, task.task4 })
            {
                if (itemId > 0)
                {
                    ids.Add(itemId);
                }
            }
            return ids;
        }

        /// <summary>
        /// A new list of the albums of one kind, in config order.
        /// </summary>
        public List<ITask> GetTasksByType(Task.TaskType taskType)
        {
            var list = new List<ITask>();
            foreach (var task in _tasks)
            {
                if (task.taskType == (int)taskType)
                {
                    list.Add(task);
                }
            }
            return list;
        }

        public void Update(JSONNode data)
        {
            _tasks.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var task = new Task();
                task.Update(node);
                _tasks.Add(task);
            }
        }
    }
}
