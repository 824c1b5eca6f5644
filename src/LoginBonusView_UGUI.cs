using System.Collections.Generic;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily login bonus; start-up, the level-start screen, victory and defeat open it on a new day. It shows the
/// bonus days with their rewards, those claimed and today's, the one after them.
/// </summary>
public class LoginBonusView_UGUI : MonoBehaviour
{
    /// <summary>
    /// One of each per bonus day, in day order.
    /// </summary>
    public List<Image> dayRewardIcons;
    public List<Text> dayRewardNums;
    public List<GameObject> dayClaimedMarks;
    public List<GameObject> dayTodayMarks;

    private List<RewardConfig.RewardInfo> _days;

    public void OnUIOpen(BaseEventArg arg)
    {
        _days = ModelInstance.Instance.loginActivityConfig.GetDayRewards();
        int today = ModelInstance.Instance.user.currentLoginBonus;
        for (int i = 0; i < _days.Count; i++)
        {
            MailItem.ShowReward(_days[i], dayRewardIcons[i], dayRewardNums[i]);
            dayClaimedMarks[i].SetActive(i < today);
            dayTodayMarks[i].SetActive(i == today);
        }
    }

    /// <summary>
    /// Pays today's reward, counts the day as claimed (the first bonus with it), saves and closes.
    /// </summary>
    public void OnClickGet()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        IUser user = ModelInstance.Instance.user;
        if (user.currentLoginBonus < _days.Count)
        {
            this.InvokeEvent(new GameDataEventArgs.RewardHandleArg() { rewardInfo = _days[user.currentLoginBonus] });
        }
        user.currentLoginBonus++;
        user.isFirstLoginBonus = false;
        ModelInstance.Instance.saveUser.Dispatch(false);
        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<LoginBonusView_UGUI>();
    }
}
