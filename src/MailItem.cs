using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mail of the mailbox: its title and its reward; claiming pays the reward and takes the mail out.
/// </summary>
public class MailItem : MonoBehaviour
{
    public Text title;
    public Image rewardIcon;
    public Text rewardNum;

    private string _mail;
    private string _key;
    private RewardConfig.RewardInfo _reward;

    /// <summary>
    /// A local mail's entry holds its key, then its count, title and content when given; the key names its reward.
    /// </summary>
    public void SetData(string mail)
    {
        _mail = mail;
        _key = mail.Split('|')[0];
        LocalMailData mailData = ModelInstance.Instance.localMailDic.GetMailByID(_key);
        _reward = mailData == null ? null : RewardConfig.GetRewardInfoByID(mailData.reward_id);
        title.text = calmefen.Base.Localization.GetText(_key);
        ShowReward(_reward, rewardIcon, rewardNum);
    }

    /// <summary>
    /// Shows a reward's icon and amount; a mail without a reward shows none.
    /// </summary>
    public static void ShowReward(RewardConfig.RewardInfo reward, Image icon, Text num)
    {
        icon.gameObject.SetActive(reward != null);
        num.text = reward == null ? string.Empty : "x " + reward.amount;
        if (reward != null)
        {
            icon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + reward.icon);
        }
    }

    /// <summary>
    /// Takes the mail out (a welcome mail is marked as got, so it is not given again), pays its reward, saves,
    /// and has the mailbox and the map badges refresh.
    /// </summary>
    public void OnClickGet()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        IUser user = ModelInstance.Instance.user;
        user.localMail.Remove(_mail);
        if (ModelInstance.Instance.settings.newUserLocalMails.Contains(_key))
        {
            user.newUserGotLocalMails.Add(_key);
        }
        if (_reward != null)
        {
            this.InvokeEvent(new GameDataEventArgs.RewardHandleArg() { rewardInfo = _reward });
        }
        ModelInstance.Instance.saveUser.Dispatch(false);
        this.InvokeEvent(new GameDataEventArgs.RefreshMailsDataArg());
        this.InvokeEvent(new UIEventArgs.RefreshUnReadMailCountInMapScreen());
    }
}
