/*
 * Album view with two tabs, main tasks and event tasks; each tab shows a list page of tasks and a
 * detail page for one task. GetTaskAndSort groups the selected type's task IDs by their pageNum
 * into tasksPerPage. pageSimpleIndex picks the list page, and pageDetailIndex picks a task inside
 * that same page for the detail view. The last and next buttons move whichever of the two panels
 * is active. When a task is fully completed, the share button leads to TakeScreenshot, which
 * writes a JPG to the screenshot file and opens GameTaskShareView_UGUI for the current task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameTaskView_UGUI : MonoBehaviour
{
    //大項目按鈕
    public RectTransform mainTypeBtn;

    //活動項目按鈕
    public RectTransform eventTypeBtn;

    //(0為預設值，此類別對應到GameConfig.TaskType)
    Alsanor.Hex4.Task.TaskType selectTaskType;

    //-------------------------tempView--------------------
    //樸素檢視(目錄)
    public GameObject contentSimple;
    //樸素檢視(目錄)的標題
    public Text simpleTitle;
    /// <summary>
    /// Subtitle of the list page, filled from the "album_name_{type}_{page}" key.
    /// </summary>
    public Text simpleSubTitle;
    //樸素檢視(目錄)用的ListView
    public calmefen.ListView simpleListView;

    //-------------------------detailView--------------------
    //詳細檢視(明細)
    public GameObject contentDetail;
    /// <summary>
    /// Detail title and subtitle, filled from the task's name and desc localization keys.
    /// </summary>
    public Text detailTitle;
    public Text detailSubTitle;

    //已答題目數
    public Text completeNum;
    //全對標誌
    public GameObject allCompleteFlag;

    //圖片顯示用的Image
    public Image detailImage;
    //獎勵詞句
    public Text rewardDesc;
    //獎勵圖片
    public Image rewardIcon;
    //獎勵數量
    public Text rewardNum;

    //紀錄完成標誌
    public GameObject clearFlag;
    //分享按鈕
    public GameObject shareBtn;
    //不能分享按鈕
    public GameObject cantShareBtn;

    //上一頁按鈕
    public GameObject pageLast;
    //下一頁按鈕
    public GameObject pageNext;

    //摭罩
    public GameObject mask;

    //阿嘟SORRY
    public GameObject empty;
    //分享畫面的顯示用背景
    public GameObject screenShotBG;


    //紀錄樸素檢視的當前頁面
    int pageSimpleIndex = 1;
    //紀錄詳細檢視的當前頁面
    int pageDetailIndex = 0;
    //紀錄目錄和明細，每一頁讀到的Task
    Dictionary<int, List<int>> tasksPerPage = new Dictionary<int, List<int>>();

    /// <summary>
    /// Y positions for the two tab buttons: the selected tab sits at selectedTabY, and the other
    /// sits at mainTabY or eventTabY.
    /// </summary>
    int selectedTabY = 750;
    int mainTabY = 710;
    int eventTabY = 703;

    /// <summary>
    /// Cleared when the view opens without a target, so that opening's OnClickMainTask call is
    /// silent; after that, tab clicks play the page-turn sound.
    /// </summary>
    bool playAudio;

    /// <summary>
    /// The task last passed to SelectTask, which TakeScreenshot sends to the share view as
    /// currentTaskId.
    /// </summary>
    int currentTaskID;


    //---------------------------------------------------
    // ui event
    //---------------------------------------------------
    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
        //註冊項目的點擊
        this.AddEvent<TutorialEventArgs.TaskViewTutorial>(ClickTaskItem);
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        // Without a task argument the view opens on the main tab's first list page; with one it
        // jumps to that task's detail page.
        UIViewArgs.OpenTaskViewArg viewArg = arg as UIViewArgs.OpenTaskViewArg;
        //如果沒有設定，就到任務大類別選單
        if (viewArg == null)
        {
            playAudio = false;
            // Resets to main tasks, list page 1, and rebuilds the list; the tab positions and
            // panel states set next repeat what it has already done.
            OnClickMainTask();
            mainTypeBtn.localPosition = new Vector3(-154, selectedTabY);
            eventTypeBtn.localPosition = new Vector3(154, eventTabY);
            empty.SetActive(false);
            mask.SetActive(false);
        }
        else
        {
            // If the ID is not in the config, nothing below runs and the view keeps whatever it
            // showed before.
            Alsanor.Hex4.ITask taskConfig = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(viewArg.taskId);
            //如果可以找的到
            if (taskConfig != null)
            {
                //設定要顯示的類別
                selectTaskType = (Alsanor.Hex4.Task.TaskType)taskConfig.taskType;

                if (selectTaskType == Alsanor.Hex4.Task.TaskType.Task_Main)
                {
                    mainTypeBtn.localPosition = new Vector3(-154, selectedTabY);
                    eventTypeBtn.localPosition = new Vector3(154, eventTabY);
                    empty.SetActive(false);
                }
                else
                {
                    mainTypeBtn.localPosition = new Vector3(-154, mainTabY);
                    eventTypeBtn.localPosition = new Vector3(154, selectedTabY);
                    // The "empty" notice appears only when the config returns null for event
                    // tasks, not when it returns an empty list.
                    List<Alsanor.Hex4.ITask> _list = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(Alsanor.Hex4.Task.TaskType.Task_Event);
                    empty.SetActive(_list == null);
                    contentSimple.SetActive(false);
                }

                //設定樸素檢視的頁面
                pageSimpleIndex = taskConfig.pageNum;
                // pageSimpleIndex must already be the task's page here, because SelectTask looks
                // the task up in tasksPerPage[pageSimpleIndex].
                GetTaskAndSort();

                SelectTask(taskConfig.id);

                // The mask is enabled only on this jump-to-task path.
                mask.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Handled like a close press, so a view on its detail page goes back to its list rather than
    /// closing.
    /// </summary>
    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        CloseBt();
    }

    /// <summary>
    /// Rebuilds the list for pageSimpleIndex, reusing cached item objects. The title keys combine
    /// the type number and the page: type value 1 on page 2 gives "album_title_1_2" and
    /// "album_name_1_2".
    /// </summary>
    void RefreshItemSimple()
    {
        //移除項目
        simpleListView.ClearItem();

        //從目錄中再加入項目
        if (tasksPerPage.ContainsKey(pageSimpleIndex))
        {
            List<int> tasks = tasksPerPage[pageSimpleIndex];
            for (int i = 0; i < tasks.Count; i++)
            {
                GameObject itemObj = simpleListView.PopItemFromCacheOrCreateFromModel();
                TaskSimpleItem_UGUI item = itemObj.GetComponent<TaskSimpleItem_UGUI>();
                // Each item calls SelectTask with its task ID when clicked.
                item.SetData(tasks[i], SelectTask);
                simpleListView.AddItem(itemObj);
            }
        }

        //顯示目前頁面的標題
        simpleTitle.text = calmefen.Base.Localization.GetTextFormat("album_title_" + ((int)selectTaskType) + "_" + pageSimpleIndex);
        simpleSubTitle.text = calmefen.Base.Localization.GetTextFormat("album_name_" + ((int)selectTaskType) + "_" + pageSimpleIndex);

        //此頁沒有的話
        pageLast.SetActive(tasksPerPage.ContainsKey(pageSimpleIndex - 1));
        pageNext.SetActive(tasksPerPage.ContainsKey(pageSimpleIndex + 1));
    }

    /// <summary>
    /// Rebuilds tasksPerPage from the config for selectTaskType, keeping config order within each
    /// page. For example, tasks 5 (page 1), 7 (page 2) and 6 (page 1) give {1: [5, 6], 2: [7]}. A
    /// null list leaves the dictionary empty.
    /// </summary>
    void GetTaskAndSort()
    {
        //讀表
        List<Alsanor.Hex4.ITask> list = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(selectTaskType);
        //整理
        tasksPerPage.Clear();
        if (list != null)
        {
            foreach (Alsanor.Hex4.ITask v in list)
            {
                if (!tasksPerPage.ContainsKey(v.pageNum))
                {
                    tasksPerPage.Add(v.pageNum, new List<int>());
                }

                tasksPerPage[v.pageNum].Add(v.id);
            }
        }
    }

    /// <summary>
    /// Main tab handler. It always starts from list page 1 and hides the detail panel.
    /// </summary>
    public void OnClickMainTask()
    {
        if (playAudio)
        {
            Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f);
        }

        playAudio = true;

        empty.SetActive(false);
        contentSimple.SetActive(true);
        contentDetail.SetActive(false);
        mainTypeBtn.localPosition = new Vector3(-154, selectedTabY);
        eventTypeBtn.localPosition = new Vector3(154, eventTabY);

        selectTaskType = Alsanor.Hex4.Task.TaskType.Task_Main;
        pageSimpleIndex = 1;
        GetTaskAndSort();
        RefreshItemSimple();
    }

    /// <summary>
    /// Event tab handler. It always plays the sound, hides both panels, and rebuilds the list for
    /// event page 1.
    /// </summary>
    public void OnClickEventTask()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f);
        List<Alsanor.Hex4.ITask> _list = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTasksByType(Alsanor.Hex4.Task.TaskType.Task_Event);

        empty.SetActive(_list == null);
        contentSimple.SetActive(false);
        contentDetail.SetActive(false);
        mainTypeBtn.localPosition = new Vector3(-154, mainTabY);
        eventTypeBtn.localPosition = new Vector3(154, selectedTabY);

        selectTaskType = Alsanor.Hex4.Task.TaskType.Task_Event;
        pageSimpleIndex = 1;
        GetTaskAndSort();
        RefreshItemSimple();
    }

    /// <summary>
    /// In the detail view this steps to the next task on the same list page; otherwise to the next
    /// list page. Bounds rely on the button being hidden at the ends.
    /// </summary>
    public void GoToNextPage()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f);
        if (contentDetail.activeSelf)
        {
            pageDetailIndex++;
            RefreshItemDetail();
        }
        else
        {
            pageSimpleIndex++;
            RefreshItemSimple();
        }
    }

    /// <summary>
    /// Mirrors GoToNextPage, stepping backward.
    /// </summary>
    public void GoToLastPage()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PageTurning, 0.26f);
        if (contentDetail.activeSelf)
        {
            pageDetailIndex--;
            RefreshItemDetail();
        }
        else
        {
            pageSimpleIndex--;
            RefreshItemSimple();
        }
    }

    /// <summary>
    /// Fills the detail panel for task taskIds[pageDetailIndex]. Only as many child item slots as
    /// exist get data, but completion is counted over all of the task's items. With 4 items of
    /// which 3 are complete, the panel shows "3" and the disabled share button. A task with no
    /// items counts as complete at once.
    /// </summary>
    void RefreshItemDetail()
    {
        //讀取目前的TaskConfig
        List<int> taskIds = tasksPerPage[pageSimpleIndex];
        List<int> taskItems = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTaskItems(taskIds[pageDetailIndex]);
        //設定目前TaskConfig的明細
        TaskDetailItem_UGUI[] items = detailImage.GetComponentsInChildren<TaskDetailItem_UGUI>();
        int completeCount = 0;
        for (int i = 0; i < taskItems.Count; i++)
        {
            if (items.Length > i)
            {
                items[i].SetData(i, taskIds[pageDetailIndex], taskItems[i]);
            }

            Alsanor.Hex4.TaskItemData itemData = Alsanor.Hex4.ModelInstance.Instance.user.GetTaskItemData(taskItems[i]);
            //目前如果已經填滿資料，就紀錄完成數
            if (itemData != null && itemData.isCpmplete)
            {
                completeCount++;
            }
        }

        Alsanor.Hex4.ITask _task = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(taskIds[pageDetailIndex]);
        //圖片用Sprite載入，並設定到Image上
        detailTitle.text = calmefen.Base.Localization.GetTextFormat(_task.name);
        detailSubTitle.text = calmefen.Base.Localization.GetTextFormat(_task.desc);
        //如果完成數填滿
        if (completeCount >= taskItems.Count)
        {
            completeNum.text = string.Empty;
            allCompleteFlag.SetActive(true);
            rewardDesc.text = calmefen.Base.Localization.GetTextFormat("album_after");
            clearFlag.SetActive(true);
            shareBtn.SetActive(true);
            cantShareBtn.SetActive(false);
        }
        else
        {
            completeNum.text = completeCount.ToString();
            allCompleteFlag.SetActive(false);
            // Tasks whose mail rewards include a head icon get a different reward sentence before
            // completion.
            if (HasHeadReward(_task))
            {
                rewardDesc.text = calmefen.Base.Localization.GetTextFormat("album_sp_before");
            }
            else
            {
                rewardDesc.text = calmefen.Base.Localization.GetTextFormat("album_before");
            }
            clearFlag.SetActive(false);
            shareBtn.SetActive(false);
            cantShareBtn.SetActive(true);
        }
        detailImage.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + _task.icoName);

        // The reward icon and amount come from the first mail only. With no mails, the icon and
        // amount keep the previous task's values.
        if (_task.mailIds.Count > 0)
        {
            Alsanor.Hex4.LocalMailData mailData = Alsanor.Hex4.ModelInstance.Instance.localMailDic.GetMailByID(_task.mailIds[0]);
            RewardConfig.RewardInfo info = RewardConfig.GetRewardInfoByID(mailData.reward_id);
            //build the reward icon
            rewardIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + info.icon);
            rewardNum.text = "x " + info.amount.ToString();
        }

        // The detail buttons are bounded by the task count of the current list page, not by the
        // list pages themselves.
        pageLast.SetActive(pageDetailIndex > 0);
        pageNext.SetActive(pageDetailIndex < taskIds.Count - 1);
    }

    /// <summary>
    /// Returns true as soon as any of the task's mails has a HeadIcon reward, and false when it has
    /// no mails.
    /// </summary>
    bool HasHeadReward(Alsanor.Hex4.ITask taskConfig)
    {
        bool hasHeadReward = false;
        for (int i = 0; i < taskConfig.mailIds.Count; ++i)
        {
            Alsanor.Hex4.LocalMailData mailData = Alsanor.Hex4.ModelInstance.Instance.localMailDic.GetMailByID(taskConfig.mailIds[i]);
            RewardConfig.RewardInfo info = RewardConfig.GetRewardInfoByID(mailData.reward_id);
            if (info.rewardType == RewardConfig.RewardType.HeadIcon)
            {
                hasHeadReward = true;
                break;
            }
        }
        return hasHeadReward;
    }

    /// <summary>
    /// Switches to the detail panel for a task on the current list page. If the ID is not on that
    /// page, the panel is shown without a refresh and keeps its previous content.
    /// </summary>
    void SelectTask(int taskID)
    {
        currentTaskID = taskID;
        contentSimple.SetActive(false);
        contentDetail.SetActive(true);

        List<int> taskIds = tasksPerPage[pageSimpleIndex];
        int findIndex = taskIds.IndexOf(taskID);
        if (findIndex >= 0)
        {
            pageDetailIndex = findIndex;
            RefreshItemDetail();
        }
    }

    /// <summary>
    /// Locks input for half a second, then captures the picture in a coroutine spread over several
    /// frames.
    /// </summary>
    public void OpenShareView()
    {
        BlockInput.Instance.LockUI(0.5f);
        StartCoroutine(TakeScreenshot());
    }

    //註冊項目的點擊
    public void ClickTaskItem(object sender, calmefen.Base.BaseEventArg arg)
    {
    }

    /// <summary>
    /// The closing logic runs through Loom's close-button queue. It goes back from detail to the
    /// list, or else closes the whole view, with the menu's page-turn animation when
    /// GameMenuView_UGUI is open and the large-view animation otherwise.
    /// </summary>
    public void CloseBt()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            if (contentDetail != null && contentDetail.activeSelf)
            {
                contentSimple.SetActive(true);
                contentDetail.SetActive(false);
                RefreshItemSimple();
            }
            else
            {
                GameMenuView_UGUI gameMenu = calmefen.UIManager.GetUIComponent<GameMenuView_UGUI>();
                if (null == gameMenu)
                {
                    GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
                }
                else
                {
                    // UIManager.CloseUI runs only once the menu's page-turn animation reports
                    // completion.
                    calmefen.UIManager.GetUIComponent<GameMenuView_UGUI>().PlayTurnPageAnimation(true, () =>
                    {
                        calmefen.UIManager.CloseUI<GameTaskView_UGUI>();
                    });
                }
            }

        });
    }

    /// <summary>
    /// Closes the view through UIManager directly.
    /// </summary>
    public void LargeViewClose()
    {
        calmefen.UIManager.CloseUI<GameTaskView_UGUI>();
    }

    /// <summary>
    /// Removes every event handler on this object, including the tutorial handler added in
    /// OnUIInit.
    /// </summary>
    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }

    /// <summary>
    /// Shows the share background, waits a frame so it is drawn, then reads a block of pixels
    /// centred on it and saves them as a JPG at ScreenshotFileName, overwriting any earlier file.
    /// It then hides the background and opens the share view for the current detail task.
    /// </summary>
    private IEnumerator TakeScreenshot()
    {
        screenShotBG.SetActive(true);
        yield return null;

        //設定相機
        Camera uiCamera = Camera.main;
        // Uses the first camera tagged "UICamera". If none has the tag, the last camera in the
        // list is used, and with no cameras at all Camera.main is kept.
        for (int i = 0; i < Camera.allCamerasCount; i++)
        {
            uiCamera = Camera.allCameras[i];
            if (uiCamera.tag == "UICamera")
            {
                break;
            }
        }
        //決定螢幕擷取的位置
        Vector3 worldPosition = screenShotBG.transform.position;
        Vector3 scrennPosition = uiCamera.WorldToScreenPoint(worldPosition);

        // The capture size follows the screen height only: at 1080 pixels it is 506.25 by 607.5,
        // and the texture below truncates that to 506 by 607.
        float width = 0.46875f * Screen.height, height = 0.5625f * Screen.height;
        // ReadPixels reads the current render target, so it has to run after the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();

        //--截下螢幕
        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(scrennPosition.x - width / 2, scrennPosition.y - height / 2, width, height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToJPG();
        string filePath = Pitaya.Services.PitayaService.ScreenshotFileName();

        System.IO.File.WriteAllBytes(filePath, screenshot);
        // The texture is destroyed once the bytes are written, so each capture releases its
        // memory.
        Destroy(tex);

        //--擷取完畢，關掉背景
        screenShotBG.SetActive(false);
        yield return null;

        // Uses the page indexes at capture time; icoName is the same name the detail image loads
        // from.
        List<int> taskIds = tasksPerPage[pageSimpleIndex];
        Alsanor.Hex4.ITask taskConfig = Alsanor.Hex4.ModelInstance.Instance.taskConfig.GetTask(taskIds[pageDetailIndex]);
        //多開一個分享畫面
        calmefen.UIManager.OpenUI<GameTaskShareView_UGUI>(new UIViewArgs.OpenTaskShareViewArg()
            {
                picture = taskConfig.icoName,
                currentTaskId = currentTaskID
            });
    }
}
