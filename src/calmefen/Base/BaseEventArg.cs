namespace calmefen.Base
{
    /// <summary>
    /// Base of the values handed to views.
    /// </summary>
    public class BaseValue
    {
    }

    /// <summary>
    /// Base of every event argument raised through <see cref="EventManager"/> and handed to views.
    /// </summary>
    public class BaseEventArg : BaseValue
    {
    }
}
