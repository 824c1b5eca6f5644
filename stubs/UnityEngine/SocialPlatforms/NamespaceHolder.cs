// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: src only imports it, so it holds nothing.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceHolder
    {
    }
}
