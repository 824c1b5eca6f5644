/*
 * Reacts to two settings events. A new user name is written to the user model, saved, and followed
 * by a refresh request for the settings view. A new language empties the loaded localization,
 * switches the language, reloads text from the Configuration/ resources or local path, and updates
 * every localization component in the scene.
 */
using UnityEngine;
using calmefen;

namespace Alsanor.Hex4{
	public class SettingMediator_UGUI : IMediator_UGUI
	{
		public SettingMediator_UGUI(){
		}


		public void OnRegister(){
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SettingUserNameArg>(this, OnSettingUserNameCallBack);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SettingLanguageArg>(this, OnSettingLanguageCallBack);
		}


		public void OnSettingUserNameCallBack(object sender, calmefen.Base.BaseEventArg arg){
			GameDataEventArgs.SettingUserNameArg eventArg = arg as GameDataEventArgs.SettingUserNameArg;

			ModelInstance.Instance.user.userName = eventArg.name;

			ModelInstance.Instance.saveUser.Dispatch(false);

			EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.RefreshSettingViewArg ());
		}


		public void OnSettingLanguageCallBack(object sender, calmefen.Base.BaseEventArg arg){
			GameDataEventArgs.SettingLanguageArg languageArg = arg as GameDataEventArgs.SettingLanguageArg;


			// Clearing comes first so the reload below starts from an empty table.
			calmefen.Base.Localization.Clear ();
			Localization.SetCurrentLanguage (languageArg.language);
			Localization.LoadWithJsonResourcesOrLocalPath ("Configuration/", true);
			Localization.RealoadAllLocalizationComponentsInScene ();
		}

		public void OnRemove(){
			EventManagerExtensionsClass.RemoveAllEvent (this);
		}
	}
}
