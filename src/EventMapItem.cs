/*
 * Marks an event map's rewards as collected. On enable it loads the reward list for the current
 * event and subscribes to reward-unlock events. For every reward whose id is in the user's
 * collected list, it shows the item's first child and hides its second. rewardItem is indexed in
 * parallel with that list, so the n-th object must belong to the n-th reward. While enabled,
 * unlock events apply the same change to the matching reward, and all listeners are removed on
 * disable.
 */
using System.Collections.Generic;
using calmefen.Base;
using Alsanor.Hex4;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using calmefen;


public class EventMapItem:MonoBehaviour
{
    public List<GameObject> rewardItem;

    private List<EventRewardConfig.EventRewardInfo> allRewardInfos = new List<EventRewardConfig.EventRewardInfo>();

    void OnEnable()
    {
        allRewardInfos = EventRewardConfig.GetAllEventRewardInfoByEventId(ModelInstance.Instance.levelListService.currentEventID);

        this.AddEvent<GameDataEventArgs.UnlockEventRewardArg>(UnlockItem);
        RefreshItem();
    }

    void OnDisable()
    {
        this.RemoveAllEvent();
    }

    void RefreshItem()
    {
        for (int i = 0; i < allRewardInfos.Count; i++)
        {
            // Each reward is compared against every collected id; a match switches its item to the
            // collected look, and nothing ever switches it back here.
            for (int j = 0; j < ModelInstance.Instance.user.allGetEventRewardIds.Count; j++)
            {
                if (ModelInstance.Instance.user.allGetEventRewardIds[j] == allRewardInfos[i].rewardId)
                {
                    rewardItem[i].transform.GetChild(0).gameObject.SetActive(true);
                    rewardItem[i].transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }

    void UnlockItem(object sender, BaseEventArg arg)
    {
        GameDataEventArgs.UnlockEventRewardArg unlockEventReward = arg as GameDataEventArgs.UnlockEventRewardArg;

        for (int i = 0; i < allRewardInfos.Count; i++)
        {
            if (allRewardInfos[i].rewardId == unlockEventReward.rewardInfo.rewardId)
            {
                rewardItem[i].transform.GetChild(0).gameObject.SetActive(true);
                rewardItem[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void OnClickEventItem()
    {
        ModelInstance.Instance.user.AddLocalMail(string.Empty, -1, string.Empty, string.Empty);
    }
}
