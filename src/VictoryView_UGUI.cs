/*
 * Shows the level victory screen from an OpenVictoryViewArg on open and on resume, with the score,
 * coin rewards, title, star animation and the button set for the level type. Coins are credited by
 * raising a reward event. Analytics events are sent only when the current level is the user's max
 * cleared main level. Every button plays a click sound and defers its work to the tap-whitespace
 * animation's one-shot end callback, which hides the view and raises a quit or restart event.
 * Closing may also open the login bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using System;
using calmefen.Base;
using System.Collections.Generic;
using Spine;
using Alsanor.Hex4;
using GameData;

public class VictoryView_UGUI : MonoBehaviour
{
    public Text textGameScore;
    public Text textRewardCount;
    public Text textFirstCleardLevelRewardCount;
    public Text textTitle;

    public Spine.Unity.SkeletonGraphic spineStars;

    public GameObject retryAndNextBtns;
    public GameObject ensureBtn;
    public GameObject retryOnlyButton;
    public GameObject panelFirstCleardLevle;
    public VictorySpineView_UGUI avatarSpineView;

    
    public void OnUIOpen(BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.StopMusic();
        RefreshView(arg as UIViewArgs.OpenVictoryViewArg);
        FunnelTrack();
        AppsFlyerTrackEvent();
    }

    public void OnUIResume(BaseEventArg arg)
    {
        // Resume runs the same refresh, so the save, reward event and tracking are raised again on
        // each resume.
        RefreshView(arg as UIViewArgs.OpenVictoryViewArg);
        FunnelTrack();
        AppsFlyerTrackEvent();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Another popup about to open closes this view through the same path as the close button.
        OnClickClose();
    }

    void AppsFlyerTrackEvent()
    {
	    // Sent only when the level just played is the max cleared main level.
	    if (ModelInstance.Instance.user.GetMaxClearedMainLevel() != ModelInstance.Instance.levelListService.currentLevelIndex) {
		    return;
	    }
        int levelIndex = -1;
        // Only max cleared levels 1, 5, 10, 20, 40 and 60 send an event, named like
        // af_level_10_victory, with no extra values.
        switch (ModelInstance.Instance.user.GetMaxClearedMainLevel()) {
            case 1:
                levelIndex = 1;
                break;
            case 5:
                levelIndex = 5;
                break;
            case 10:
                levelIndex = 10;
                break;
            case 20:
                levelIndex = 20;
                break;
            case 40:
                levelIndex = 40;
                break;
            case 60:
                levelIndex = 60;
                break;
            default:
                return;
        }

        //AppsFlyer
        Dictionary<string, string> dic = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent(string.Format("af_level_{0}_victory", levelIndex), dic);
    }

     void FunnelTrack()
    {
	    if (ModelInstance.Instance.user.GetMaxClearedMainLevel() != ModelInstance.Instance.levelListService.currentLevelIndex) {
		    return;
	    }

        List<object> parameters_ = new List<object>();
        // Max cleared levels 1 to 20 each map to one fixed parameter; any other level sends
        // nothing.
        switch (ModelInstance.Instance.user.GetMaxClearedMainLevel()) {
            case 1:
                parameters_.Add(12);
                break;
            case 2:
                parameters_.Add(25);
                break;
            case 3:
                parameters_.Add(31);
                break;
            case 4:
                parameters_.Add(37);
                break;
            case 5:
                parameters_.Add(39);
                break;
            case 6:
                parameters_.Add(46);
                break;
            case 7:
                parameters_.Add(50);
                break;
            case 8:
                parameters_.Add(52);
                break;
            case 9:
                parameters_.Add(56);
                break;
            case 10:
                parameters_.Add(58);
                break;
            case 11:
                parameters_.Add(69);
                break;
            case 12:
                parameters_.Add(72);
                break;
            case 13:
                parameters_.Add(74);
                break;
            case 14:
                parameters_.Add(77);
                break;
            case 15:
                parameters_.Add(79);
                break;
            case 16:
                parameters_.Add(81);
                break;
            case 17:
                parameters_.Add(83);
                break;
            case 18:
                parameters_.Add(92);
                break;
            case 19:
                parameters_.Add(94);
                break;
            case 20:
                parameters_.Add(96);
                break;
            default:
                return;
        }
        ModelInstance.Instance.pitayaService.SendLogInfo("funnel_track", parameters_);
    }

    public void OnClickNextStage()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f,true);
        OnDelayCloseOrHideView(() =>
        {
            UIManager.HideUI<VictoryView_UGUI>();
            // Next level is sent as a quit with isAutoStartNextLevel set, raised only after the
            // tap animation ends.
            GamingEventArgs.QuitLevelArg e_ = new GamingEventArgs.QuitLevelArg();
            e_.isAutoStartNextLevel = true;
            EventManagerExtensionsClass.InvokeEvent(this.gameObject, e_);
        });

    }

    public void OnClickRetry()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        OnDelayCloseOrHideView(() =>
        {
            UIManager.HideUI<VictoryView_UGUI>();
            GamingEventArgs.RestartGameArg e_ = new GamingEventArgs.RestartGameArg();
            EventManagerExtensionsClass.InvokeEvent(this.gameObject, e_);
        });

    }

    public void OnClickEnsure()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        // Ensure and close both end in SmallViewClose after the tap animation.
        OnDelayCloseOrHideView(() =>
        {
            SmallViewClose();
        });
    }

    public void OnClickClose()
    {

        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        OnDelayCloseOrHideView(() =>
        {
            SmallViewClose();
        });
    }

    public void SmallViewClose()
    {
        UIManager.HideUI<VictoryView_UGUI>();
        EventManagerExtensionsClass.InvokeEvent(this.gameObject, new GamingEventArgs.QuitLevelArg());
        // The login bonus opens only on a new day, once the unlock level is cleared, outside a
        // tutorial and while the first-login-bonus flag is set; the flag is cleared and saved
        // first, so the bonus opens once.
        if (ModelInstance.Instance.user.isNewDay && ModelInstance.Instance.user.GetMaxClearedMainLevel() >= ModelInstance.Instance.settings.loginBonusUnlockLevel && !UITutorialView_UGUI.isTutorial && ModelInstance.Instance.user.isFirstLoginBonus)
        {
            ModelInstance.Instance.user.isFirstLoginBonus = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
            UIManager.OpenUI<LoginBonusView_UGUI>();
        }
    }

    void RefreshView(UIViewArgs.OpenVictoryViewArg arg)
    {
        avatarSpineView.PlayAvatarAnimation(arg.starCount);
        ModelInstance.Instance.audioService.PlayVoice(VoiceId.victory, 0.7f,true);
        ModelInstance.Instance.saveUser.Dispatch(false);

        // Tells task listeners that the level was won.
        UIEventArgs.TaskRefshArg e_ = new UIEventArgs.TaskRefshArg();
        e_.isWin = true;
        EventManagerExtensionsClass.InvokeEvent(this.gameObject,e_);

        int level = ModelInstance.Instance.levelListService.currentLevelIndex;
        // Treasure levels are titled with the current treasure progress, other levels with the
        // level index.
        if (LevelType.IsTreasureLevel(level))
        {
            int unclockLevel = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            int totalPogress = TreasureConfig.GetClearedProgress(unclockLevel);
            int currentProgress = TreasureConfig.GetCurrentProgress(unclockLevel);
            textTitle.text = Localization.GetTextFormat("treasure_prestart_title2", currentProgress);
        }
        else
        {
            textTitle.text = Localization.GetTextFormat("stage_title",level);
        }
        
        textGameScore.text = GlobalUtility.ThousandsNum(arg.gameScore);

        if (arg.firstClearedRewardCount > 0)
        {
            panelFirstCleardLevle.SetActive(true);
            textFirstCleardLevelRewardCount.text = arg.firstClearedRewardCount.ToString();
        }
        else
        {
            panelFirstCleardLevle.SetActive(false);
        }
        textRewardCount.text = GlobalUtility.ThousandsNum(arg.rewardCount);
        // Coins credited are the base reward plus the first-clear reward, e.g. 100 and 50 credit
        // 150.
        EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.BaseRewardHandleArg() { rewardType = RewardConfig.RewardType.Coin, rewardCount = arg.rewardCount + arg.firstClearedRewardCount });
        SetStarCount(arg.starCount);
        
        // All button groups are hidden first, then exactly one is shown: ensure for treasure or
        // event levels, retry only on the last level (current plus 1 above maxLevel), otherwise
        // retry and next.
        ensureBtn.SetActive(false);
        retryAndNextBtns.SetActive(false);
        retryOnlyButton.SetActive(false);
        int clearedLevel = ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsTreasureLevel(clearedLevel))
        {
            ensureBtn.SetActive(true);
        }
        else if (LevelType.IsEventLevel(clearedLevel))
        {
            ensureBtn.SetActive(true);
        }
        else if (clearedLevel + 1 > ModelInstance.Instance.settings.maxLevel)
        {
            retryOnlyButton.SetActive(true);
            
        }
        else
        {
            retryAndNextBtns.SetActive(true);
        }
    }

    void OnDelayCloseOrHideView(Action delayCallBack)
    {
        // Nothing runs now; the action waits until the tap-whitespace animation ends.
        TapWhitespaceAnimation whiteAni = UIManager.GetUIComponent<GlobalAnimationView_UGUI>().tapWhitespaceAnimation;
        whiteAni.onPlayAnimationEndCallBack_OnceShot = () => {
            delayCallBack.Invoke();
        };
    }

    void SetStarCount(int starCount)
    {
        // Counts outside 1 to MAX_LEVEL_STAR_COUNT log an error and play no star sound or
        // animation.
        if (starCount < 1 || starCount > GlobalConstants.MAX_LEVEL_STAR_COUNT)
        {
            Log.Error("VictoryView_UGUI SetStarCount error: out of range starCount=" + starCount + " count=" + GlobalConstants.MAX_LEVEL_STAR_COUNT);
            return;
        }

        // Removing before adding keeps one Complete handler across repeated refreshes, so the
        // full-screen victory animation is hooked once.
        spineStars.AnimationState.Complete -= avatarSpineView.PlayFullScreenVictoryAnimation;
        spineStars.AnimationState.Complete += avatarSpineView.PlayFullScreenVictoryAnimation;
        // Star sounds are staggered by 0.5: three stars play star 1 at 0, star 2 at 0.5 and star 3
        // at 1.0.
        switch (starCount)
        {
            case 1:
                ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1,0.26f,true);
                break;
            case 2:
                ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f, true);
                Loom.QueueOnMainThread(() => {
                    ModelInstance.Instance.audioService.Play(AudioId.VictoryStar2, 0.26f, true);
                }, 0.5f);
                break;
            case 3:
                ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f, true);
                Loom.QueueOnMainThread(() => {
                    ModelInstance.Instance.audioService.Play(AudioId.VictoryStar2, 0.26f, true);
                    Loom.QueueOnMainThread(() => {
                        ModelInstance.Instance.audioService.Play(AudioId.VictoryStar3, 0.26f, true);
                    }, 0.5f);
                }, 0.5f);
                break;
            default:
                ModelInstance.Instance.audioService.Play(AudioId.VictoryStar1, 0.26f, true);
                break;
        }
        // The animation name carries the count, e.g. score_star_2.
        GlobalGameFunction.PlaySpineAnimationSafe(spineStars, "score_star_" + starCount);
    }
}
