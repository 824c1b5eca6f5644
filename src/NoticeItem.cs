/*
 * Fills one row of the notice list from the notice with the given ID in pitayaService.allNotices.
 * A click on the row opens NoticeDetailView_UGUI for that same notice. SetData must run first,
 * because the click handler reads the stored notice.
 */
using calmefen.Base;
using calmefen;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;

public class NoticeItem : MonoBehaviour
{
    public Text title;
    public Text content;

    private Notice _noticeData;

    public void SetData(int id)
    {
        // An unknown ID logs an error and leaves the texts as they were, with _noticeData not
        // holding a notice.
        if (ModelInstance.Instance.pitayaService.allNotices.TryGetValue(id, out _noticeData) == false)
        {
            Debug.LogError("allNotices data error");
            return;
        }
        // Produces the date, three spaces, then the localized title.
        title.text = _noticeData.date + "   " + calmefen.Base.Localization.GetTextFormat(_noticeData.title);
        content.text = calmefen.Base.Localization.GetTextFormat(_noticeData.subtitle);
    }

    public void OnClickDetail()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);

        Loom.QueueOnMainThreadForDefaultButton(()=>{
            // Only currentNoticeID is set here, so this detail view is opened outside the
            // automatic popup chain.
            UIManager.OpenUI<NoticeDetailView_UGUI>(new UIViewArgs.OpenNoticePopUpViewArg() { currentNoticeID = _noticeData.ID });            
        });

    }


}
