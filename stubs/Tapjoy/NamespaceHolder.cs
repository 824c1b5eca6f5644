// Stand-in for the Tapjoy ads SDK's namespace: src only imports it, so it holds nothing.
namespace Tapjoy
{
    internal static class NamespaceHolder
    {
    }
}
