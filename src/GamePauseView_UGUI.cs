/*
 * Runs the in-level pause dialog. On open it shows the level title and marks whether music and
 * sound effects are off, using the user's saved flags. The two toggles flip an off-marker, write
 * the matching user flag, dispatch a save, and for music also stop it or resume it. Resume, close
 * and popup all end in the small-view close animation. Quitting waits for the tap-whitespace
 * animation, then sets isQuite, so that SmallViewClose raises the quit-level event after the view
 * is closed.
 */
using DG.Tweening;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using calmefen.ContainerEx;
using Alsanor.Hex4;

public class GamePauseView_UGUI : MonoBehaviour {
    public Text titleText;
    public GameObject music_off;
    public GameObject sound_off;

    /// <summary>
    /// Set only by the quit callback, and reset in SmallViewClose right after the quit event is
    /// raised, so each quit raises that event once.
    /// </summary>
    private bool isQuite = false;

    public void OnUIOpen(BaseEventArg arg){
        int id = ModelInstance.Instance.levelListService.currentLevelIndex;
        // Treasure levels show their current treasure progress in the title. Other levels show the
        // level index, so index 12 formats stage_title with 12.
        if (LevelType.IsTreasureLevel(id))
        {
            var treasureUnlockLevelID = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            var clearedProgress = TreasureConfig.GetClearedProgress(treasureUnlockLevelID);
            var currentProgress = TreasureConfig.GetCurrentProgress(treasureUnlockLevelID);

            titleText.text = Localization.GetTextFormat("treasure_prestart_title2", currentProgress);
        }
        else
        {
            titleText.text = Localization.GetTextFormat("stage_title", id);        
        }
        music_off.SetActive (!ModelInstance.Instance.user.isBgmOn);
        sound_off.SetActive (!ModelInstance.Instance.user.isSeOn);
    }

    public void OnUIClose(BaseEventArg arg){
    }

    public void WillUIPopup(BaseEventArg arg) {
		this.gameObject.InvokeEvent(new GamingEventArgs.GamePauseResumeGoOnArg());
        this.OnCloseView();
    }

    public void ClickSetMusic(GameObject offObj) {
        ModelInstance.Instance.audioService.Play (AudioId.NeutralButton, 0.26f, true);
        // A visible marker means the setting is off, and the new marker state is the inverse of
        // the current one. Example: marker hidden (music on) gives set = true, the marker shows,
        // isBgmOn becomes false and the music stops.
        bool set = !offObj.activeInHierarchy;
        offObj.SetActive(set);
        if (set)
        {
            ModelInstance.Instance.user.isBgmOn = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
            ModelInstance.Instance.audioService.StopMusic();
        } else{
            ModelInstance.Instance.user.isBgmOn = true;
            ModelInstance.Instance.saveUser.Dispatch(false);
            // Music is resumed first and then crossfaded to the game stream.
            ModelInstance.Instance.audioService.GoonPlayMusic();
            ModelInstance.Instance.audioService.Crossfade(Alsanor.Hex4.MusicStreamId.Game);
        }
    }

    /// <summary>
    /// Mirrors ClickSetMusic for sound effects. The click sound plays only in the turn-on branch,
    /// after isSeOn is set true.
    /// </summary>
    public void ClickSetEnvironmentalMusic(GameObject offObj) {
        bool set = !offObj.activeInHierarchy;
        offObj.SetActive(set);
        if (set)
        {
            ModelInstance.Instance.user.isSeOn = false;
            ModelInstance.Instance.saveUser.Dispatch(false);
        } else {
            ModelInstance.Instance.user.isSeOn = true;
            ModelInstance.Instance.audioService.Play (AudioId.NeutralButton, 0.26f, true);
            ModelInstance.Instance.saveUser.Dispatch (false);
        }
    }

    public void GoOnGame(){
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
        // The resume event and the close animation are queued through Loom rather than run inside
        // the click.
        Loom.QueueOnMainThreadForDefaultButton(() => {
			this.gameObject.InvokeEvent(new GamingEventArgs.GamePauseResumeGoOnArg());
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void QuiteGame(){
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        var component = UIManager.GetUIComponent<GlobalAnimationView_UGUI>();
        TapWhitespaceAnimation tashAnim = component.tapWhitespaceAnimation;
        // Nothing closes here. The view closes only when the tap-whitespace animation invokes this
        // callback, which first marks the quit for SmallViewClose.
        tashAnim.onPlayAnimationEndCallBack_OnceShot = () => {
            isQuite = true;
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        };
    }

    public void OnCloseView() {
        ModelInstance.Instance.audioService.Play (Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void SmallViewClose()
    {
        // The view is closed before the quit event is raised.
        UIManager.CloseUI<GamePauseView_UGUI>();
        if (this.isQuite) {
            this.InvokeEvent (new UIViewArgs.ClosePauseViewWithQuitLevel ());
            this.isQuite = false;
        }
    }

    void OnDestroy(){
        this.gameObject.RemoveAllEvent();
    }
}
