/*
 * Wraps a value with a presence flag; ValueOr returns the value, or the fallback when none is
 * held.
 */
namespace Alsanor.Lambda.Control.Monad
{
    /// <summary>
    /// A value that may be absent.
    /// </summary>
    public struct Option<T>
    {
        private readonly T value;
        private readonly bool hasValue;

        public static readonly Option<T> None = new Option<T>();

        public Option(T value)
        {
            this.value = value;
            // Passing null yields an empty option, the same as None.
            hasValue = value != null;
        }

        public T ValueOr(T otherwise)
        {
            return hasValue ? value : otherwise;
        }
    }
}

namespace Alsanor.Lambda
{
}

namespace Alsanor.Lambda.Storage
{
}
