// Stands in for the Entitas entity the game's board items are: components kept by component id (CId), as the game calls them.
using System.Collections.Generic;

namespace Entitas
{
    public class Entity
    {
        static ulong s_Next;
        readonly Dictionary<int, object> components = new Dictionary<int, object>();

        /// <summary>Unique per entity, in creation order.</summary>
        public readonly ulong creationIndex = ++s_Next;

        public bool HasComponent(int id) => components.ContainsKey(id);

        /// <summary>The component under that id, or null.</summary>
        public T GetComponent<T>(int id) where T : class
        {
            components.TryGetValue(id, out var c);
            return c as T;
        }

        /// <summary>A new component under that id, replacing any there.</summary>
        public T AddComponent<T>(int id) where T : class, new()
        {
            var c = new T();
            components[id] = c;
            return c;
        }

        /// <summary>The component under that id, added when missing.</summary>
        public T EnsureComponent<T>(int id) where T : class, new() => GetComponent<T>(id) ?? AddComponent<T>(id);

        /// <summary>Makes sure the entity does not hold that component.</summary>
        public void PreventComponent(int id) => components.Remove(id);

        public void RemoveAllComponents() => components.Clear();

        public override string ToString() => "Entity_" + creationIndex + "(" + string.Join(",", components.Keys) + ")";
    }
}
