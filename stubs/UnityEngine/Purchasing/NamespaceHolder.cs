// Stand-in for Unity's UnityEngine.Purchasing namespace: src only imports it, so it holds nothing.
namespace UnityEngine.Purchasing
{
    internal static class NamespaceHolder
    {
    }
}
