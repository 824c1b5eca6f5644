/*
 * Tracks task progress after a level ends and hands out task rewards. Each task item type is
 * mapped in a static table to a check that reads the current level, stars, score, avatar or round
 * stats, writes a progress value into the item's saved data, and returns whether the item's
 * conditions held. RefshTask walks every unfinished task and marks items whose check passes and
 * whose saved value has reached para_1. Once all of a task's items are done, it completes the task
 * and grants its mails through GetTaskAward, then saves and opens the task view. Both handlers do
 * nothing until the highest cleared main level reaches taskUnlockLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using calmefen.Base;
using calmefen;
using Prineza;

namespace Alsanor.Hex4{
	public class TaskMediator_UGUI : IMediator_UGUI
	{
		/// <summary>
		/// Cached from ModelInstance in InitDate; null until OnRegister runs.
		/// </summary>
		private IUser _user;
		private ITaskConfig _taskConfig;
		private ITaskItemConfig _taskItemConfig;
		/// <summary>
		/// Static and shared by all instances; filled on register and cleared on remove.
		/// </summary>
		private static Dictionary<TaskItem.TaskType,Func<ITaskItem,bool>> funcDic = new Dictionary<TaskItem.TaskType, Func<ITaskItem, bool>>();

		/// <summary>
		/// Each check reads the level index from the service at call time, so stars and score refer
		/// to whatever index the service holds when RefshTask runs.
		/// </summary>
		private int GetCurLevel{
			get{
				return ModelInstance.Instance.levelListService.currentLevelIndex;
			}
		}
		private int GetCurLevelStar{
			get{
				return ModelInstance.Instance.user.GetLevelData(GetCurLevel).star;
			}
		}
		private int GetCurScore{
			get{
				return ModelInstance.Instance.user.GetLevelData(GetCurLevel).score;
			}
		}
		private int GetCurAvatar{
			get{
				return _user.GetCurrentAvatar();
			}
		}
		/// <summary>
		/// Set from the refresh event before any check runs; the win-based checks read it.
		/// </summary>
		private bool IsWin{
			get;set;
		}

		[Inject]
		public SaveUserSignal saveSingle {get;set;}

		public TaskMediator_UGUI(){
		}


		public void OnRegister(){
			EventManagerExtensionsClass.AddEvent<UIEventArgs.TaskRefshArg> (this, RefshTask);
			EventManagerExtensionsClass.AddEvent<UIEventArgs.ShareTaskArg> (this, ShareTask);
			// InitDate uses Dictionary.Add, so registering a second time before OnRemove clears
			// the static table throws on the first duplicate type.
			InitDate ();
		}

		public void OnRemove(){
			EventManagerExtensionsClass.RemoveAllEvent (this);
			// Clearing the shared table lets a later OnRegister fill it again.
			funcDic.Clear ();
		}

		/// <summary>
		/// Thirteen task types get a check; any other type is logged and skipped by RefshTask.
		/// </summary>
		private void InitDate(){
			_user = ModelInstance.Instance.user;
			_taskConfig = ModelInstance.Instance.taskConfig;
			_taskItemConfig = ModelInstance.Instance.taskItemConfig;

			funcDic.Add (TaskItem.TaskType.Pass_Level, PassLevel);
			funcDic.Add (TaskItem.TaskType.Achieve_Score, AchieveScore);
			funcDic.Add (TaskItem.TaskType.Clear_Block, ClearBlock);
			funcDic.Add (TaskItem.TaskType.Use_Skill, UseSkill);
			funcDic.Add (TaskItem.TaskType.Challenge_Combo, ChallengeCombo);
			funcDic.Add (TaskItem.TaskType.Get_ThreeStar, GetThreeStar);
			funcDic.Add (TaskItem.TaskType.OneStep_Clear_Block, OneStepClearBlock);
			funcDic.Add (TaskItem.TaskType.ThreeStar_Pass_Level, ThreeStarPassLevel);
			funcDic.Add (TaskItem.TaskType.Defeat_Level, DefeatLevel);
			funcDic.Add (TaskItem.TaskType.Remain_Step_Pass_Level, RemainStepPassLevel);
			funcDic.Add (TaskItem.TaskType.More_Step_Pass_Level, MoreStepPassLevel);
			funcDic.Add (TaskItem.TaskType.Less_Step_Pass_Level, LessStepPassLevel);
			funcDic.Add (TaskItem.TaskType.Collection_Star_Count, CollectionStarCount);
		}

		/// <summary>
		/// 刷新任务数据
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="arg">Argument.</param>
		private void RefshTask(object sender,calmefen.Base.BaseEventArg arg){
			//关闭任务系统
			if (ModelInstance.Instance.settings.taskUnlockLevel > ModelInstance.Instance.user.GetMaxClearedMainLevel()) {
				return;
			}
			
			// The win flag is stored before the loop because the checks read IsWin, not the
			// argument.
			UIEventArgs.TaskRefshArg argTmp = arg as UIEventArgs.TaskRefshArg;
			IsWin = argTmp.isWin;
			List<int> taskIds = _taskConfig.GetTasks ();
			List<int> taskItemIds = new List<int> ();
			for (int i = 0; i < taskIds.Count; i++) {

				TaskData taskData = _user.EnsureTaskData (taskIds [i]);
				if (taskData.IsComplte) {
					continue;
				}
				ITask task = _taskConfig.GetTask (taskIds[i]);
				List<int> aboutTaskItemIds = _taskConfig.GetTaskItems (taskIds [i]);
				// One flag per item of this task, true when the item was done earlier or is done
				// in this pass; the task completes only if none is false.
				List<bool> aboutComplete = new List<bool> ();
				// taskItemIds is reused across tasks and holds only the items newly finished for
				// the current task.
				taskItemIds.Clear ();
				for (int j = 0; j < aboutTaskItemIds.Count; j++) {
					aboutComplete.Add (false);
					TaskItemData taskItemData = _user.EnsureTaskItemData (aboutTaskItemIds [j]);
					if (taskItemData.isCpmplete) {
						aboutComplete [j] = true;
						continue;
					}
					ITaskItem taskItem = _taskItemConfig.GetTaskItem (aboutTaskItemIds [j]);
					// An unmapped type stays false in aboutComplete, so its task cannot complete.
					if (!funcDic.ContainsKey (taskItem.type)) {
						Debug.Log ("unknown taskitem type : " + taskItem.type);
						continue;
					}
					// The check runs first and updates the saved value, and only then is that
					// value compared with para_1. For example, a score item with para_1 5000
					// finishes once the value left by SetCurrentValue is at least 5000 while the
					// check passes.
					if (funcDic [taskItem.type] (taskItem) && taskItemData.currentValue >= taskItem.para_1) {
						taskItemData.isCpmplete = true;
						aboutComplete [j] = true;
						taskItemIds.Add (taskItem.id);
					}
				}
				// Nothing is saved or shown unless at least one item finished in this pass.
				if (taskItemIds.Count > 0) {
					// Example: items that were already done, done now and not done give flags
					// true, true, false, so the new item is recorded but the task stays open.
					bool allCompleteThis = !aboutComplete.Exists (a => {
						return !a;
					});
					if (allCompleteThis) {
						taskData.IsComplte = true;
						// IsComplte is set first because GetTaskAward returns early for a task
						// that is not yet complete.
						GetTaskAward (taskData.id);
						// A completed task counts one toward the achievement.
						EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementDataRefresh (Achievement.Achievement_Type.Achievement_Type_Task, 1, false));
					}
					// newTaskUnlocked collects the newly finished item IDs per task; entries are
					// appended, not replaced.
					if (!_user.newTaskUnlocked.ContainsKey (taskData.id)) {
						_user.newTaskUnlocked.Add(taskData.id, new List<int>());
					}
					_user.newTaskUnlocked [taskData.id].AddRange (taskItemIds);

					saveSingle.Dispatch (false);

					foreach(int id in taskItemIds) {
						TrackEvent (id);
					}
					List<int> allCompleteLevel = UITutorialConfig.GetInstance().GetAllCompleteLevel();
					int curLevelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
					// The view opens unless the current level is in the tutorial's complete-level
					// list. The one exception is canOpenTaskGetViewInTutorialLevel, which still
					// opens it. OpenUI is called once per task with new items.
					if (!allCompleteLevel.Contains(curLevelIndex) || curLevelIndex == ModelInstance.Instance.settings.canOpenTaskGetViewInTutorialLevel) {
						calmefen.UIManager.OpenUI<TaskGetView_UGUI> (new UIViewArgs.OpenTaskGetViewArg {
							albumId = taskData.id,
							taskIds = taskItemIds
						});
					}
				}

			}
		}

		private void TrackEvent(int taskItemCompleteId) {
			List<object> datas = new List<object>();
			datas.Add(taskItemCompleteId);
			ModelInstance.Instance.pitayaService.SendLogInfo("task_get",datas);
		}

		/// <summary>
		/// 发奖
		/// </summary>
		/// <param name="taskId">Task identifier.</param>
		private void GetTaskAward(int taskId){
			TaskData data = _user.GetTaskData (taskId);
			if (data == null) {
				return;
			}
			if (!data.IsComplte) {
				return;
			}

			// The reward flag makes this a one-time grant: it is set before the mails are added,
			// and a second call for the same task returns here.
			if (data.reward) {
				return;
			}
			data.reward = true;
			ITask task = ModelInstance.Instance.taskConfig.GetTask (taskId);

			// Each mail ID of the task is added as a local mail; a task with no mail IDs still
			// saves and refreshes the mail count.
			for (int i = 0; i < task.mailIds.Count; i++) {
				ModelInstance.Instance.user.AddLocalMail (task.mailIds [i]);
			}
			saveSingle.Dispatch (false);
			EventManagerExtensionsClass.InvokeEvent (this, new UIEventArgs.RefreshUnReadMailCountInMapScreen ());
		}

		private void ShareTask(object sender, calmefen.Base.BaseEventArg arg){
			//关闭任务系统
			if (ModelInstance.Instance.settings.taskUnlockLevel > ModelInstance.Instance.user.GetMaxClearedMainLevel()) {
				return;
			}
			UIEventArgs.ShareTaskArg taskArg = (UIEventArgs.ShareTaskArg)arg;
			int taskId = taskArg.taskId;
			// Sharing needs a completed task; an unknown ID or an open task raises nothing.
			TaskData taskData = _user.GetTaskData (taskId);
			if (taskData == null || !taskData.IsComplte) {
				return;
			}
			// isGetReward is true only while sharereward is 0 or less, and the same argument
			// object is raised again with that flag set.
			taskArg.isGetReward = (taskData.sharereward <= 0);
			EventManagerExtensionsClass.InvokeEvent (this, taskArg);
			saveSingle.Dispatch (false);
		}

		#region 条件判定

		/// <summary>
		/// 判定当前关卡是否处于开始关卡至结束关卡的区间的关卡，包括两端关卡
		/// </summary>
		/// <returns><c>true</c>, if current level match was ised, <c>false</c> otherwise.</returns>
		/// <param name="startLevel">Start level.</param>
		/// <param name="endLevel">End level.</param>
		private bool IsCurrentLevelMatch(int startLevel,int endLevel){
			bool isMatch = true;
			// A bound of 0 or less means no bound on that side. Example: start 5, end 0 accepts
			// level 7 but not 3; start 5, end 10 accepts 5 through 10.
			if (startLevel > 0) {
				if (GetCurLevel < startLevel) {
					isMatch = false;
				}
			}
			if (endLevel > 0) {
				if (GetCurLevel > endLevel) {
					isMatch = false;
				}
			}
			return isMatch;
		}

		/// <summary>
		/// 判定当前使用角色在数组中
		/// </summary>
		/// <returns><c>true</c>, if skin match was ised, <c>false</c> otherwise.</returns>
		/// <param name="avatarID">Avatar I.</param>
		private bool IsAvatarMatch(List<int> avatarID){
			bool isMatch = false;
			bool hasAvatarData = false;
			for(int i = 0;i < avatarID.Count;i++){
				int resultAvatarId = avatarID[i];
				// IDs of 0 or less are ignored. If no positive ID is listed, including an empty
				// list, any avatar matches; [0, 3, 5] matches only avatars 3 and 5.
				if (resultAvatarId > 0) {
					hasAvatarData = true;
					if (GetCurAvatar == avatarID [i]) {
						isMatch = true;
					}
				}
			}
			isMatch = isMatch || !hasAvatarData;
			return isMatch;
		}
		#endregion
		#region 任务类型回调
		/// <summary>
		/// 过关
		/// </summary>
		/// <returns><c>true</c>, if level was passed, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool PassLevel(ITaskItem taskItem){
			bool complete = IsWin;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			// A stored star count above 0 is also needed; the value passed to SetCurrentValue is a
			// flat 1 rather than a measured amount.
			complete = complete && GetCurLevelStar > 0;
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}
		/// <summary>
		/// 达到分数
		/// </summary>
		/// <returns><c>true</c>, if score was achieved, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool AchieveScore(ITaskItem taskItem){
			// No win is needed: a loss in range with a matching avatar also records the score.
			bool complete = true;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (GetCurScore, taskItem.isSingCount);
			}
			return complete;
		}
		/// <summary>
		/// 消除方块
		/// </summary>
		/// <returns><c>true</c>, if block was cleared, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool ClearBlock(ITaskItem taskItem){
			// Without live objectives the item is left untouched and reported as not met.
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.objectives == null) {
				return false;
			}
			bool complete = true;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				int currentValue = 0;
				// goal_type lists item type IDs and their counts are summed, so types with counts
				// 4 and 6 record 10.
				foreach (int type in taskItem.goal_type) {
					ItemTypeId typeId = (ItemTypeId)type;
					currentValue += LevelObjectiveSingleton.Instance.objectives.GetTypeCount(typeId);
				}
				data.SetCurrentValue (currentValue, taskItem.isSingCount);
			}
			return complete;
		}

		/// <summary>
		/// 使用技能
		/// </summary>
		/// <returns><c>true</c>, if skill was used, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool UseSkill(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.roundStats == null) {
				return false;
			}
			bool complete = true;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				int currentValue = LevelObjectiveSingleton.Instance.roundStats.skillUseTime;
				data.SetCurrentValue (currentValue, taskItem.isSingCount);
			}
			return complete;
		}

		/// <summary>
		/// 挑战连击
		/// </summary>
		/// <returns><c>true</c>, if combo was challenged, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool ChallengeCombo(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.roundStats == null) {
				return false;
			}
			bool complete = true;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				int currentValue = LevelObjectiveSingleton.Instance.roundStats.amountCombo;
				data.SetCurrentValue (currentValue, taskItem.isSingCount);
			}
			return complete;
		}

		/// <summary>
		/// 获得三星
		/// </summary>
		/// <returns><c>true</c>, if three star was gotten, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool GetThreeStar(ITaskItem taskItem){
			bool complete = true;
			// Any star count above 0 passes here, with no win check; the star count is the
			// recorded value, so para_1 sets how many stars count.
			int starResult = GetCurLevelStar;
			complete = complete && starResult > 0;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (starResult, taskItem.isSingCount);
			}
			return complete;
		}

		/// <summary>
		/// 一步消除方块
		/// </summary>
		/// <returns><c>true</c>, if step clear block was oneed, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool OneStepClearBlock(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.objectives == null) {
				return false;
			}
			bool complete = true;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				List<ItemTypeId> types = new List<ItemTypeId> ();
				foreach (int type in taskItem.goal_type) {
					types.Add ((ItemTypeId)type);
				}
				// para_2 is handed to the objectives' move count lookup together with the goal
				// types, and its result is recorded.
				int currentValue = LevelObjectiveSingleton.Instance.objectives.GetMoveCoutOfItemType (types, taskItem.para_2);
				data.SetCurrentValue (currentValue, taskItem.isSingCount);
			}
			return complete;
		}

		/// <summary>
		/// 通关三星战绩
		/// </summary>
		/// <returns><c>true</c>, if star pass level was threed, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool ThreeStarPassLevel(ITaskItem taskItem){
			bool complete = IsWin;
			// Needs at least MAX_LEVEL_STAR_COUNT stars in the stored level data on top of a win.
			complete = complete && GetCurLevelStar >= GlobalConstants.MAX_LEVEL_STAR_COUNT;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}

		/// <summary>
		/// 失败
		/// </summary>
		/// <returns><c>true</c>, if level was defeated, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool DefeatLevel(ITaskItem taskItem){
			// Passes only on a loss, so this check and the win-based checks exclude each other
			// within one refresh.
			bool complete = !IsWin;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}

		/// <summary>
		/// 以指定剩余步数过关
		/// </summary>
		/// <returns><c>true</c>, if step pass level was remained, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool RemainStepPassLevel(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.round == null) {
				return false;
			}
			bool complete = IsWin;
			// Left moves must equal para_2 exactly: with para_2 3, a win with 3 moves left passes
			// and one with 4 does not.
			complete = complete && LevelObjectiveSingleton.Instance.round.GetLeftMoves() == taskItem.para_2;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}

		/// <summary>
		/// 以剩余步数或更多步数过关
		/// </summary>
		/// <returns><c>true</c>, if step pass level was moreed, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool MoreStepPassLevel(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.round == null) {
				return false;
			}
			bool complete = IsWin;
			// With para_2 3, wins with 3 or more moves left pass.
			complete = complete && LevelObjectiveSingleton.Instance.round.GetLeftMoves() >= taskItem.para_2;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}

		/// <summary>
		/// 以剩余步数或更少步数过关
		/// </summary>
		/// <returns><c>true</c>, if step pass level was lessed, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool LessStepPassLevel(ITaskItem taskItem){
			if (LevelObjectiveSingleton.Instance == null || LevelObjectiveSingleton.Instance.round == null) {
				return false;
			}
			bool complete = IsWin;
			// With para_2 3, wins with 0 to 3 moves left pass.
			complete = complete && LevelObjectiveSingleton.Instance.round.GetLeftMoves() <= taskItem.para_2;
			complete = complete && IsAvatarMatch (taskItem.avatars);
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (1, false);
			}
			return complete;
		}

		/// <summary>
		/// 累计获取星星
		/// </summary>
		/// <returns><c>true</c>, if star count was collectioned, <c>false</c> otherwise.</returns>
		/// <param name="taskItem">Task item.</param>
		private bool CollectionStarCount(ITaskItem taskItem){
			// Unlike the other checks, the avatar is not tested; the current level's star count is
			// passed as the value with the flag false.
			bool complete = IsWin;
			complete = complete && IsCurrentLevelMatch (taskItem.startLevel, taskItem.endLevel);
			if (complete) {
				TaskItemData data = _user.GetTaskItemData (taskItem.id);
				data.SetCurrentValue (GetCurLevelStar, false);
			}
			return complete;
		}
		#endregion
	}
}
