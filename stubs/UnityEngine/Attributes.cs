// Stand-in for Unity's script attributes (UnityEngine): SerializeField, HideInInspector, Range, RequireComponent.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Unity's RangeAttribute derives from PropertyAttribute; this stub's derives straight from
    /// Attribute, so a search for PropertyAttribute attributes misses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    // Honoured by AddComponent: the required components are added first when missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent)
        {
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2)
        {
            m_Type2 = requiredComponent3;
        }

        internal Type[] Types()
        {
            return Array.FindAll(new[] { m_Type0, m_Type1, m_Type2 }, t => t != null);
        }
    }
}
