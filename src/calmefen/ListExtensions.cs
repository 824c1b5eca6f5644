using System.Collections.Generic;

namespace calmefen
{
    public static class ListExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            // A null list counts as empty, so callers need no null check.
            return list == null || list.Count == 0;
        }
    }
}
