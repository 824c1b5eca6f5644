using System;
using System.Collections.Generic;

namespace Alsanor.Utils
{
    public static class EnumUtils
    {
        /// <summary>
        /// The enum member of that name; an unknown name throws.
        /// </summary>
        public static T ParseEnum<T>(this string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name);
        }
    }

    public static class CollectionUtils
    {
        /// <summary>
        /// A random element (the seeded random); an empty list throws.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }

    /// <summary>
    /// Random numbers from UnityEngine.Random, so a seed set there repeats them.
    /// </summary>
    public static class SeededRandom
    {
        public static float NextFloat()
        {
            return UnityEngine.Random.value;
        }
    }
}

namespace Alsanor.Utils.Math
{
    public struct Vector4<T>
    {
        public T r, g, b, a;
    }
}
