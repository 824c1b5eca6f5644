namespace GamingEventArgs
{
    /// <summary>
    /// An in-level prop was played; a success uses one up.
    /// </summary>
    public class InnerLevelCompleteUsePropArg : calmefen.Base.BaseEventArg
    {
        public bool isSuccess;
        public int propId;
    }

    /// <summary>
    /// The in-level props changed.
    /// </summary>
    public class RefshInnerPropArg : calmefen.Base.BaseEventArg
    {
    }
}
