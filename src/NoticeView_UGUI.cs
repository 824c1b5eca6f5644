/*
 * Shows the notice list. On init it moves the close button on squarer screens and builds one
 * NoticeItem row for each ID in pitayaService.matchNoticeList, in list order. Closing first plays
 * the large-view close animation; LargeViewClose then asks UIManager to remove the view.
 */
using calmefen;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;
using Alsanor.Hex4.Models;
using GeneralExtensions;

public class NoticeView_UGUI : MonoBehaviour
{

    public ListView noticeList;
    public GameObject closeBt;

    public void OnUIInit(BaseEventArg arg)
    {
        ForIPhoneX();
        CreateNoticeItems();
        
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    private void CreateNoticeItems()
    {
        // The old rows are cleared before rebuilding, so the list never shows duplicates. Rows are
        // reused from the ListView cache when one is available.
        noticeList.ClearItem(true);
        List<int> matchedNoticeList = ModelInstance.Instance.pitayaService.matchNoticeList;
        for(int i = 0; i < matchedNoticeList.Count; ++i)
        {
            GameObject item = noticeList.PopItemFromCacheOrCreateFromModel();
            var noticeItem = item.GetComponent<NoticeItem>();
            noticeItem.SetData(matchedNoticeList[i]);
            noticeList.AddItem(item);
        }
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        
    }

    public void OnUIHide(BaseEventArg arg)
    {

    }

    public void OnUIResume(BaseEventArg arg)
    {

    }

    public void OnUIClose(BaseEventArg arg)
    {

    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(()=>{
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });
    }

    public void LargeViewClose()
    {
        UIManager.CloseUI<NoticeView_UGUI>();
    }

    void  ForIPhoneX()
    {
        // Multiplying by 1f forces floating-point division; integer division would cut 1024/768
        // down to 1. A 1024×768 screen gives 1.33, which is at most 1.4, so the button moves. A
        // 1920×1080 portrait screen gives 1.78 and keeps the button's prefab position.
        if (1f * Screen.height/ Screen.width <= 1.4)
        {
        
            closeBt.GetComponent<RectTransform>().anchoredPosition = new Vector3(648, 899, 0);
        }
    }
    void OnDestroy() 
    {
        this.gameObject.RemoveAllEvent();
    }

}
