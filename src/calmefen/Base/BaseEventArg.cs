namespace calmefen.Base
{
    /// <summary>
    /// Base of every event argument raised through <see cref="EventManager"/> and handed to views.
    /// </summary>
    public class BaseEventArg
    {
    }
}
