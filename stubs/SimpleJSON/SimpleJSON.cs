// Stand-in for SimpleJSON: JSON.Parse gives a tree of JSONNode (JSONObject, JSONArray, JSONString,
// JSONNumber, JSONBool, JSONNull), read by key or index and turned into int, long, float, double,
// bool or string by cast. As in SimpleJSON, a key an object lacks gives a node that equals null
// and reads as 0, false or a null string. Parsing hands on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual void Add(JSONNode aItem) { Add("", aItem); }

        /// <summary>The children: (key, node) for an object, ("", node) for an array.</summary>
        public virtual IEnumerable<KeyValuePair<string, JSONNode>> Linq { get { yield break; } }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return Linq.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public virtual long AsLong
        {
            get
            {
                long l;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                return (long)AsDouble;
            }
        }

        public virtual int AsInt { get { return (int)AsDouble; } }

        public virtual float AsFloat { get { return (float)AsDouble; } }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v)) return v;
                return !string.IsNullOrEmpty(Value);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append(JsonSerializer.Serialize(s ?? ""));
        }

        // --- conversions ---
        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.CreateOrGet() : new JSONString(s); }
        public static implicit operator string(JSONNode d) { return (d == null) ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return (d == null) ? 0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return (d == null) ? 0 : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return (d == null) ? 0 : d.AsInt; }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n); }
        public static implicit operator long(JSONNode d) { return (d == null) ? 0L : d.AsLong; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return (d == null) ? false : d.AsBool; }

        /// <summary>A missing key and JSON null both equal null.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aIsNull = ReferenceEquals(a, null) || a is JSONNull || a is JSONLazyCreator;
            bool bIsNull = ReferenceEquals(b, null) || b is JSONNull || b is JSONLazyCreator;
            if (aIsNull && bIsNull) return true;
            return !aIsNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        // --- parsing ---
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONString(e.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(e.GetRawText());
                case JsonValueKind.True:
                    return new JSONBool(true);
                case JsonValueKind.False:
                    return new JSONBool(false);
                default:
                    return JSONNull.CreateOrGet();
            }
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count) return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value);
                else m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { Add(value); }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem == null ? JSONNull.CreateOrGet() : aItem);
        }

        public override IEnumerable<KeyValuePair<string, JSONNode>> Linq
        {
            get
            {
                foreach (JSONNode n in m_List) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) sb.Append(',');
                m_List[i].WriteTo(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        readonly List<string> m_Order = new List<string>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                if (aKey != null && m_Dict.TryGetValue(aKey, out n)) return n;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Order.Count) return null;
                return m_Dict[m_Order[aIndex]];
            }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= m_Order.Count) return;
                m_Dict[m_Order[aIndex]] = value;
            }
        }

        public override int Count { get { return m_Dict.Count; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null) aItem = JSONNull.CreateOrGet();
            if (aKey == null) aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey)) m_Order.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        public override IEnumerable<KeyValuePair<string, JSONNode>> Linq
        {
            get
            {
                foreach (string k in m_Order) yield return new KeyValuePair<string, JSONNode>(k, m_Dict[k]);
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (string k in m_Order)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, k);
                sb.Append(':');
                m_Dict[k].WriteTo(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        string m_Data;

        public JSONString(string aData) { m_Data = aData ?? ""; }

        public override string Value { get { return m_Data; } set { m_Data = value ?? ""; } }

        internal override void WriteTo(StringBuilder sb) { WriteString(sb, m_Data); }
    }

    public class JSONNumber : JSONNode
    {
        string m_Text;

        public JSONNumber(double aData) { m_Text = aData.ToString("R", CultureInfo.InvariantCulture); }

        public JSONNumber(long aData) { m_Text = aData.ToString(CultureInfo.InvariantCulture); }

        public JSONNumber(string aText) { m_Text = aText; }

        public override string Value { get { return m_Text; } set { m_Text = value; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append(m_Text); }
    }

    public class JSONBool : JSONNode
    {
        bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public override string Value { get { return m_Data ? "true" : "false"; } set { bool.TryParse(value, out m_Data); } }

        public override bool AsBool { get { return m_Data; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append(m_Data ? "true" : "false"); }
    }

    public class JSONNull : JSONNode
    {
        static readonly JSONNull instance = new JSONNull();

        public static JSONNull CreateOrGet() { return instance; }

        public override string Value { get { return "null"; } set { } }

        public override bool AsBool { get { return false; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }

    /// <summary>What a missing key or index gives: equal to null, read as 0, false or "" (a null string by cast).</summary>
    internal class JSONLazyCreator : JSONNode
    {
        readonly JSONNode m_Node;
        readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }

        public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(this); } set { } }

        public override int AsInt { get { return 0; } }

        public override long AsLong { get { return 0L; } }

        public override float AsFloat { get { return 0f; } }

        public override double AsDouble { get { return 0.0; } }

        public override bool AsBool { get { return false; } }

        internal override void WriteTo(StringBuilder sb) { sb.Append("null"); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }
}
