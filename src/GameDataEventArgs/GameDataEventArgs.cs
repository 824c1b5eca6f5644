namespace GameDataEventArgs
{
    /// <summary>
    /// The hot-update check has finished.
    /// </summary>
    public class InitialSyncDataArg : calmefen.Base.BaseEventArg
    {
    }
}
