using System;

namespace calmefen
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The class name alone, as UIManager names its views.
        /// </summary>
        public static string ToTypeString(this Type type)
        {
            return type.Name;
        }
    }
}
