/*
 * Decides whether a feature view may be shown, based on the player's level progress. When it may
 * not, it shows a lock popup and can close the view. Awake publishes the component as the static
 * instance and sends both UI open and UI resume events to one callback. That callback reads
 * settings and user from ModelInstance and checks the view by its uiKey, with closing enabled. The
 * public isLockedView runs the same check by type name but never closes a view.
 */
using UnityEngine;
using Alsanor.Hex4;
using System;
using calmefen.Base;
using calmefen;

public class FunctionLocker : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so a later Awake replaces it with the newer component.
    /// </summary>
    public static FunctionLocker instance = null;
    /// <summary>
    /// Still opens the lock popup when the view is locked; only the closing is skipped. It reads
    /// settings and user, which are assigned only in the open/resume callback, so at least one such
    /// event must have come first.
    /// </summary>
    public bool isLockedView(Type viewType)
    {
        return IsLockedView(viewType.ToTypeString(), false);
    }
    void Awake()
    {
        instance = this;

        this.AddEvent<UIStateChangedArgs.OnUIOpenArg>(OnUIOpenCallBack);
        this.AddEvent<UIStateChangedArgs.OnUIResumeArg>(OnUIOpenCallBack);
    }

    private UIStateChangedArgs.OnUIStateChangedBaseArg UIStateArg;
    /// <summary>
    /// One argument object serves every popup; each check overwrites content before opening it.
    /// </summary>
    private UIViewArgs.OpenPopupMessageViewArg openPopupArg = new UIViewArgs.OpenPopupMessageViewArg();
    private int avatarUnlockLevel;
    private int puzzleUnlockLevel;
    private int storyUnlockLevel;
    private int loginBonusUnlockLevel;
    private ISettings settings;
    private IUser user;
    private ILevelList levelList;
    private void OnUIOpenCallBack(object sender, BaseEventArg arg)
    {
        settings = ModelInstance.Instance.settings;
        user = ModelInstance.Instance.user;
        levelList = ModelInstance.Instance.levelListService;
        // The cast gives null for any argument that does not derive from OnUIStateChangedBaseArg,
        // and reading uiKey would then throw. The result of the check is ignored here.
        UIStateArg = arg as UIStateChangedArgs.OnUIStateChangedBaseArg;
        IsLockedView(UIStateArg.uiKey, true);
    }
    private bool IsLockedView(string viewName,bool autoCloseViewWhenLocked)
    {
        // Starts true, so a view name not in the switch is reported locked, but no popup is shown
        // and nothing is closed.
        bool isLocked = true;
        switch(viewName)
        {
            case "AvatarView_UGUI":
                isLocked = JugeAvatarLock(autoCloseViewWhenLocked);
                break;
            case "GameTaskView_UGUI":
                isLocked = JugePuzzleLock(autoCloseViewWhenLocked);
                break;
            case "StoryView_UGUI":
                isLocked = JugeStoryLock(autoCloseViewWhenLocked);
                break;
            case "LoginBonusView_UGUI":
                isLocked = JugeLoginBonusLock(autoCloseViewWhenLocked);
                break;
            case "Share_UGUI":
                isLocked = JugeShareLock(autoCloseViewWhenLocked);
                break;
        }
        return isLocked;
    }

    private bool JugeAvatarLock(bool autoCloseViewWhenLocked)
    {
        // Locked while the unlock level is at or above maxWillClearLevelID. With avatarUnlockLevel
        // 10, an ID of 10 is locked and 11 is unlocked. The other level checks use the same
        // comparison.
        if(settings.avatarUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                // The view is closed before the popup opens, so only the popup stays on screen.
                UIManager.CloseUI<AvatarView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("avatar_unlock_level", ModelInstance.Instance.settings.avatarUnlockLevel);
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }

    private bool JugePuzzleLock(bool autoCloseViewWhenLocked)
    {
        if (settings.puzzleUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<GameTaskView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("puzzle_unlock_level", ModelInstance.Instance.settings.puzzleUnlockLevel);
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }
    private bool JugeStoryLock(bool autoCloseViewWhenLocked)
    {
        if (settings.storyUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<StoryView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("story_unlock_level", ModelInstance.Instance.settings.storyUnlockLevel);
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }
    private bool JugeLoginBonusLock(bool autoCloseViewWhenLocked)
    {
        if (settings.loginBonusUnlockLevel >= user.maxWillClearLevelID)
        {
            if (autoCloseViewWhenLocked)
            {
                UIManager.CloseUI<LoginBonusView_UGUI>();
            }
            openPopupArg.content = Localization.GetTextFormat("loginbonus_unlock_level", ModelInstance.Instance.settings.loginBonusUnlockLevel);
            OpenLockUI(openPopupArg);
            return true;
        }
        return false;
    }
    private bool JugeShareLock(bool autoCloseViewWhenLocked)
    {
        // Has no level condition, so the share view is reported locked on every check.
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<Share_UGUI>();
        }
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }
    private bool JugeGameTaskShareLock(bool autoCloseViewWhenLocked)
    {
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<GameTaskShareView_UGUI>();
        }
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }
    private bool JugeInviteFriendLock(bool autoCloseViewWhenLocked)
    {
        if (autoCloseViewWhenLocked)
        {
            UIManager.CloseUI<InvitePartView_UGUI>();
        }
        openPopupArg.content = "cbt_close_tips";
        OpenLockUI(openPopupArg);
        return true;
    }
    private void OpenLockUI(UIViewArgs.OpenPopupMessageViewArg arg)
    {
        // The Lock view type is set here, so every caller gets the lock style.
        arg.viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Lock;
        UIManager.OpenUI<PopupMessageView_UGUI>(arg);
    }
}
