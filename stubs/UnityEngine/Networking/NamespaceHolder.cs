// Stand-in for Unity's UnityEngine.Networking namespace: src only imports it (no web request is made), so it holds nothing.
namespace UnityEngine.Networking
{
    internal static class NamespaceHolder
    {
    }
}
