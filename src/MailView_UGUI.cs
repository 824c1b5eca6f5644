/*
 * The mailbox view. It registers for mail-refresh events when initialised, and rebuilds its list
 * from the service's mail data on open and on each refresh, such as the one MailItem raises after
 * a claim. Closing, whether by its button or when another view pops up, plays the close animation,
 * and LargeViewClose then closes the view.
 */
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using UnityEngine;

/// <summary>
/// The mailbox; the map screens open it. It lists the player's mails and lists them again when they change.
/// </summary>
public class MailView_UGUI : MonoBehaviour
{
    public ListView mailList;

    public void OnUIInit(BaseEventArg arg)
    {
        gameObject.AddEvent<GameDataEventArgs.RefreshMailsDataArg>(OnRefreshMailsData);
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        OnRefreshMailsData(null, null);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    private void OnRefreshMailsData(object sender, BaseEventArg arg)
    {
        // The list is cleared first, so a refresh never doubles the items; each mail's string
        // value goes to its item.
        mailList.ClearItem(true);
        foreach (JSONNode mail in ModelInstance.Instance.pitayaService.mailDatas)
        {
            GameObject item = mailList.PopItemFromCacheOrCreateFromModel();
            item.GetComponent<MailItem>().SetData(mail.Value);
            mailList.AddItem(item);
        }
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });
    }

    public void LargeViewClose()
    {
        UIManager.CloseUI<MailView_UGUI>();
    }

    void OnDestroy()
    {
        // Removes the refresh handler added in OnUIInit.
        this.gameObject.RemoveAllEvent();
    }
}
