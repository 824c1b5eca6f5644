// Stand-in for Unity's text wrap modes (UnityEngine): HorizontalWrapMode, VerticalWrapMode.
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }
}
