// Stand-in for Graphy's Tayx.Graphy.Stats namespace: src only imports it, so it holds nothing.
namespace Tayx.Graphy.Stats
{
    internal static class NamespaceHolder
    {
    }
}
