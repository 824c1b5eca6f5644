using Alsanor.Hex4;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the achievement list: its reward, the progress toward its goal, and the claim button once
/// the goal is reached and the reward not yet claimed.
/// </summary>
public class AchievementViewItem_UGUI : MonoBehaviour
{
    public Image imageReward;
    public Text textRewardNum;
    public Text textProgress;
    public GameObject getBt;

    public AchievementData achievementData { get; private set; }

    public void SetData(AchievementData data)
    {
        achievementData = data;
        RefreshSelf();
    }

    /// <summary>
    /// Shows the achievement's saved progress, once it has some.
    /// </summary>
    public void RefreshSelf()
    {
        AchievementData saved;
        if (ModelInstance.Instance.user.achievementDatas.TryGetValue(achievementData.id, out saved))
        {
            achievementData = saved;
        }
        var config = ModelInstance.Instance.achievementConfig.GetAchievementConfig(achievementData.id);
        var rewardInfo = RewardConfig.GetRewardInfoByID(config.rewardId);
        imageReward.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Lorvovia/ItemImage/" + rewardInfo.icon);
        textRewardNum.text = "x" + rewardInfo.amount;
        textProgress.text = achievementData.progressNum + "/" + config.count;
        getBt.SetActive(!achievementData.isClear && config.JudgeComplete(achievementData.progressNum));
    }

    /// <summary>
    /// The claim button; the achievement mediator pays the reward.
    /// </summary>
    public void OnClickGet()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
        EventManager.InvokeEvent(this, new GameDataEventArgs.AchievementGetArg { achievementId = achievementData.id });
    }
}
