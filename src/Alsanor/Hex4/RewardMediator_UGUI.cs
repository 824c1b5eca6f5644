using System;
using calmefen.Base;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Pays rewards to the user: a configured reward, after which its callback runs, or a type and count.
    /// </summary>
    public class RewardMediator_UGUI : IMediator_UGUI
    {
        [Inject] public IUser user { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }

        public void OnRegister()
        {
            this.AddEvent<GameDataEventArgs.RewardHandleArg>(OnRewardHandle);
            this.AddEvent<GameDataEventArgs.BaseRewardHandleArg>(OnBaseRewardHandle);
        }

        public void OnRemove()
        {
            this.RemoveAllEvent();
        }

        void OnRewardHandle(object sender, BaseEventArg arg)
        {
            var argTemp = (GameDataEventArgs.RewardHandleArg)arg;
            Pay(argTemp.rewardInfo.rewardType, argTemp.rewardInfo.amount, false, true);
            argTemp.callBack?.Invoke();
            saveUser.Dispatch(false);
        }

        void OnBaseRewardHandle(object sender, BaseEventArg arg)
        {
            var argTemp = (GameDataEventArgs.BaseRewardHandleArg)arg;
            Pay(argTemp.rewardType, argTemp.rewardCount, argTemp.allowedOverEnergyLimit, argTemp.isFreeBuy);
            saveUser.Dispatch(false);
        }

        /// <summary>
        /// Energy stops at the max unless going over is allowed; AddEnergyLimit gives count hours of unlimited
        /// energy. Then the wallet views refresh; the handlers save the user.
        /// </summary>
        void Pay(RewardConfig.RewardType type, int count, bool overEnergyLimit, bool isFree)
        {
            string reason = "reward" + type;
            switch (type)
            {
                case RewardConfig.RewardType.Coin:
                    user.HandleCoin(isFree ? 0 : count, isFree ? count : 0, 0, reason);
                    break;
                case RewardConfig.RewardType.Diamond:
                    user.HandleCurrency(count, !isFree, reason);
                    break;
                case RewardConfig.RewardType.Energy:
                    user.energy = overEnergyLimit ? user.energy + count : Math.Max(user.energy, Math.Min(user.energy + count, settings.maxEnergy));
                    break;
                case RewardConfig.RewardType.AddEnergyLimit:
                    if (user.unlimitEnergyTime <= 0)
                    {
                        user.unlimitRecoverTime = GlobalUtility.GetCurDateTimeToStamp();
                    }
                    user.unlimitEnergyTime += count * 3600;
                    break;
                case RewardConfig.RewardType.HeadIcon:
                    // The reward's amount is the avatar's id; an avatar is owned once.
                    if (!user.HasGotAvatar(count))
                    {
                        user.avatarIds.Add(count);
                    }
                    break;
                default:
                    Log.Error("RewardMediator_UGUI Pay error: unsupport type=" + type);
                    break;
            }
            this.InvokeEvent(new GameDataEventArgs.CurrencyCoinEnergyArg());
        }
    }
}
