// Stand-in for the UnityEngine.UIControllers namespace (no Unity namespace: a UI add-on some views import): src calls nothing from it, so it holds nothing.
namespace UnityEngine.UIControllers
{
    internal static class NamespaceHolder
    {
    }
}
