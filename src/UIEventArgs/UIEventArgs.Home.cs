namespace UIEventArgs
{
    /// <summary>
    /// Start-up is done: show the home screen.
    /// </summary>
    public class ShowHomeArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// The player enters the game from the title.
    /// </summary>
    public class StartGameArg : calmefen.Base.BaseEventArg
    {
    }
}
