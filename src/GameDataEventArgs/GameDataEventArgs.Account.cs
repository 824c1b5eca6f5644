namespace GameDataEventArgs
{
    /// <summary>
    /// The social account signed in with belongs to another player.
    /// </summary>
    public class SocialIDConflictArg : calmefen.Base.BaseEventArg
    {
        public Pitaya.Services.SocialConflictData socialConflictData;
    }

    /// <summary>
    /// The player is signed in with a social account.
    /// </summary>
    public class SocialAccountLoginArg : calmefen.Base.BaseEventArg
    {
    }

    /// <summary>
    /// A social account conflict was settled by switching to the other player.
    /// </summary>
    public class SocialIDResolvedConflictArg : calmefen.Base.BaseEventArg
    {
    }
}
