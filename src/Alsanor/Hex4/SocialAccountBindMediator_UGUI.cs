/*
 * Shows the outcome of binding a social account. A successful bind opens a common popup with the
 * bind_ok text and asks the service to refresh the invite code. A conflict either opens a popup
 * naming the conflicting social account or opens the account-change view with the whole event
 * argument, depending on the conflict type. Handlers are subscribed in OnRegister and all dropped
 * together in OnRemove.
 */
using calmefen.Base;
using Alsanor.Foundation;
using calmefen;
using Pitaya.Services;

namespace Alsanor.Hex4{
	public class SocialAccountBindMediator_UGUI : IMediator_UGUI
	{
		public SocialAccountBindMediator_UGUI(){
		}


		public void OnRegister() {
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SocialAccountLoginArg> (this, OnSocialAccountBindOK);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SocialIDConflictArg>(this, OnSocialAccountConflict);

        }
		public void OnRemove() {
			EventManagerExtensionsClass.RemoveAllEvent (this);
		}

		/// <summary>
		/// 绑定成功
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="arg">Argument.</param>
		public void OnSocialAccountBindOK(object sender, calmefen.Base.BaseEventArg arg){
			// If a popup is already showing, the handler returns at once, which also skips the
			// invite code refresh below.
			if (calmefen.UIManager.GetUIComponent<PopupMessageView_UGUI> () != null) {
				return;
			}
			calmefen.UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg
			{
				viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
				content = "bind_ok",
			});

			//先获取账户信息,当绑定成功后刷新giftCode
			PitayaService.Instance.RefreshInviteCodeAfterBind();
		}

		/// <summary>
		/// 该帐号冲突
		/// </summary>
		/// <param name="sender">发送方</param>
		/// <param name="arg">消息参数</param>
		public void OnSocialAccountConflict(object sender,calmefen.Base.BaseEventArg arg){
			GameDataEventArgs.SocialIDConflictArg eventArgs = arg as GameDataEventArgs.SocialIDConflictArg;
			var socialConflictData = eventArgs.socialConflictData;

			// Any conflict type other than the two checked here shows nothing.
			if (socialConflictData.conflictType == SocialConflictData.SocialConflictType.NO_SOCIALID_VS_NEW_SOCIALID) {

				if (UIManager.GetUIComponent<PopupMessageView_UGUI> () != null) {
					return;
				}
				UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg
				{
					viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common,
					content = calmefen.Base.Localization.GetTextFormat ("can_not_bind_to_new_id", socialConflictData.conflictSocialData.SocialName),
				});
			
			} else if (socialConflictData.conflictType == SocialConflictData.SocialConflictType.NO_SOCIALID_VS_OLD_SOCIALID) {
				if (UIManager.GetUIComponent<ChangeAccount_UGUI> () != null) {
					return;
				}
				// The view receives the full SocialIDConflictArg, not only the conflict data.
				UIManager.OpenUI<ChangeAccount_UGUI>(eventArgs);
			}
		}
	}
}
