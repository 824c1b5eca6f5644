namespace GamingEventArgs
{
    /// <summary>
    /// Pause the level while a popup is over it.
    /// </summary>
    public class GamePauseArg : calmefen.Base.BaseEventArg
    {
    }

    public class GamePauseResumeGoOnArg : calmefen.Base.BaseEventArg
    {
    }
}
