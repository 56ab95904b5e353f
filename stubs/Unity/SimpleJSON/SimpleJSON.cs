// Stand-in for the SimpleJSON library (the original cannot be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[int index] { get { return null; } set { } }
        public virtual JSONNode this[string key] { get { return null; } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public virtual void Add(JSONNode item)
        {
            Add("", item);
        }

        public virtual JSONNode Remove(int index)
        {
            return null;
        }

        public virtual IEnumerator GetEnumerator()
        {
            yield break;
        }

        public int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
            set { Value = value ? "true" : "false"; }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public int CompareTo(string other)
        {
            return string.Compare((string)this, other, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return "";
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode node)
        {
            return node is null || node is JSONLazyCreator ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b is null && a is JSONLazyCreator)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static JSONNode Parse(string json)
        {
            Stack<JSONNode> stack = new Stack<JSONNode>();
            JSONNode ctx = null;
            StringBuilder token = new StringBuilder();
            string tokenName = "";
            bool quoted = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (quoted && c != '"' && c != '\\')
                {
                    token.Append(c);
                    continue;
                }
                switch (c)
                {
                    case '{':
                    case '[':
                        JSONNode container = c == '{' ? new JSONClass() : new JSONArray();
                        if (ctx != null)
                        {
                            AddParsed(ctx, tokenName, container);
                        }
                        stack.Push(container);
                        ctx = container;
                        tokenName = "";
                        token.Clear();
                        break;
                    case '}':
                    case ']':
                        if (stack.Count == 0)
                        {
                            throw new Exception("JSON Parse: Too many closing brackets");
                        }
                        stack.Pop();
                        AddToken(ctx, tokenName, token);
                        tokenName = "";
                        if (stack.Count > 0)
                        {
                            ctx = stack.Peek();
                        }
                        break;
                    case ':':
                        tokenName = token.ToString();
                        token.Clear();
                        break;
                    case ',':
                        AddToken(ctx, tokenName, token);
                        tokenName = "";
                        break;
                    case '"':
                        quoted = !quoted;
                        break;
                    case '\\':
                        i++;
                        if (quoted && i < json.Length)
                        {
                            char e = json[i];
                            switch (e)
                            {
                                case 't': token.Append('\t'); break;
                                case 'r': token.Append('\r'); break;
                                case 'n': token.Append('\n'); break;
                                case 'b': token.Append('\b'); break;
                                case 'f': token.Append('\f'); break;
                                case 'u':
                                    token.Append((char)int.Parse(json.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier));
                                    i += 4;
                                    break;
                                default: token.Append(e); break;
                            }
                        }
                        break;
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        break;
                    default:
                        token.Append(c);
                        break;
                }
            }
            if (quoted)
            {
                throw new Exception("JSON Parse: Quotation marks seems to be messed up.");
            }
            return ctx;
        }

        private static void AddToken(JSONNode ctx, string name, StringBuilder token)
        {
            if (token.Length > 0 && ctx != null)
            {
                AddParsed(ctx, name, new JSONData(token.ToString()));
            }
            token.Clear();
        }

        private static void AddParsed(JSONNode ctx, string name, JSONNode item)
        {
            if (ctx is JSONArray)
            {
                ctx.Add(item);
            }
            else if (name.Length > 0)
            {
                ctx.Add(name, item);
            }
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index < 0 || index >= list.Count ? new JSONLazyCreator(this, null) : list[index]; }
            set
            {
                if (index < 0 || index >= list.Count)
                {
                    list.Add(value);
                }
                else
                {
                    list[index] = value;
                }
            }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONLazyCreator(this, null); }
            set { list.Add(value); }
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get { return list; }
        }

        public override void Add(string key, JSONNode item)
        {
            list.Add(item);
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= list.Count)
            {
                return null;
            }
            JSONNode item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public override IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(i == 0 ? "" : ", ").Append(list[i].ToString());
            }
            return sb.Append(']').ToString();
        }
    }

    /// <summary>
    /// Remove is not overridden here, so Remove(index) on an object falls to the base method, which
    /// returns null and removes nothing; SimpleJSON's JSONClass removes the entry at that position
    /// and returns it.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode item;
                return dict.TryGetValue(key, out item) ? item : new JSONLazyCreator(this, key);
            }
            set { dict[key] = value; }
        }

        /// <summary>
        /// This indexer has only a getter, so assigning obj[i] reaches the base setter and changes
        /// nothing; SimpleJSON's JSONClass replaces the value at that position.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index < 0 || index >= dict.Count ? null : dict.GetAt(index).Value; }
        }

        public override int Count
        {
            get { return dict.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get { return dict.Values; }
        }

        public override IEnumerable<string> Keys
        {
            get { return dict.Keys; }
        }

        public override void Add(string key, JSONNode item)
        {
            dict[string.IsNullOrEmpty(key) ? Guid.NewGuid().ToString() : key] = item;
        }

        public override IEnumerator GetEnumerator()
        {
            return dict.GetEnumerator();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<string, JSONNode> pair in dict)
            {
                sb.Append(sb.Length > 1 ? ", " : "").Append('"').Append(Escape(pair.Key)).Append("\":").Append(pair.Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        private string data;

        public JSONData(string value)
        {
            data = value;
        }

        public JSONData(int value)
        {
            AsInt = value;
        }

        public JSONData(bool value)
        {
            AsBool = value;
        }

        public override string Value
        {
            get { return data; }
            set { data = value; }
        }

        public override string ToString()
        {
            return "\"" + Escape(data) + "\"";
        }
    }

    internal class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;
        private JSONNode made;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        private JSONNode Make(JSONNode fresh)
        {
            if (made == null)
            {
                made = fresh;
                if (key == null)
                {
                    parent.Add(made);
                }
                else
                {
                    parent.Add(key, made);
                }
            }
            return made;
        }

        public override JSONNode this[int index]
        {
            get { return made != null ? made[index] : new JSONLazyCreator(this, null); }
            set { Make(new JSONArray())[index] = value; }
        }

        public override JSONNode this[string key]
        {
            get { return made != null ? made[key] : new JSONLazyCreator(this, key); }
            set { Make(new JSONClass())[key] = value; }
        }

        public override string Value
        {
            get { return made != null ? made.Value : ""; }
            set { Make(new JSONData(value)).Value = value; }
        }

        public override int Count
        {
            get { return made != null ? made.Count : 0; }
        }

        public override void Add(JSONNode item)
        {
            Make(new JSONArray()).Add(item);
        }

        public override void Add(string key, JSONNode item)
        {
            Make(new JSONClass()).Add(key, item);
        }

        public override JSONArray AsArray
        {
            get { return Make(new JSONArray()) as JSONArray; }
        }

        public override bool Equals(object obj)
        {
            return obj is null || ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return JSONNode.Parse(json);
        }
    }
}
