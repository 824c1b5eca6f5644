/*
 * Resolves a social account conflict by switching to the conflicting account. OnUIInit shows the
 * conflicting account's social name and level. OnClickBtn rewrites the stored Pitaya IDs, rebuilds
 * the local user from the conflicting data and saves. It then raises the login and
 * conflict-resolved events in that order and closes the view.
 */
using UnityEngine;
using Alsanor.Hex4;
using calmefen.Base;
using calmefen;
using UnityEngine.UI;
using Pitaya;
using Pitaya.Services;

public class ChangeAccount_UGUI: MonoBehaviour {
    public Text desc;
    private SocialConflictData socialConflictData;

    public void OnUIInit(BaseEventArg arg)
    {
        var realArg = arg as GameDataEventArgs.SocialIDConflictArg;
        socialConflictData = realArg.socialConflictData;

        desc.text = Localization.GetTextFormat("ui_identityconflict_switch_to_existing", 
            socialConflictData.conflictSocialData.SocialName, 
            socialConflictData.conflictUserData.maxWillClearLevelID);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    public void OnCloseView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
        CloseUI();
    }

    private void CloseUI()
    {
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    private void SmallViewClose()
    {
        UIManager.CloseUI<ChangeAccount_UGUI>();
    }

    public void OnClickBtn()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        var pitayaIDData = PitayaService.Instance.GetPitayaUserIDData();
        pitayaIDData.user_id = socialConflictData.conflictUserId;
        // Only the google_play and game_center providers set a social ID; any other provider
        // changes only user_id.
        if ("google_play" == socialConflictData.conflictSocialData.ProviderID)
        {
            pitayaIDData.google_play_id = socialConflictData.conflictSocialData.SocialID;
        }
        else if ("game_center" == socialConflictData.conflictSocialData.ProviderID)
        {
            pitayaIDData.game_center_id = socialConflictData.conflictSocialData.SocialID;
        }

        // The changed IDs are written to persistent storage before the user data is replaced.
        PitayaService.Instance.SaveUserIDPersistentData();

        var user = ModelInstance.Instance.user;

        // The user is reset and reinitialized before the conflicting account's data is applied
        // with UpdateLocal.
        user.Init();
        user.InitLorvoviaData();

        user.UpdateLocal(socialConflictData.conflictUserData.ExportLocal());
        // saveVer is raised and sound and music are switched on after loading, so these values
        // override what the conflicting data held.
        user.saveVer++;
        user.isMergered = true;
        user.hasSound = true;
        user.hasMusic = true;

        //这个dispatch需要在EventManager.InvokeEvent以前调用，保证logout saveUserData在最后
        ModelInstance.Instance.saveUser.Dispatch(true);

        //首先抛出登录success事件
        if (EventManager.HasEventID<GameDataEventArgs.SocialAccountLoginArg>())
        {
            // Each event is raised only when a listener is registered for it.
            var loginArg = new GameDataEventArgs.SocialAccountLoginArg();
            EventManager.InvokeEvent(this, loginArg);
        }
        //然后抛出解决冲突，这样系统先回写pitayaID文件，然后主面板收到事件执行下一步流程
        if (EventManager.HasEventID<GameDataEventArgs.SocialIDResolvedConflictArg>())
        {
            var arg = new GameDataEventArgs.SocialIDResolvedConflictArg();
            EventManager.InvokeEvent(this, arg);
        }

        CloseUI();
    }
}
