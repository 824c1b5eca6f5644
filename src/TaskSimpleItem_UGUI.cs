/*
 * Renders one task icon with mask objects over its item slots. A task counts as special when any
 * of its four items has avatars; the special mask list is then shown and used, and the normal list
 * is hidden. Each mask in the chosen list is hidden once its matching item is complete. The finger
 * flag shows only while none of the checked items is complete. A click plays a sound and reports
 * taskId to the callback.
 */
using calmefen;
using calmefen.Base;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskSimpleItem_UGUI : MonoBehaviour
{
    public List<GameObject> maskObjList = new List<GameObject>();
    public List<GameObject> maskSpecialObjList = new List<GameObject>();

#pragma warning disable 0649
    public Image icon;
    public GameObject fingerFlag;
#pragma warning restore 0649

    private int taskId;
    private Action<int> onSelectCallBack;


    public void SetData(int _taskId, Action<int> _onSelectCallBack)
    {
        taskId = _taskId;
        onSelectCallBack = _onSelectCallBack;

        ITask taskInfo = ModelInstance.Instance.taskConfig.GetTask(taskId);
        // An unknown task id leaves the icon, masks and flag unchanged.
        if (taskInfo == null) return;

        // If the sprite fails to load, the previous icon sprite stays in place.
        Sprite ico = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + taskInfo.icoName);
        if (null != ico)
        {
            icon.sprite = ico;
        }

        bool isSpecialTask = IsSpecialTaskItem(taskInfo);
        List<GameObject> currentMaskObjList = isSpecialTask ? maskSpecialObjList : maskObjList;
        SetSpecialMask(isSpecialTask);

        bool showFingerFlag = true;
        List<int> taskItemIds = ModelInstance.Instance.taskConfig.GetTaskItems(taskId);
        // Mask i pairs with the i-th id from GetTaskItems, and the number of masks in the chosen
        // list sets how many items are checked.
        for (int i = 0; i < currentMaskObjList.Count; i++)
        {
            TaskItemData itemData = ModelInstance.Instance.user.GetTaskItemData(taskItemIds[i]);
            currentMaskObjList[i].SetActive(itemData == null || !itemData.isCpmplete);
            if (itemData != null && itemData.isCpmplete)
            {
                showFingerFlag = false;
            }
        }
        fingerFlag.SetActive(showFingerFlag);
    }

    public void OnClickItem()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon, 0.26f, true);

        if (onSelectCallBack != null) onSelectCallBack(taskId);
    }

    /// <summary>
    /// ORs the four checks; items with no config entry are ignored, so a task is special when at
    /// least one existing item lists avatars.
    /// </summary>
    private bool IsSpecialTaskItem(ITask taskInfo)
    {
        bool isSpecialTask = false;
        ITaskItemConfig taskItemConfig = ModelInstance.Instance.taskItemConfig;
        ITaskItem task1 = taskItemConfig.GetTaskItem(taskInfo.task1);
        ITaskItem task2 = taskItemConfig.GetTaskItem(taskInfo.task2);
        ITaskItem task3 = taskItemConfig.GetTaskItem(taskInfo.task3);
        ITaskItem task4 = taskItemConfig.GetTaskItem(taskInfo.task4);
        isSpecialTask |= task1 != null && !task1.avatars.IsNullOrEmpty();
        isSpecialTask |= task2 != null && !task2.avatars.IsNullOrEmpty();
        isSpecialTask |= task3 != null && !task3.avatars.IsNullOrEmpty();
        isSpecialTask |= task4 != null && !task4.avatars.IsNullOrEmpty();

        return isSpecialTask;
    }

    /// <summary>
    /// Shows one mask list and hides the other, so only the list chosen in SetData is visible.
    /// </summary>
    private void SetSpecialMask(bool isSpecialTask)
    {
        for (int i = maskObjList.Count - 1; i >= 0; --i)
        {
            maskObjList[i].SetActive(!isSpecialTask);
        }
        for (int i = maskSpecialObjList.Count - 1; i >= 0; --i)
        {
            maskSpecialObjList[i].SetActive(isSpecialTask);
        }
    }
}
