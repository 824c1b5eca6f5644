/*
 * Shows the heart rating of an event's mission item and decides whether its sprite effect may
 * play. RefreshLevelItem hides the object, then shows it again only if the level just before the
 * second event map's start has at least one star. In that case it sets the hearts from the mission
 * level's stars and sets IsPlayAni. While enabled, a timer every 2 seconds activates and plays the
 * effect once IsPlayAni is set and the effect is still inactive. The event map id is read from the
 * screen view two levels up in the hierarchy.
 */
using UnityEngine;
using System.Collections;
using calmefen.Base;
using UnityEngine.Video;
using calmefen;
using Alsanor.Foundation.Json;
using UnityEngine.Events;
using UnityEngine.UI;
using Alsanor.Hex4;

public class MissionMapItem : MonoBehaviour
{
    public Image heart1;
    public Image heart2;
    public Image heart3;
    public GameObject immediatelyLock;

    public SpriteAnimation spriteAnimationFx;

    /// <summary>
    /// Gate for SpriteTimer, set by RefreshLevelItem.
    /// </summary>
    bool IsPlayAni = false;

    void Start()
    {
        RefreshLevelItem();
        this.AddEvent<UIEventArgs.CloseLevelStoryEventArg>(OnCloseLevelStoryComplete);
    }

    void OnEnable()
    {
        // Any earlier repeating timer is cancelled first so enabling again does not run two.
        this.CancelInvoke();
        this.InvokeRepeating("SpriteTimer",0, 2);
        RefreshLevelItem();
    }

    void SpriteTimer()
    {

        if (spriteAnimationFx != null && spriteAnimationFx.gameObject.activeSelf == false && this.IsPlayAni)
        {
            spriteAnimationFx.gameObject.SetActive(true);
            spriteAnimationFx.Play();
        }
    }

    void OnDisable()
    {
        this.CancelInvoke();
    }

    public void RefreshLevelItem()
    {
        // The mission level id is the event id offset from the second event map's start, so event
        // 1 maps to eventMap_2_startLevel itself.
        int levelID = Alsanor.Hex4.ModelInstance.Instance.levelListService.currentEventID + ModelInstance.Instance.acitivtyConfigService.eventMap_2_startLevel - 1;
        int levelStar = Alsanor.Hex4.ModelInstance.Instance.user.GetLevelStart(levelID);
        LevelData lastLevelDt = Alsanor.Hex4.ModelInstance.Instance.user.GetLevelData(ModelInstance.Instance.acitivtyConfigService.eventMap_2_startLevel - 1);

        // The item is hidden first, so it stays hidden on every path below that does not show it
        // again.
        this.gameObject.SetActive(false);
        this.IsPlayAni = false;; 
        if(lastLevelDt != null && lastLevelDt.star >= 1)
        {
            // Star counts outside 0 to 3 leave the hearts as they were.
            switch(levelStar)
            {
                case 0:
                    heart1.gameObject.SetActive(false);
                    heart2.gameObject.SetActive(false);
                    heart3.gameObject.SetActive(false);
                    break;
                case 1:
                    heart1.gameObject.SetActive(true);
                    heart2.gameObject.SetActive(false);
                    heart3.gameObject.SetActive(false);
                    break;
                case 2:
                    heart1.gameObject.SetActive(true);
                    heart2.gameObject.SetActive(true);
                    heart3.gameObject.SetActive(false);
                    break;
                case 3:
                    heart1.gameObject.SetActive(true);
                    heart2.gameObject.SetActive(true);
                    heart3.gameObject.SetActive(true);
                    break;
            }

            MissionMapScreenView_UGUI missionScript = this.transform.parent.parent.GetComponent<MissionMapScreenView_UGUI>();
            int maxLevel = ModelInstance.Instance.user.GetMaxEventLevelIndex(ModelInstance.Instance.levelListService.currentEventID);
            // When the parent's first child is named after the highest cleared event level, the
            // effect may play only if scene id "scene" + eventMapid + "_1" is in the user's list,
            // and the lock is left as it is. Otherwise the effect may play and the lock is hidden.
            if (maxLevel > 0 && this.transform.parent.GetChild(0).name.Equals(maxLevel + ""))
            {
                string currScene = "scene"+missionScript.eventMapid+"_1";
                if(ModelInstance.Instance.user.sceneIds.Contains(currScene))
                {
                    this.IsPlayAni = true;
                }
                this.gameObject.SetActive(true);
            }
            else
            {
                this.IsPlayAni = true;
                immediatelyLock.SetActive(false);
                this.gameObject.SetActive(true);
            }

        }
    }

    void OnCloseLevelStoryComplete(object sender, BaseEventArg arg)
    {
        UIEventArgs.CloseLevelStoryEventArg eventArg = arg as UIEventArgs.CloseLevelStoryEventArg;

        this.StopCoroutine("setSpriteActive");
        this.StartCoroutine("setSpriteActive");
    }

    IEnumerator setSpriteActive()
    {
        yield return new WaitForSeconds(1f);
    }
}
