// Stand-in for Unity's LayerMask (UnityEngine): the built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(s_Names, layerName);
        }
    }
}
