namespace UIEventArgs
{
    /// <summary>
    /// A level ended (won or not): the album tasks count it.
    /// </summary>
    public class TaskRefshArg : calmefen.Base.BaseEventArg { public bool isWin; }

    /// <summary>
    /// A start item raised the level's score by this percentage.
    /// </summary>
    public class SetScoreBuffArg : calmefen.Base.BaseEventArg { public int scoreUp; }
}
