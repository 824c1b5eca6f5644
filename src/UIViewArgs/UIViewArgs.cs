using System;

namespace UIViewArgs
{
    /// <summary>
    /// Opens the popup message: its kind, its text (a localization key or plain text) and the answers' callbacks.
    /// </summary>
    public class OpenPopupMessageViewArg : calmefen.Base.BaseEventArg
    {
        public enum ViewType
        {
            Common,
            Confirm,
            Lock,
            ConnectionError,
            BuyGoods,
            GetRewardDetal,
            EnergyFull
        }

        public ViewType viewType = ViewType.Common;
        public string content;
        public string propsIconName;
        public string propsValue;
        public Action onClickConfirmOKCallBack;
        public Action onCloseViewCallBack;
    }
}
