namespace GamingEventArgs
{
    /// <summary>
    /// A prop purchase went through.
    /// </summary>
    public class RefshPropArg : calmefen.Base.BaseEventArg
    {
    }
}
