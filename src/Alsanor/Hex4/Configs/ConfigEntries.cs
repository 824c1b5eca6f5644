using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Keeps the entries of a config's "content" array by their "id". It serves the configs that
    /// the program loads but reads no field of.
    /// </summary>
    public abstract class ConfigEntries : IUpdateable
    {
        private readonly Dictionary<int, JSONNode> _entries = new Dictionary<int, JSONNode>();

        protected IDictionary<int, JSONNode> entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// Replaces the entries; a later entry with the same id replaces an earlier one.
        /// </summary>
        public void Update(JSONNode data)
        {
            _entries.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                _entries[node.GetInt("id", 0)] = node;
            }
        }
    }
}
