/*
 * Wraps Newtonsoft.Json's JToken tree in JSONNode and JSONArray nodes so the configs can read JSON
 * by key with defaults. JSON.Deserialize parses text into a token, and Wrap picks the wrapper
 * type: arrays become JSONArray and JSON null becomes a C# null. Reads wrap tokens on demand and
 * writes unwrap nodes back into tokens, so no node holds data of its own. The typed getters never
 * throw for a missing or unconvertible value. The As* members do throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// The studio's JSON entry points, handed on to Newtonsoft.Json.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Deserialize(string text)
        {
            // JToken.Parse throws on malformed text; a document that is just `null` comes back as
            // a C# null node.
            return JSONNode.Wrap(JToken.Parse(text));
        }

        public static T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }

        public static string Serialize(JSONNode node, bool pretty = false, int indent = 1, char indentChar = ' ')
        {
            // A null node serializes as the JSON literal, matching what Unwrap stores for null.
            if (node == null) {
                return "null";
            }
            if (!pretty) {
                return node.token.ToString(Formatting.None);
            }
            var writer = new System.IO.StringWriter();
            // The using block ends before the text is read, so the writer has flushed everything
            // into the StringWriter.
            using (var json = new JsonTextWriter(writer) { Formatting = Formatting.Indented, Indentation = indent, IndentChar = indentChar }) {
                node.token.WriteTo(json);
            }
            return writer.ToString();
        }

        public static string Serialize(object value)
        {
            // A node goes through the compact path above; any other object is serialized by
            // Newtonsoft directly.
            return value is JSONNode node ? Serialize(node) : JsonConvert.SerializeObject(value);
        }
    }

    /// <summary>
    /// A JSON value: an object, a primitive, or (as <see cref="JSONArray"/>) an array.
    /// Wrappers share the underlying token, so a change through one is seen through all.
    /// </summary>
    public class JSONNode : IEnumerable<JSONNode>
    {
        internal JToken token;

        public JSONNode() : this(new JObject()) { }

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            // Mapping JSON null to C# null lets callers test a missing key and an explicit null
            // the same way.
            if (token == null || token.Type == JTokenType.Null) {
                return null;
            }
            // Arrays must come back as JSONArray, because GetCollection and AsCollection find them
            // with `as JSONArray`.
            return token is JArray array ? new JSONArray(array) : new JSONNode(token);
        }

        internal static JToken Unwrap(JSONNode node)
        {
            // Storing null writes an explicit JSON null. After `node["k"] = null`, HasKey("k") is
            // true but GetNode("k") returns null.
            return node == null ? JValue.CreateNull() : node.token;
        }

        public JSONNode this[string key]
        {
            get { return GetNode(key); }
            // The cast requires an object token; setting a key on a wrapped primitive or array
            // throws InvalidCastException.
            set { ((JObject)token)[key] = Unwrap(value); }
        }

        public virtual JSONNode this[int index]
        {
            get { return Wrap(token[index]); }
        }

        public bool HasKey(string key)
        {
            return token is JObject obj && obj.ContainsKey(key);
        }

        public JSONNode GetNode(string key)
        {
            // Returns null for a missing key, a JSON null value, or a node that is not an object.
            return token is JObject obj && obj.TryGetValue(key, out var value) ? Wrap(value) : null;
        }

        public IEnumerable<string> Keys
        {
            // A copied list of names, so keys can be removed while it is being walked.
            get { return token is JObject obj ? obj.Properties().Select(p => p.Name).ToList() : new List<string>(); }
        }

        public virtual int Count
        {
            // Primitives count as 0; JSONArray overrides this with its element count.
            get { return token is JObject obj ? obj.Count : 0; }
        }

        public void Add(string key, JSONNode value)
        {
            this[key] = value;
        }

        public void Remove(string key)
        {
            (token as JObject)?.Remove(key);
        }

        public string Value
        {
            get { return token is JValue v ? Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString(Formatting.None); }
        }

        private T Get<T>(string key, T def)
        {
            var node = GetNode(key);
            // Falls back to def for a missing key, JSON null, or an object or array value.
            if (node == null || !(node.token is JValue)) {
                return def;
            }
            try {
                // A value Newtonsoft cannot convert also yields def. For example, `{"a":"x"}` with
                // GetInt("a", 5) returns 5.
                return node.token.ToObject<T>();
            } catch (Exception) {
                return def;
            }
        }

        public int GetInt(string key, int def = 0) { return Get(key, def); }
        public long GetLong(string key, long def = 0) { return Get(key, def); }
        public float GetFloat(string key, float def = 0) { return Get(key, def); }
        public double GetDouble(string key, double def = 0) { return Get(key, def); }
        public bool GetBoolean(string key, bool def = false) { return Get(key, def); }
        public string GetString(string key, string def = null) { return Get(key, def); }

        public JSONArray GetCollection(string key, JSONArray def = null)
        {
            return GetNode(key) as JSONArray ?? def;
        }

        public IEnumerable<JSONNode> AsCollection(JSONArray def = null)
        {
            return this as JSONArray ?? (IEnumerable<JSONNode>)def;
        }

        /// <summary>
        /// Unlike GetInt and its siblings, these convert with no default and throw when the
        /// conversion fails.
        /// </summary>
        public int AsInt { get { return token.ToObject<int>(); } }
        public bool AsBool { get { return token.ToObject<bool>(); } }
        public float AsFloat { get { return token.ToObject<float>(); } }
        public string AsString() { return Value; }

        public virtual IEnumerator<JSONNode> GetEnumerator()
        {
            if (token is JObject obj) {
                // Enumerating an object yields its values, not its keys. A property holding JSON
                // null yields a null entry.
                return obj.Properties().Select(p => Wrap(p.Value)).GetEnumerator();
            }
            return Enumerable.Empty<JSONNode>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }

        /// <summary>
        /// These conversions let plain values be assigned directly, as in `node["level"] = 3`.
        /// </summary>
        public static implicit operator JSONNode(string value) { return new JSONNode(new JValue(value)); }
        public static implicit operator JSONNode(int value) { return new JSONNode(new JValue(value)); }
        public static implicit operator JSONNode(long value) { return new JSONNode(new JValue(value)); }
        public static implicit operator JSONNode(float value) { return new JSONNode(new JValue(value)); }
        public static implicit operator JSONNode(double value) { return new JSONNode(new JValue(value)); }
        public static implicit operator JSONNode(bool value) { return new JSONNode(new JValue(value)); }
    }

    /// <summary>
    /// A JSON array, usable as a list of nodes.
    /// </summary>
    public class JSONArray : JSONNode, IList<JSONNode>
    {
        private JArray array { get { return (JArray)token; } }

        public JSONArray() : base(new JArray()) { }

        internal JSONArray(JArray array) : base(array) { }

        public JSONArray(IEnumerable<JSONNode> items) : this()
        {
            foreach (var item in items) {
                Add(item);
            }
        }

        public override JSONNode this[int index]
        {
            get { return Wrap(array[index]); }
        }

        JSONNode IList<JSONNode>.this[int index]
        {
            get { return Wrap(array[index]); }
            set { array[index] = Unwrap(value); }
        }

        public override int Count { get { return array.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(JSONNode item) { array.Add(Unwrap(item)); }
        public void Clear() { array.Clear(); }
        public bool Contains(JSONNode item) { return IndexOf(item) >= 0; }
        /// <summary>
        /// Wrap makes a fresh wrapper on each read, so items are matched by deep value equality,
        /// not by reference. Contains, IndexOf and Remove all find the first equal element.
        /// </summary>
        public int IndexOf(JSONNode item) { return this.ToList().FindIndex(n => JToken.DeepEquals(Unwrap(n), Unwrap(item))); }
        public void Insert(int index, JSONNode item) { array.Insert(index, Unwrap(item)); }
        public void RemoveAt(int index) { array.RemoveAt(index); }

        public bool Remove(JSONNode item)
        {
            int index = IndexOf(item);
            if (index < 0) {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void CopyTo(JSONNode[] target, int index)
        {
            foreach (var node in this) {
                // Writes one slot per element from index on, in array order.
                target[index++] = node;
            }
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return array.Select(Wrap).GetEnumerator();
        }
    }
}
