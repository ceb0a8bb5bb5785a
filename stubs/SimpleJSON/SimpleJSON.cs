// Stand-in for SimpleJSON: JSON.Parse gives a tree of JSONNode (JSONObject, JSONArray, a value, or
// JSON null), read by key or index, enumerated as (key, node) pairs, and turned into int, long or
// string by cast. As in SimpleJSON, a key or index a node lacks gives a node that equals null and
// reads as 0 or a null string. Parsing hands on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public virtual JSONNode this[int aIndex] { get { return JSONNull.instance; } }

        public virtual JSONNode this[string aKey] { get { return JSONNull.instance; } }

        public virtual string Value { get { return ""; } }

        /// <summary>The children: (key, node) for an object, ("", node) for an array.</summary>
        public virtual IEnumerable<KeyValuePair<string, JSONNode>> Linq { get { yield break; } }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return Linq.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public long AsLong
        {
            get
            {
                long l;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0L;
            }
        }

        public int AsInt { get { return (int)AsLong; } }

        public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }
        public static implicit operator int(JSONNode d) { return (d == null) ? 0 : d.AsInt; }
        public static implicit operator long(JSONNode d) { return (d == null) ? 0L : d.AsLong; }

        /// <summary>A missing key and JSON null both equal null.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = ReferenceEquals(a, null) || a is JSONNull;
            bool bIsNull = ReferenceEquals(b, null) || b is JSONNull;
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.m_Dict[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.m_List.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONValue(e.GetString());
                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONValue(e.GetRawText());
                default:
                    return JSONNull.instance;
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : JSONNull.instance; }
        }

        public override IEnumerable<KeyValuePair<string, JSONNode>> Linq
        {
            get
            {
                foreach (JSONNode n in m_List) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
            }
        }
    }

    public class JSONObject : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                return aKey != null && m_Dict.TryGetValue(aKey, out n) ? n : JSONNull.instance;
            }
        }
    }

    /// <summary>A string, a number or a boolean, kept as its text ("true"/"false" for a boolean).</summary>
    public class JSONValue : JSONNode
    {
        readonly string m_Data;

        public JSONValue(string aData) { m_Data = aData ?? ""; }

        public override string Value { get { return m_Data; } }
    }

    /// <summary>JSON null, and what a missing key or index gives.</summary>
    public class JSONNull : JSONNode
    {
        internal static readonly JSONNull instance = new JSONNull();
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.FromElement(doc.RootElement);
            }
        }
    }
}
