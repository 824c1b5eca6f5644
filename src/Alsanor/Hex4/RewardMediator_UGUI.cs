using calmefen.Base;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Grants the rewards the views hand out (BaseRewardHandleArg): coins or gems, then saves the player.
    /// </summary>
    public class RewardMediator_UGUI : IMediator_UGUI
    {
        [Inject] public IUser user { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }

        public void OnRegister()
        {
            EventManagerExtensionsClass.AddEvent<GameDataEventArgs.BaseRewardHandleArg>(this, OnBaseReward);
        }

        public void OnRemove()
        {
            EventManagerExtensionsClass.RemoveAllEvent(this);
        }

        void OnBaseReward(object sender, BaseEventArg arg)
        {
            var reward = (GameDataEventArgs.BaseRewardHandleArg)arg;
            if (reward.rewardType == RewardConfig.RewardType.Coin) user.HandleCoin(0, reward.rewardCount, 0, "reward");
            else if (reward.rewardType == RewardConfig.RewardType.Diamond) user.HandleCurrency(reward.rewardCount, false, "reward");
            saveUser.Dispatch(false);
        }
    }
}
