// Stand-in for the SimpleJSON plug-in: JSON nodes and a forgiving parser. Every value is kept as
// text; ToString() writes JSON with every value quoted, and Parse reads that back.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
	}

	/// <summary>
	/// The base of every node. A missing key or index gives a node that equals null, reads as ""
	/// and 0, and creates the objects and arrays on its way when something is assigned to it.
	/// </summary>
	public class JSONNode : IEnumerable
	{
		/// <summary>
		/// On a node that is neither an array nor an object, an index or key gives a missing node
		/// with no parent: it equals null and reads as "", and anything assigned through it is kept
		/// nowhere; SimpleJSON's base node gives plain null here, so a further index on it throws.
		/// </summary>
		public virtual JSONNode this[int index] { get { return new JSONMissing(null, null, 0); } set { } }
		public virtual JSONNode this[string key] { get { return new JSONMissing(null, null, 0); } set { } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add(null, item); }
		public virtual IEnumerator GetEnumerator() { yield break; }

		public int AsInt { get { int v; int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v); return v; } }
		public float AsFloat { get { float v; float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v); return v; } }
		/// <summary>
		/// A value that isn't "true" or "false" counts as true only when it reads as a nonzero
		/// integer, so "0", "" and "yes" all give false; SimpleJSON gives true for any non-empty
		/// value, "0" and "yes" included.
		/// </summary>
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : AsInt != 0; } }

		internal virtual void Write(StringBuilder sb) { }
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null)
				return ReferenceEquals(a, null) || a is JSONMissing;
			if (ReferenceEquals(a, null))
				return b is JSONMissing;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static JSONNode Parse(string text)
		{
			if (text == null || text.Trim().Length == 0)
				return null;
			int i = 0;
			return ReadValue(text, ref i);
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static JSONNode ReadValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == '{')
			{
				JSONClass o = new JSONClass();
				i++;
				while (true)
				{
					SkipSpace(s, ref i);
					if (i >= s.Length)
						return o;
					if (s[i] == '}' || s[i] == ']')
					{
						i++;
						return o;
					}
					if (s[i] == ',')
					{
						i++;
						continue;
					}
					string key = ReadText(s, ref i);
					SkipSpace(s, ref i);
					// A key with no ':' after it (as in {"bPattern"}) is left out.
					if (i < s.Length && s[i] == ':')
					{
						i++;
						o[key] = ReadValue(s, ref i);
					}
				}
			}
			if (i < s.Length && s[i] == '[')
			{
				JSONArray a = new JSONArray();
				i++;
				while (true)
				{
					SkipSpace(s, ref i);
					if (i >= s.Length)
						return a;
					if (s[i] == ']' || s[i] == '}')
					{
						i++;
						return a;
					}
					if (s[i] == ',' || s[i] == ':')
					{
						i++;
						continue;
					}
					a.Add(ReadValue(s, ref i));
				}
			}
			return new JSONData(ReadText(s, ref i));
		}

		// A quoted string, or an unquoted word or number kept as its text.
		static string ReadText(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			if (i < s.Length && s[i] == '"')
			{
				for (i++; i < s.Length && s[i] != '"'; i++)
				{
					char c = s[i];
					if (c == '\\' && i + 1 < s.Length)
					{
						c = s[++i];
						switch (c)
						{
							case 'n': c = '\n'; break;
							case 'r': c = '\r'; break;
							case 't': c = '\t'; break;
							case 'b': c = '\b'; break;
							case 'f': c = '\f'; break;
							case 'u':
								int u;
								if (i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out u))
								{
									c = (char)u;
									i += 4;
								}
								break;
						}
					}
					sb.Append(c);
				}
				i++;
				return sb.ToString();
			}
			while (i < s.Length && ",:]}".IndexOf(s[i]) < 0)
				sb.Append(s[i++]);
			return sb.ToString().Trim();
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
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
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>A value (string, number or word), kept as text.</summary>
	public class JSONData : JSONNode
	{
		string value;
		public JSONData(string value) { this.value = value ?? string.Empty; }
		public override string Value { get { return value; } set { this.value = value ?? string.Empty; } }
		internal override void Write(StringBuilder sb) { WriteString(sb, value); }
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < list.Count ? list[index] : new JSONMissing(this, null, index); }
			set
			{
				// An index past the end (or -1) appends.
				if (index >= 0 && index < list.Count)
					list[index] = value ?? new JSONData(null);
				else
					Add(value);
			}
		}
		public override int Count { get { return list.Count; } }
		public override void Add(string key, JSONNode item) { list.Add(item ?? new JSONData(null)); }
		public override IEnumerator GetEnumerator() { return list.GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				list[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>An object; keys keep their insertion order.</summary>
	public class JSONClass : JSONNode
	{
		List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> kv in items)
					if (kv.Key == key)
						return kv.Value;
				return new JSONMissing(this, key, 0);
			}
			set
			{
				KeyValuePair<string, JSONNode> item = new KeyValuePair<string, JSONNode>(key, value ?? new JSONData(null));
				for (int i = 0; i < items.Count; i++)
					if (items[i].Key == key)
					{
						items[i] = item;
						return;
					}
				items.Add(item);
			}
		}
		public override int Count { get { return items.Count; } }
		public override void Add(string key, JSONNode item) { this[key ?? items.Count.ToString()] = item; }
		public override IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> kv in items)
				yield return kv.Value;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				WriteString(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	/// <summary>
	/// What a missing key or index gives. It remembers where it would be; the first assignment
	/// through it puts an object (string key) or array (index) there, and in its parent in turn.
	/// </summary>
	class JSONMissing : JSONNode
	{
		JSONNode parent, made;
		string key;
		int index;

		public JSONMissing(JSONNode parent, string key, int index)
		{
			this.parent = parent;
			this.key = key;
			this.index = index;
		}

		JSONNode Make(JSONNode node)
		{
			// Compared as objects: a missing parent equals null by the == above.
			if ((object)made != null)
				return made;
			made = node;
			if ((object)parent != null)
			{
				if (key != null)
					parent[key] = node;
				else
					parent[index] = node;
			}
			return node;
		}

		public override JSONNode this[int i]
		{
			get { return (object)made != null ? made[i] : new JSONMissing(this, null, i); }
			set { Make(new JSONArray())[i] = value; }
		}
		public override JSONNode this[string k]
		{
			get { return (object)made != null ? made[k] : new JSONMissing(this, k, 0); }
			set { Make(new JSONClass())[k] = value; }
		}
		public override JSONArray AsArray { get { return Make(new JSONArray()) as JSONArray; } }
		public override void Add(string k, JSONNode item) { Make(k == null ? (JSONNode)new JSONArray() : new JSONClass()).Add(k, item); }
	}
}
