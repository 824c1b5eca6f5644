using strange.extensions.context.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The root object of the Main scene: it creates the app's context.
    /// </summary>
    public class AppContextView : ContextView
    {
        void Awake()
        {
            context = new AppContext(this);
        }
    }
}
