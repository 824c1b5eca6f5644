namespace Alsanor.Hex4
{
    /// <summary>
    /// A plain UI mediator: OnRegister subscribes its events, OnRemove drops them.
    /// </summary>
    public interface IMediator_UGUI
    {
        void OnRegister();
        void OnRemove();
    }
}
