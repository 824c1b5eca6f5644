using System;
using System.Collections.Generic;

namespace UIViewArgs
{
    /// <summary>
    /// Back on the map after a level: the level played.
    /// </summary>
    public class OpenMapScreenViewArg : calmefen.Base.BaseEventArg
    {
        public int levelID;
    }

    /// <summary>
    /// The area preview: the area ids shown unlocked, every area's name key, and what a chosen area runs.
    /// </summary>
    public class OpenMapScreenPreviewArg : calmefen.Base.BaseEventArg
    {
        public List<int> unLocks;
        public List<string> names;
        public Action<int> onClickEvent;
    }

    /// <summary>
    /// The jump to an event map, or back from it to the main map.
    /// </summary>
    public class OpenJumpViewArg : calmefen.Base.BaseEventArg
    {
        public int eventMapId;
        public bool isEventMapJumpToMain;
    }

    public class CloseJumpViewArg : calmefen.Base.BaseEventArg
    {
    }

    public class OpenEventMapArg : calmefen.Base.BaseEventArg
    {
        public int eventMapId;
    }

    /// <summary>
    /// The level-start screen for a level, with a title of its own for event levels.
    /// </summary>
    public class OpenMapLevelSelectArgs : calmefen.Base.BaseEventArg
    {
        public int level;
        public string specialTitle;
    }
}
