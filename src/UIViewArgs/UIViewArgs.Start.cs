namespace UIViewArgs
{
    /// <summary>
    /// A level starts: the board background takes its theme.
    /// </summary>
    public class SetBoardBackgroundArg : calmefen.Base.BaseEventArg { }
}
