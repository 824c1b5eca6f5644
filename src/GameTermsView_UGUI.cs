/*
 * Shows the terms text with an agree toggle, and lets the OK button work only while the toggle is
 * on. Both OK and close play the close animation, and the isOk flag tells SmallViewClose which one
 * was used. Only an OK close raises TermsViewCloseArg, clears the user's isShowTerms flag and
 * saves the user.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTermsView_UGUI : MonoBehaviour 
{
    public Toggle toggle;
    public Text   terms_text;
    public ScrollRect scrollView;
    public Button okBtn;

    /// <summary>
    /// True only between an OK press and the SmallViewClose that follows it.
    /// </summary>
    private bool   isOk;

    //-------------------------------------------

    public void OnUIOpen(calmefen.Base.BaseEventArg arg)
    {
        string ios = "Kikirara/Txt/terms_ios.txt";
        string android = "Kikirara/Txt/terms_android.txt";

        //terms view
        terms_text.text = calmefen.ResourcesEx.LoadResourcesOrLocal(android).ToString();
        // The text keeps a fixed width of 762 and takes its preferred height, so the ScrollRect
        // can scroll through all of it.
        terms_text.rectTransform.sizeDelta = new Vector2(762f, terms_text.preferredHeight);
        // A vertical scrollbar value of 1 puts the view at the top of the text.
        scrollView.verticalScrollbar.value = 1f;

        setOKBtnState();
    }

    public void OnUIClose(calmefen.Base.BaseEventArg arg)
    {
    }

    public void OnUIHide(calmefen.Base.BaseEventArg arg)
    {
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        OnClickCloseBt();
    }

    public void OnClickOk()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        isOk = true;
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    /// <summary>
    /// The OK button's state is checked again only here and when the view opens.
    /// </summary>
    public void OnPopUpMask()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f);
        setOKBtnState();
    }

    void setOKBtnState()
    {
        if(toggle.isOn)
        {
            okBtn.interactable = true;
        }else
        {
            okBtn.interactable = false;
        }
    }

    /// <summary>
    /// Clears isOk first, so a close press never counts as agreement even after an earlier OK.
    /// </summary>
    public void OnClickCloseBt()
    {
        isOk = false;
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {        
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    /// <summary>
    /// isOk is cleared after handling, so another SmallViewClose call does not raise the event or
    /// save again.
    /// </summary>
    public void SmallViewClose()
    {
        calmefen.UIManager.CloseUI<GameTermsView_UGUI>();
        if (isOk)
        {
            gameObject.InvokeEvent(new UIEventArgs.TermsViewCloseArg());
            Alsanor.Hex4.ModelInstance.Instance.user.isShowTerms = false;
            Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
            isOk = false;
        }
    }

    private string ReadFile(string FileName)
    {
        string[] texts = System.IO.File.ReadAllLines(FileName);
        string total = string.Empty;
        for (int i = 0; i < texts.Length; i++)
        {
            total += texts[i];
            total += "\n";
        }
        return total;
    }
}
