using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

/// <summary>
/// The settings screen of the menu: the music and sound switches, the player's name, and the buttons to the
/// language and purchase history views.
/// </summary>
public class OptionView_UGUI : MonoBehaviour
{
    public GameObject music_off;
    public GameObject sound_off;
    public InputField nameInput;

    public void OnUIInit(BaseEventArg arg)
    {
        gameObject.AddEvent<UIEventArgs.RefreshSettingViewArg>(OnRefreshSettingView, false);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        music_off.SetActive(!ModelInstance.Instance.user.isBgmOn);
        sound_off.SetActive(!ModelInstance.Instance.user.isSeOn);
        OnRefreshSettingView(null, null);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    private void OnRefreshSettingView(object sender, BaseEventArg arg)
    {
        nameInput.text = ModelInstance.Instance.user.userName;
    }

    /// <summary>
    /// Music off stops the music at once; on, the current music plays again.
    /// </summary>
    public void ClickSetMusic()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        bool off = !music_off.activeSelf;
        music_off.SetActive(off);
        ModelInstance.Instance.user.isBgmOn = !off;
        ModelInstance.Instance.saveUser.Dispatch(false);
        if (off) {
            ModelInstance.Instance.audioService.StopMusic();
        } else {
            ModelInstance.Instance.audioService.GoonPlayMusic();
        }
    }

    /// <summary>
    /// The click sounds after the switch is set, so only turning sounds on is heard.
    /// </summary>
    public void ClickSetSound()
    {
        bool off = !sound_off.activeSelf;
        sound_off.SetActive(off);
        ModelInstance.Instance.user.isSeOn = !off;
        ModelInstance.Instance.saveUser.Dispatch(false);
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
    }

    /// <summary>
    /// The name typed is sent when its editing ends; the screen then shows the name stored.
    /// </summary>
    public void OnNameEndEdit()
    {
        gameObject.InvokeEvent(new GameDataEventArgs.SettingUserNameArg() { name = nameInput.text });
    }

    public void OnClickLanguage()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        UIManager.OpenUI<Language_UGUI>();
    }

    public void OnClickPurchaseHistory()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        UIManager.OpenUI<PurchaseHistory_UGUI>();
    }

    public void OnCloseView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<OptionView_UGUI>();
    }

    void OnDestroy()
    {
        gameObject.RemoveAllEvent();
    }
}
