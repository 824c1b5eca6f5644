/*
 * Runs the defeat screen. On open it sets the level title, plays defeat sounds and the current
 * avatar's lose animation, then raises a task refresh marked as a loss and a prop-data clear
 * event. Retry raises a restart event and closes the view. Close plays the small-view close
 * animation; SmallViewClose then closes the view, raises a quit-level event and may open the login
 * bonus on a new day. The lose animation is a one-shot followed by a loop, chained through a
 * Complete handler that reads the loop name stored in _nextSpineLoopAnimatinLose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using calmefen.Base;
using Spine.Unity;
using Alsanor.Hex4;
using calmefen;

public class DefeatView_UGUI : MonoBehaviour {
    public SkeletonGraphic spineLose;
    public Text levelTx;

    /// <summary>
    /// Loop animation to play once the one-shot lose animation ends. It is set by RefreshView and
    /// read by OnLoseSpineAnimationCallBack.
    /// </summary>
    private string _nextSpineLoopAnimatinLose = string.Empty;

    public void OnClickRetry() {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        Loom.QueueOnMainThreadForDefaultButton(() => {
            GamingEventArgs.RestartGameArg arg = new GamingEventArgs.RestartGameArg();
            gameObject.InvokeEvent(arg);
            UIManager.CloseUI<DefeatView_UGUI>();
        });
    }

    public void OnClickClose() {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);

        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);

            // Destroying the spine graphic is queued so it runs after the close animation has been
            // started.
            Loom.QueueOnMainThread(() => {
                Destroy(spineLose);
            });
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<DefeatView_UGUI>();

        gameObject.InvokeEvent(new GamingEventArgs.QuitLevelArg());

        // 每天第一次的时候，如果满足条件，弹出登陆奖励
        if (ModelInstance.Instance.user.isNewDay)
        {
            // The bonus opens only when all of these hold: the player has cleared the unlock
            // level, is outside the tutorial, and still has the first-login flag set. The flag is
            // cleared and the user saved before the view opens.
            if (ModelInstance.Instance.user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel 
            && !UITutorialView_UGUI.isTutorial && ModelInstance.Instance.user.isFirstLoginBonus)
            {
                // 避免子弹框再继续弹出
                ModelInstance.Instance.user.isFirstLoginBonus = false;
                ModelInstance.Instance.saveUser.Dispatch(false);
                UIManager.OpenUI<LoginBonusView_UGUI>();
            }
        }
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView();
        UIEventArgs.TaskRefshArg taskRefreshArg = new UIEventArgs.TaskRefshArg();
        taskRefreshArg.isWin = false;
        this.InvokeEvent(taskRefreshArg);
        // The level is finally lost: its start items stay used.
        this.InvokeEvent(new GameDataEventArgs.ClearPropData());
    }

    /* 隐藏界面直接关闭，优先选择默认的取消关闭按钮 */
    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    void RefreshView() {
        ModelInstance.Instance.audioService.PlayVoice(VoiceId.defeat, 0.7f);
        ModelInstance.Instance.audioService.Play(AudioId.DefeatLevel);
        ModelInstance.Instance.audioService.StopMusic();

        int levelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
        // Treasure levels show the treasure progress in the title instead of the level index.
        if (LevelType.IsTreasureLevel(levelIndex)) {
            int unlockLevelId = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            int clearProgress = TreasureConfig.GetClearedProgress(unlockLevelId);
            int currentProgress = TreasureConfig.GetCurrentProgress(unlockLevelId);

            this.levelTx.text = Localization.GetTextFormat("treasure_prestart_title2", currentProgress);
        } else {
            this.levelTx.text = Localization.GetTextFormat("stage_title", levelIndex);
        }

        int currentAvatar = ModelInstance.Instance.user.GetCurrentAvatar();
        IAvatar avatarInfo = AvatarConfig.Instance.GetAvatar(currentAvatar);

        string spineName = string.Empty;
        string spineLoopName = string.Empty;
        // Each supported avatar type maps to a one-shot and a loop animation name. Any other type
        // is logged and leaves both names empty, so no lose animation plays.
        switch (avatarInfo.type) {
            case AvatarConfig.AvatarType.Kiki:
                spineName = "lose kiki";
                spineLoopName = "lose kiki_ase";
                break;
            case AvatarConfig.AvatarType.Lala:
                spineName = "lose lala";
                spineLoopName = "lose  lala_ase";
                break;
            default:
                Log.Error("DefeatView_UGUI RefreshView error: not unsupport avatar type=" + avatarInfo.type);
                break;
        }

        if (!string.IsNullOrEmpty(spineName) && !string.IsNullOrEmpty(spineLoopName)) {
            GlobalGameFunction.PlaySpineAnimationSafe(spineLose, spineName);
            _nextSpineLoopAnimatinLose = spineLoopName;
            // The handler detaches itself on the first completion, so the loop is started only
            // once.
            this.spineLose.AnimationState.Complete += OnLoseSpineAnimationCallBack;
        }
    }

    void OnLoseSpineAnimationCallBack(Spine.TrackEntry track) {
        this.spineLose.AnimationState.Complete -= OnLoseSpineAnimationCallBack;
        this.spineLose.startingLoop = true;
        GlobalGameFunction.PlaySpineAnimationSafe(spineLose, _nextSpineLoopAnimatinLose, true);
    }
}
