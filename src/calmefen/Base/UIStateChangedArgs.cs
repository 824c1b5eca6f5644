using UnityEngine;

namespace calmefen.Base
{
    /// <summary>
    /// The state events raised when a view opens or comes back.
    /// </summary>
    public static class UIStateChangedArgs
    {
        public class OnUIStateChangedBaseArg : BaseEventArg
        {
            public string uiKey;
            public GameObject uiTarget;
        }

        public class OnUIOpenArg : OnUIStateChangedBaseArg { }

        public class OnUIResumeArg : OnUIStateChangedBaseArg { }
    }
}
