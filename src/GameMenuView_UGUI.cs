/*
 * Drives the main game menu. Each button handler plays a click sound and opens another view
 * through UIManager. The task and story buttons first ask FunctionLocker whether their view is
 * locked, and play the page-turn animation only when it is not. Closing is split into two steps:
 * CloseBt plays a sound and starts the large-view close animation, and LargeViewClose removes the
 * menu from UIManager.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using calmefen.ContainerEx;
using Alsanor.Hex4;

public class GameMenuView_UGUI : MonoBehaviour {
    public GameObject page;
    public Animator turnPageAnim;

    public void OnUIInit(BaseEventArg arg){
    }

    /// <summary>
    /// A popup request is handled like the close button, so the menu animates out instead of
    /// vanishing at once.
    /// </summary>
    public void WillUIPopup (BaseEventArg arg) {
        this.CloseBt ();
    }

    public void CloseBt () {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
    }

    /// <summary>
    /// This is the step that actually removes the menu; CloseBt only starts the animation.
    /// </summary>
    public void LargeViewClose()
    {
        UIManager.CloseUI<GameMenuView_UGUI>();
    }

    public void OnClickAvatarBt() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<AvatarView_UGUI>(new UIEventArgs.OpenAvartViewArg{
            openType = UIEventArgs.OpenAvartViewArg.OpenType.Menue
            });
    }

    public void OnClickTaskBt(){
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.ClickIcon, 0.26f, true);
        // When the task view is locked, only the click sound plays: no page turn and no view
        // opens.
        if (FunctionLocker.instance.isLockedView(typeof(GameTaskView_UGUI)))
            return;
        this.PlayTurnPageAnimation(false, null);
        UIManager.OpenUI<GameTaskView_UGUI>();
    }

    public void OnClickNewsBt(){
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<NoticeView_UGUI>();
    }

    public void OnClickLoginBonusBt(){
    }

    public void OnClickSettingsBt() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.ClickIcon, 0.26f, true);
        UIManager.OpenUI<OptionView_UGUI> ();
    }

    public void OnClickStoryBt() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.ClickIcon, 0.26f, true);
        if (!FunctionLocker.instance.isLockedView(typeof(StoryView_UGUI)))
        {
            this.PlayTurnPageAnimation(false, null);
            UIManager.OpenUI<StoryView_UGUI>();
        }
        // Unlike the task button, the story_enter log is sent whether or not the story view is
        // locked.
        this.TrackEvent();
    }

    /// <summary>
    /// 翻页动画
    /// </summary>
    /// <param name="isNegative">动画反播</param>
    public void PlayTurnPageAnimation(bool isNegative, System.Action playEndCallBack)
    {
        turnPageAnim.Play(isNegative ? "turn_page_negative" : "turn_page");
        // Overlay sorting is raised on page while the animation plays and is lowered again once
        // the animator reports the end; only then does the optional callback run.
        GlobalGameFunction.SetUIOverlaySorting(page, true);
        UnityHelper.CallOnAnimationEnd(turnPageAnim, () => {
            GlobalGameFunction.SetUIOverlaySorting(page, false);
            if (playEndCallBack != null) playEndCallBack();
        });
    }

    void TrackEvent()
    {
        // The log entry is sent with an empty data list.
        List<object> data = new List<object>();
        ModelInstance.Instance.pitayaService.SendLogInfo("story_enter", data, null, false);
    }
}
