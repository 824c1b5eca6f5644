namespace GameDataEventArgs
{
    /// <summary>
    /// Grants the player an amount of one reward kind.
    /// </summary>
    public class BaseRewardHandleArg : calmefen.Base.BaseEventArg
    {
        public Alsanor.Hex4.RewardConfig.RewardType rewardType;
        public int rewardCount;
    }
}
