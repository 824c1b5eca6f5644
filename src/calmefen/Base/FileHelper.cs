using System;

namespace calmefen.Base
{
    public static class FileDefine
    {
        public const string PATH_FLAG_SPLIT = "/";
    }

    /// <summary>
    /// Path helpers.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Joins two path parts with one separator.
        /// </summary>
        public static string ContactPath(string left, string right)
        {
            return (left ?? "").TrimEnd('/') + FileDefine.PATH_FLAG_SPLIT + (right ?? "").TrimStart('/');
        }

        /// <summary>
        /// The last <paramref name="levels"/> parts of a path joined by the split, with or without the extension.
        /// </summary>
        public static string GetLastFileNameLevel(string path, string split, bool withExtension, int levels)
        {
            var parts = path.Split(new[] { split }, StringSplitOptions.RemoveEmptyEntries);
            int start = Math.Max(0, parts.Length - levels);
            string result = string.Join(split, parts, start, parts.Length - start);
            int dot = result.LastIndexOf('.');
            return withExtension || dot <= result.LastIndexOf(split, StringComparison.Ordinal) ? result : result.Substring(0, dot);
        }
    }
}
