using System.Collections.Generic;

namespace calmefen
{
    /// <summary>
    /// List helpers.
    /// </summary>
    public static class ContainerExtensions
    {
        /// <summary>
        /// Both indices must be in range, or the indexer throws. The same index twice leaves the
        /// list unchanged.
        /// </summary>
        public static void SwapValue<T>(this List<T> list, int first, int second)
        {
            T value = list[first];
            list[first] = list[second];
            list[second] = value;
        }
    }
}
