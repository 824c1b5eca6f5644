/*
 * On every UI open event, calls SetScreenAnchorPosition on each UIScreenAnchor found under the
 * opened object, including the object itself. Unity's GetComponentsInChildren skips inactive
 * children in this form, so only anchors active at open time are placed.
 */
using UnityEngine;
using calmefen.Base;

namespace Alsanor.Hex4{
	public class UIPreconditionMediator_UGUI : IMediator_UGUI
	{
		public UIPreconditionMediator_UGUI(){
		}
        public void OnRegister() {
			EventManagerExtensionsClass.AddEvent<UIStateChangedArgs.OnUIOpenArg> (this, OnRepositionAnchor);
	 	}

		private void OnRepositionAnchor(object sender, calmefen.Base.BaseEventArg arg) {
			UIStateChangedArgs.OnUIOpenArg eventArg = arg as UIStateChangedArgs.OnUIOpenArg;



			UIScreenAnchor[] screenAchors = eventArg.uiTarget.GetComponentsInChildren<UIScreenAnchor>();
			for(int i=0;i<screenAchors.Length;i++) {
				screenAchors[i].SetScreenAnchorPosition();
			}
		}

        public void OnRemove() {
			EventManagerExtensionsClass.RemoveAllEvent (this);
        }
	}
}
