// Stand-in for UniRx (namespaces UniRx, UniRx.Triggers): src only imports them, so each holds nothing.
namespace UniRx
{
    internal static class NamespaceHolder
    {
    }
}

namespace UniRx.Triggers
{
    internal static class NamespaceHolder
    {
    }
}
