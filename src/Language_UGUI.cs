/*
 * Runs a small language picker dialog. On init it turns on the toggle whose GameObject name
 * matches the current language. On OK it raises a language-change event for the first active
 * toggle and then starts the close animation. Closing takes two steps: CloseUI defers the
 * small-view close animation through Loom, and SmallViewClose is the call that asks UIManager to
 * remove the view.
 */
using UnityEngine;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;
using Alsanor.Hex4.Contexts;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using GeneralExtensions;

public class Language_UGUI : MonoBehaviour
{
    public Text title_txt;

    public GameObject ToggleGroup;
    public List<Toggle> allToggles;
    


    // Use this for initialization
    public void OnUIInit(BaseEventArg arg)
    {
        SystemLanguage language = calmefen.Localization.GetCurrentLanguage();

        foreach(Toggle toggle in allToggles)
        {
            // Toggle names must equal "japanese", "english" or "chinese" exactly, since the match
            // is a case-sensitive string comparison. For any other language no case matches, and
            // every toggle keeps its current state.
            switch (language)
            {
                case SystemLanguage.Japanese:
                    changeToggle(toggle, "japanese");
                    break;

                case SystemLanguage.English:
                    changeToggle(toggle, "english");
                    break;

                case SystemLanguage.Chinese:
                    changeToggle(toggle, "chinese");
                    break;
            }
        }
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnCloseView();
    }

    private void changeToggle(Toggle toggle, string language)
    {
        // The matching toggle is switched on and every other toggle is switched off. The group
        // then ends with a single selection.
        if(toggle.name == language)
        {
            toggle.isOn = true;
        }
        else
        {
            toggle.isOn = false;
        }
    }

    public void OnOkClick()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        ToggleGroup toggleGroup = ToggleGroup.GetComponent<ToggleGroup>();            
        var activeToggles = toggleGroup.ActiveToggles();
        // Only the first toggle that is on is used. The break that follows stops the loop, so the
        // view raises at most one language event per click.
        foreach (Toggle t in activeToggles)
        {
            if(t.isOn)
            {
                switch (t.name)
                {
                    case "japanese":
                        ForceChangeLanguage(SystemLanguage.Japanese);
                        break;

                    case "english":
                        ForceChangeLanguage(SystemLanguage.English);
                        break;

                    case "chinese":
                        ForceChangeLanguage(SystemLanguage.Chinese);
                        break;
                }
                break;
            }            
        }
        // This runs even when no toggle matched, so the dialog closes without changing the
        // language.
        CloseUI();        
    }
    private void ForceChangeLanguage(SystemLanguage language)
    {
        // The choice is passed on as an event from this GameObject rather than applied here.
        this.gameObject.InvokeEvent(new GameDataEventArgs.SettingLanguageArg() { language = language });
    }

    public void OnCloseView()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        CloseUI();
    }

    public void CloseUI()
    {
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }
    public void SmallViewClose()
    {
        UIManager.CloseUI<Language_UGUI>();
    }
}
