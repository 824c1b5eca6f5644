using System.Collections.Generic;
using Alsanor.Hex4;

namespace UIViewArgs
{
    /// <summary>
    /// Opens the album at a task's page and detail.
    /// </summary>
    public class OpenTaskViewArg : calmefen.Base.BaseEventArg
    {
        public int taskId;
    }

    /// <summary>
    /// Opens the completion popup of an album for its items just completed.
    /// </summary>
    public class OpenTaskGetViewArg : calmefen.Base.BaseEventArg
    {
        public int albumId;
        public List<int> taskIds = new List<int>();
    }

    /// <summary>
    /// Opens the share view for a finished album: its picture and its id.
    /// </summary>
    public class OpenTaskShareViewArg : calmefen.Base.BaseEventArg
    {
        public string picture;
        public int currentTaskId;
    }

    /// <summary>
    /// Opens the share view for a picture book page.
    /// </summary>
    public class OpenPictureShareViewArg : calmefen.Base.BaseEventArg
    {
        public string pictureBookFileName;
    }

    /// <summary>
    /// Opens the story catalog; from the map it shows the background mask.
    /// </summary>
    public class OpenStoryForWhereArg : calmefen.Base.BaseEventArg
    {
        public bool shouldShowBackgroudMask;
    }

    /// <summary>
    /// Opens the story popup with the unlocked books of one theme.
    /// </summary>
    public class OpenStoryPopupViewArg : calmefen.Base.BaseEventArg
    {
        public List<PictureBookConfig.PictureBookSubInfo> pictureBookInfos = new List<PictureBookConfig.PictureBookSubInfo>();
    }
}
