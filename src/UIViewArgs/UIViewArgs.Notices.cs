using System;

namespace UIViewArgs
{
    /// <summary>
    /// Opens a notice's detail; with autoPopUp, closing it moves on to the next pop-up notice.
    /// </summary>
    public class OpenNoticePopUpViewArg : calmefen.Base.BaseEventArg
    {
        public int currentNoticeID;
        public bool autoPopUp;
        public Action onCloseAction;
    }
}
