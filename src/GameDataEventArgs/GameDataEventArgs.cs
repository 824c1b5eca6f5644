namespace GameDataEventArgs
{
    /// <summary>
    /// The hot-update check has finished.
    /// </summary>
    public class InitialSyncDataArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// The mailbox should reload its mails.
    /// </summary>
    public class RefreshMailsDataArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// Start-up has synced its data and shows the home screen.
    /// </summary>
    public class InitialSyncDataEndArg : calmefen.Base.BaseEventArg
    {
    }
}
