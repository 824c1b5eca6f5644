/*
 * Shows a set of map entries, each unlocked by a 1-based id, and passes a click on an unlocked
 * entry to the caller's callback. The UI manager's init hook reads the open argument, sets the
 * lock overlays, button states and names, then shows the view and stores the callback. A click
 * locks input, plays that entry's animation and opens the jump view at once. After a 0.5 second
 * delay it invokes the callback and starts the close animation. Hiding never deactivates the
 * object directly, and LargeViewClose asks the UI manager to close the view.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主地图大界面预览
/// </summary>
public class MapScreenPreviewView_UGUI : MonoBehaviour
{
    public Action<int> onClickEvent;
    /// <summary>
    /// 未解锁状态的界面列表
    /// </summary>
    public List<GameObject> lockList = new List<GameObject>();
    /// <summary>
    /// 名称
    /// </summary>
    public List<Text> namesList = new List<Text>();
    /// <summary>
    /// 点击按钮
    /// </summary>
    public List<Button> btClicks = new List<Button>();
    /// <summary>
    /// 动画
    /// </summary>
    public List<Animator> animator_Click = new List<Animator>();

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnClickClose();
    }

    public void InitDate(List<int> unlocks_, List<string> names_)
    {
        // Entry ids are 1-based, so slot 0 of each list pairs with id 1, and btClicks, namesList
        // and names_ need at least lockList.Count items. For example, unlocks_ = {1, 3} with three
        // slots unlocks slots 0 and 2 and shows slot 1 locked, with the placeholder name.
        for (int index = 1; index <= lockList.Count; index++)
        {
            lockList[index - 1].SetActive(!unlocks_.Contains(index));
            btClicks[index - 1].interactable = unlocks_.Contains(index);
            namesList[index - 1].text = unlocks_.Contains(index) ? calmefen.Base.Localization.GetText(names_[index - 1]) : "? ? ? ?";
        }
        HideGameObj(true);
    }

    /// <summary>
    /// 点击跳转界面
    /// </summary>
    public void OnClick(int index_)
    {
        //屏蔽点击
        BlockInput.Instance.LockUI(1.5f);
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton);
        // An out-of-range id still locks input and plays the sound, but it skips the animation,
        // the callback and the jump view.
        if (index_ >= 1 && index_ <= btClicks.Count && index_ <= animator_Click.Count)
        {
            animator_Click[index_ - 1].Play("MapJumpClickAnimation");
            // The callback and the close animation run 0.5 seconds later on the main thread, after
            // the jump view below has already been opened.
            Loom.QueueOnMainThread(() =>
            {
                if (onClickEvent != null)
                {
                    onClickEvent(index_);
                }
                HideGameObj(false);
            }, 0.5f);
            calmefen.UIManager.OpenUI<JumpView_UGUI>();

        }
    }

    /// <summary>
    /// 隐藏和显示界面
    /// </summary>
    public void HideGameObj(bool isActive_)
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton);
        //非隐藏时，播放缩小的动画
        if (!isActive_)
        {
            // Hiding does not call SetActive(false); it only starts the shared close animation,
            // after the button sound that both branches play.
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
            return;
        }
        gameObject.SetActive(isActive_);
    }

    public void LargeViewClose()
    {
        calmefen.UIManager.CloseUI<MapScreenPreviewView_UGUI>();
    }

    public void OnClickClose()
    {
        HideGameObj(false);
    }

    public void OnUIInit(calmefen.Base.BaseEventArg arg)
    {
        UIViewArgs.OpenMapScreenPreviewArg openArg = arg as UIViewArgs.OpenMapScreenPreviewArg;
        // InitDate runs before the callback is stored, and an argument of any other type makes
        // openArg null, which fails here.
        InitDate(openArg.unLocks, openArg.names);
        onClickEvent = openArg.onClickEvent;
    }

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIHide(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIResume(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
    }
}
