using System.Collections.Generic;
using UnityEngine;

namespace UIViewArgs
{
    /// <summary>
    /// The HUD's goal slots the level's goal icons fly to, one per goal icon.
    /// </summary>
    public class OpenShowLevelTargetViewArg : calmefen.Base.BaseEventArg { public List<Transform> tagetPostList; }

    /// <summary>
    /// The board's background is to show the current level's theme.
    /// </summary>
    public class SetBoardBackgroundArg : calmefen.Base.BaseEventArg { }

    /// <summary>
    /// The pause view closed to leave the level.
    /// </summary>
    public class ClosePauseViewWithQuitLevel : calmefen.Base.BaseEventArg { }

    public class OpenTutorialPictureBookViewArg : calmefen.Base.BaseEventArg { public string pictureBooksFileName; }
}
