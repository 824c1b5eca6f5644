namespace calmefen
{
    /// <summary>
    /// A UGUI mediator: a plain object, injected, then registered (it adds its listeners) and later removed.
    /// </summary>
    public interface IMediator_UGUI
    {
        void OnRegister();
        void OnRemove();
    }
}
