/*
 * Fills one task-item row with a description that can include up to two localized avatar names, a
 * progress line and a visibility state. An unfinished item stays fully visible. A completed item
 * is hidden, unless the user's new-unlock list for this task holds it: in that case it fades out
 * once, is removed from that list, and the user data is saved, so later refreshes hide it at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskDetailItem_UGUI : MonoBehaviour
{
#pragma warning disable 0649
    public CanvasGroup canvasGroup;
    public Text desc;
    public Text proggress;
#pragma warning restore 0649

    private int index;
    private int taskId;
    private int taskItemId;

    public void SetData(int _index, int _taskId, int _taskItemId)
    {
        index = _index;
        taskId = _taskId;
        taskItemId = _taskItemId;

        ITaskItem taskInfo = ModelInstance.Instance.taskItemConfig.GetTaskItem(taskItemId);
        // An unknown item id leaves the row's texts and alpha unchanged.
        if (taskInfo == null) return;
        TaskItemData itemData = ModelInstance.Instance.user.GetTaskItemData(taskItemId);

        string progStr = string.Empty;
        int taskCount = taskInfo.para_1;
        int numbs = itemData == null ? 0 : itemData.currentValue;
        // A single-count item shows only the current value. Otherwise both values are shown, so 2
        // of 5 passes 2 and 5 to "album_num_tips1"; missing user data counts as 0.
        if (taskInfo.isSingCount)
        {
            progStr += calmefen.Base.Localization.GetTextFormat("album_num_tips2", numbs);
        }
        else
        {
            progStr += calmefen.Base.Localization.GetTextFormat("album_num_tips1", numbs, taskCount);
        }

        // Two empty names are prepared so the inform format always receives two arguments; with
        // one avatar, the second name stays empty.
        List<string> names = new List<string> { string.Empty, string.Empty };
        for (int i = 0; i < taskInfo.avatars.Count; i++)
        {
            names[i] = calmefen.Base.Localization.GetText(AvatarConfig.Instance.GetAvatar(taskInfo.avatars[i]).name, string.Empty);
        }

        desc.text = calmefen.Base.Localization.GetTextFormat(taskInfo.inform, names[0], names[1]);
        proggress.text = progStr;

        //alpha
        canvasGroup.alpha = 1;
        if (itemData != null && itemData.isCpmplete)
        {
            List<int> taskIds;
            ModelInstance.Instance.user.newTaskUnlocked.TryGetValue(taskId, out taskIds);
            if (taskIds != null && taskIds.Contains(taskItemId))
            {
                // Starts an alpha tween toward 0 on the row and then marks the unlock as seen, so
                // the fade plays only once.
                TweenAlpha.Begin(canvasGroup.gameObject, 1, 0);

                taskIds.Remove(taskItemId);
                ModelInstance.Instance.saveUser.Dispatch(false);
            }
            else
            {
                canvasGroup.alpha = 0;
            }
        }


    }
}
