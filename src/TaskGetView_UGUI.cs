/*
 * Shows the popup for a completed album piece. It plays a sound, loads the album icon, and sets
 * the image's fill origin and pivot for the quarter that matches the first completed item. Closing
 * and "go check" both queue their work through Loom's main-thread queue. Go check first leaves any
 * victory or defeat screen and quits the level, then opens the task view for this album and closes
 * the popup. task is set in RefreshView, so GoCheak depends on the view having been opened.
 */
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskGetView_UGUI : MonoBehaviour
{
#pragma warning disable 0649
    public Animator animatorAlbum;
    public Image imageAlbum;
#pragma warning restore 0649

    private ITask task;

    public void OnUIOpen(BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.Play(AudioId.TaskComplete, 0.26f, true);
        RefreshView(arg);
    }

    public void OnUIResume(BaseEventArg arg)
    {
        RefreshView(arg);
    }

    public void OnUIClose(BaseValue arg)
    {
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        CloseBt();
    }

    public void CloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);

        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            UIManager.CloseUI<TaskGetView_UGUI>();
        });
    }

    public void GoCheak()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            // The victory view is hidden and the defeat view is closed. If either one is present,
            // a single QuitLevelArg event is raised.
            bool hideVictory = UIManager.GetUIComponent<VictoryView_UGUI>() != null;
            bool closeDefeat = UIManager.GetUIComponent<DefeatView_UGUI>() != null;
            if (hideVictory || closeDefeat)
            {
                if (hideVictory)
                {
                    UIManager.HideUI<VictoryView_UGUI>();
                }
                if (closeDefeat)
                {
                    UIManager.CloseUI<DefeatView_UGUI>();
                }
                this.InvokeEvent(
                    new GamingEventArgs.QuitLevelArg()
                );
            }

            GameTaskView_UGUI view = UIManager.OpenUI<GameTaskView_UGUI>(
                new UIViewArgs.OpenTaskViewArg { taskId = task.id });
            GlobalGameFunction.PlayLargeViewOpenAnimation(view.gameObject);
            CloseBt();
        });
    }

    private void RefreshView(BaseEventArg arg)
    {
        var openArg = arg as UIViewArgs.OpenTaskGetViewArg;
        task = ModelInstance.Instance.taskConfig.GetTask(openArg.albumId);
        var taskItems = ModelInstance.Instance.taskConfig.GetTaskItems(openArg.albumId);

        imageAlbum.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + task.icoName);
        // Finds the first position in the album's item list whose id is in openArg.taskIds, and
        // positions 0 to 3 choose a quarter. If taskIds holds only the third item, i is 2, which
        // gives a BottomLeft origin and pivot (0.25, 0.25). A match at a later position keeps the
        // current origin and pivot but still resets the position and stops the loop.
        for (int i = 0; i < taskItems.Count; ++i)
        {
            if (openArg.taskIds.Contains(taskItems[i]))
            {
                switch (i)
                {
                    case 0://right bottom
                        imageAlbum.fillOrigin = (int)Image.Origin90.BottomRight;
                        imageAlbum.rectTransform.pivot = new Vector2(0.25f, 0.75f);
                        break;
                    case 1://left bottom
                        imageAlbum.fillOrigin = (int)Image.Origin90.TopRight;
                        imageAlbum.rectTransform.pivot = new Vector2(0.75f, 0.75f);
                        break;
                    case 2://right top
                        imageAlbum.fillOrigin = (int)Image.Origin90.BottomLeft;
                        imageAlbum.rectTransform.pivot = new Vector2(0.25f, 0.25f);
                        break;
                    case 3://left top
                        imageAlbum.fillOrigin = (int)Image.Origin90.TopLeft;
                        imageAlbum.rectTransform.pivot = new Vector2(0.75f, 0.25f);
                        break;
                }
                // After the pivot changes, the position is reset to the parent's origin.
                imageAlbum.rectTransform.localPosition = Vector3.zero;
                break;
            }
        }
    }
}
