/*
 * Shows the achievement list and a reward popup. On open, RefreshAchievementList picks at most one
 * pending achievement per configured type and sorts them so reached ones come first. It then moves
 * limited-time ones to the front and fills achievementList with AchievementViewItem_UGUI cells. A
 * RefreshAchievementListArg event can instead show the reward panel for a given achievement and
 * refresh either selected cells or the whole list. OnUIInit registers the handler for that event,
 * and OnDestroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using JetBrains.Annotations;
using UnityEngine.UI;

public class AchievementView_UGUI : MonoBehaviour {
    public ListView achievementList;
    public GameObject GetRewardPanel;
    public Image GetRewardIcon;
    public Text GetRewardNum;
    public Text GetRewardText;
    public Animator animator_GetRewardPanel;
    public float getPanelSmallSpeed = 0.7f;
    public GameObject closeBt;
    public GameObject scrollBar;

    //从cell GO中获取AchievementData中的item
    //这么做是为了AchievementData不直接保存在cell GO身上，独立可以减少GO身上的数据加载
    private List<AchievementData> displayAchievements = new List<AchievementData>();
    
	public void OnUIInit(BaseEventArg arg){
        // The handler is tied to this gameObject so that EventManager.RemoveAllEvent in OnDestroy
        // can drop it.
        EventManager.AddEvent<UIEventArgs.RefreshAchievementListArg>(this.gameObject, OnRefreshAchievementList);
        ForIpad();
        GetRewardPanel.SetActive(false);
        animator_GetRewardPanel.speed = getPanelSmallSpeed;
    }

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshAchievementList();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    void OnRefreshAchievementList(object sender, BaseEventArg arg)
    {
        var realArg = arg as UIEventArgs.RefreshAchievementListArg;
        // A nonzero getAchievementId asks for the reward popup, which is filled from that
        // achievement's rewardId; for example, an amount of 5 shows as "x5".
        if (realArg.getAchievementId != 0)
        {
            var achievementConfig = ModelInstance.Instance.achievementConfig.GetAchievementConfig(realArg.getAchievementId);
            if (achievementConfig != null)
            {
                GetRewardPanel.SetActive(true);
                var rewardInfo = RewardConfig.GetRewardInfoByID(achievementConfig.rewardId);
                GetRewardIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + rewardInfo.icon);
                GetRewardNum.text = "x" + rewardInfo.amount.ToString();
                GetRewardText.text = Localization.GetTextFormat(rewardInfo.description);
            }
        }
        // A non-empty ID list refreshes only the matching cells in place, while an empty list
        // rebuilds the whole list from user data and config.
        if (realArg.onlyRefreshAchievementIDs.Count > 0)
        {
            RefreshTargetAchievements(realArg.onlyRefreshAchievementIDs);
        }
        else
        {
            RefreshAchievementList();
        }
    }

    private void RefreshTargetAchievements(List<int> onlyRefreshAchievementIDs)
    {
        // Every cell is checked against the ID list with List.Contains, so the cost grows with
        // cells times IDs; cells whose data is not in the list are left as they are.
        for (int i = achievementList.Count - 1; i >= 0; --i)
        {
            var cell = achievementList.GetItem(i).GetComponent<AchievementViewItem_UGUI>();
            if (onlyRefreshAchievementIDs.Contains(cell.achievementData.id))
            {
                cell.RefreshSelf();
            }
        }
    }

    private void RefreshAchievementList()
    {
        // The list is rebuilt from scratch on each call, so entries from an earlier refresh never
        // carry over.
        displayAchievements.Clear();

        //数据中的成就ID队列
        var datas = ModelInstance.Instance.user.achievementDatas;
        //配置中的成就队列
        var items = ModelInstance.Instance.achievementConfig.GetAchievementTypeConfigs();

        //先把玩家没有数据的全部放进去，并且从每一种type里面选出最小未达成的type
        foreach (var item in items)
        {
            // Walks one type's configs in their stored order and stops at the first one the player
            // has no data for or has not cleared; if every entry is cleared, that type adds
            // nothing.
            for (int i = 0; i < item.Value.Count; i++)
            {
                var achievement = item.Value[i];

                //成就类型是IOS专属，但是当前不是iOS平台的话不显示
                if (achievement.type == 13 && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    continue;
                }

                //成就类型是Android专属，但是当前不是Android平台的话不显示
                if (achievement.type == 14 && Application.platform != RuntimePlatform.Android)
                {
                    continue;
                }

                AchievementData data = null;
                if (!datas.TryGetValue(achievement.id, out data))
                {
                    // This AchievementData is built only for display and is not added to datas.
                    data = new AchievementData(achievement.id);
                    displayAchievements.Add(data);
                    break;
                }
                else
                {
                    if (!data.isClear)
                    {
                        displayAchievements.Add(data);
                        break;
                    }
                }
            }
        }

        //然后所有数据统一排列
        displayAchievements.Sort(SortAchievementList);

        //判断是否有限时成就，如果有，插入到队列的最前面
        for(int i=0; i<displayAchievements.Count;i++)
        {
            // Moving item i to index 0 shifts only the earlier items up by one, so the loop still
            // visits every later item. Limited-time items end up in reverse sorted order: for
            // example, [A, B*, C*] becomes [B*, A, C*] and then [C*, B*, A].
            var achievementConfig = ModelInstance.Instance.achievementConfig.GetAchievementConfig(displayAchievements[i].id);
            if (achievementConfig.isLimitedTime)
            {
                var item = displayAchievements[i];
                displayAchievements.RemoveAt(i);
                displayAchievements.Insert(0, item);
            }
        }
        
        achievementList.ClearItem(false);
        for (int i = 0; i < displayAchievements.Count; i++)
        {
            GameObject go = achievementList.PopItemFromCacheOrCreateFromModel();
            var view = go.GetComponent<AchievementViewItem_UGUI>();
            view.SetData(displayAchievements[i]);
            achievementList.AddItem(go);
        }

        //clear achievement notificaiton
        EventManager.InvokeEvent(this, new GameDataEventArgs.AchievementRefreshInviteFriendsCount());
    }

    /// <summary>
    /// Comparison for List.Sort. An achievement whose progressNum has reached its config count
    /// comes before one that has not, and within the same group a lower type comes first, then a
    /// lower id. For example, progress 3 of 5 against progress 10 of 10 returns 1, placing the
    /// second one first.
    /// </summary>
    private int SortAchievementList(AchievementData left, AchievementData right)
    {
        var leftCfg = ModelInstance.Instance.achievementConfig.GetAchievementConfig(left.id);
        var rightCfg = ModelInstance.Instance.achievementConfig.GetAchievementConfig(right.id);

        if (left.progressNum < leftCfg.count && right.progressNum >= rightCfg.count)
        {
            //right已达成，排到前面
            return 1;
        }
        else if (left.progressNum >= leftCfg.count && right.progressNum < rightCfg.count)
        {
            //left已达成，排到前面
            return -1;
        }
        else
        {
            //如果两个未达成或者两个已达成的话，按照type和id排列
            if (leftCfg.type > rightCfg.type)
            {
                return 1;
            }
            else if (leftCfg.type < rightCfg.type)
            {
                return -1;
            }
            else
            {
                return leftCfg.id.CompareTo(rightCfg.id);
            }
        }
    }

    private void ForIpad()
    {
        var screenHeight = Screen.height;
        var screenWidth = Screen.width;
        // Multiplying by 1f makes the division floating point; a 2048 by 1536 screen gives about
        // 1.33, which is at or below 1.4, so the close button and scroll bar are moved.
        var heightToWidthRatio = (1f * screenHeight) / screenWidth;
        if (heightToWidthRatio <= 1.4f)
        {
            closeBt.GetComponent<RectTransform>().anchoredPosition = new Vector3(660, 899, 0);
            scrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector3(670, 6, 0);
        }
    }

    public void OnUIHide(BaseEventArg arg){

    }

    public void OnUIResume(BaseEventArg arg){

    }
    public void OnUIClose(BaseEventArg arg){

    }

    public void OnClickCloseGetRewardPanel() {

        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);

        Loom.QueueOnMainThreadForCloseButton(()=> {
            GlobalGameFunction.PlaySmallViewCloseAnimation(GetRewardPanel);
        });
    }
    public void OnClickClose(){

        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);

        Loom.QueueOnMainThreadForCloseButton(()=> {
            GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
        });

    }
    /// <summary>
    /// Closes this view through UIManager, whereas OnClickClose only starts the close animation.
    /// </summary>
    public void LargeViewClose(){
        UIManager.CloseUI<AchievementView_UGUI>();
    }


    void OnDestroy(){
        EventManager.RemoveAllEvent(this.gameObject);
    }
}
