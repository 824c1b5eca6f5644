namespace GamingEventArgs
{
    /// <summary>
    /// The in-level props changed.
    /// </summary>
    public class RefshInnerPropArg : calmefen.Base.BaseEventArg
    {
    }
}
