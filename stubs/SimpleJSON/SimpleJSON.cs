// Replacement for the SimpleJSON script (namespace SimpleJSON): a tree of JSON nodes that the code builds; writing it
// out as text is handed on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>A node of the tree: an object (JSONClass), an array (JSONArray) or a single value (JSONData).</summary>
    public abstract class JSONNode
    {
        /// <summary>The member with this key of an object; null where there is none.</summary>
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        /// <summary>The element at this index of an array; setting an index outside the array (-1) appends.</summary>
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        /// <summary>The text of a single value; empty for objects and arrays.</summary>
        public virtual string Value { get { return string.Empty; } set { } }

        /// <summary>Members of an object or elements of an array.</summary>
        public virtual int Count { get { return 0; } }

        internal abstract void WriteTo(Utf8JsonWriter writer);

        /// <summary>The node as compact JSON text.</summary>
        public override string ToString() { return Write(false, 0); }

        /// <summary>The node as indented JSON text, its lines after the first shifted by prefix levels.</summary>
        public string ToJSON(int prefix) { return Write(true, prefix); }

        private string Write(bool indented, int prefix)
        {
            var options = new JsonWriterOptions { Indented = indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options)) WriteTo(writer);
                string text = Encoding.UTF8.GetString(stream.ToArray());
                // Line breaks appear only between tokens: those inside strings are written escaped.
                return indented && prefix > 0 ? text.Replace("\n", "\n" + new string(' ', 2 * prefix)) : text;
            }
        }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }

        /// <summary>The same node; a node equals null only when it is null.</summary>
        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    /// <summary>A JSON object; its members keep the order in which they were first set.</summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> members = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { return members.TryGetValue(aKey, out JSONNode node) ? node : null; }
            set { members[aKey] = value; }
        }

        public override int Count { get { return members.Count; } }

        /// <summary>Sets every member of the other object on this one, replacing members of the same key.</summary>
        public void Merge(JSONClass other)
        {
            foreach (KeyValuePair<string, JSONNode> member in other.members) members[member.Key] = member.Value;
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> member in members)
            {
                writer.WritePropertyName(member.Key);
                if (member.Value == null) writer.WriteNullValue();
                else member.Value.WriteTo(writer);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> elements = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < elements.Count ? elements[aIndex] : null; }
            set
            {
                if (aIndex < 0 || aIndex >= elements.Count) elements.Add(value);
                else elements[aIndex] = value;
            }
        }

        public override int Count { get { return elements.Count; } }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode element in elements)
            {
                if (element == null) writer.WriteNullValue();
                else element.WriteTo(writer);
            }
            writer.WriteEndArray();
        }
    }

    /// <summary>A single value: text, a whole number or a truth value, written as such.</summary>
    public class JSONData : JSONNode
    {
        private readonly object data;

        public JSONData(string aData) { data = aData; }
        public JSONData(int aData) { data = aData; }
        public JSONData(bool aData) { data = aData; }

        public override string Value
        {
            get
            {
                switch (data)
                {
                    case int i: return i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    case bool b: return b ? "true" : "false";
                    default: return (string)data;
                }
            }
        }

        internal override void WriteTo(Utf8JsonWriter writer)
        {
            switch (data)
            {
                case int i: writer.WriteNumberValue(i); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case string s: writer.WriteStringValue(s); break;
                default: writer.WriteNullValue(); break;
            }
        }
    }
}
