// Stand-in for the Boomlagoon JSON plug-in (namespace Boomlagoon.JSON): JSONObject, JSONArray, JSONValue and
// JSONValueType as src calls them. Parsing is handed to System.Text.Json's JsonDocument; ToString prints JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		JSONValue(JSONValueType type) { Type = type; }
		public JSONValue(string str) { Type = JSONValueType.String; Str = str; }
		public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
		public JSONValue(JSONObject obj) { Type = JSONValueType.Object; Obj = obj; }
		public JSONValue(JSONArray array) { Type = JSONValueType.Array; Array = array; }
		public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }

		public static implicit operator JSONValue(string str) { return str == null ? null : new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(JSONObject obj) { return obj == null ? null : new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return array == null ? null : new JSONValue(array); }

		internal static JSONValue Copy(JSONValue value)
		{
			if (value == null) return null;
			switch (value.Type)
			{
				case JSONValueType.Object: return new JSONValue(value.Obj == null ? null : new JSONObject(value.Obj));
				case JSONValueType.Array: return new JSONValue(value.Array == null ? null : JSONArray.Copy(value.Array));
				default: return (JSONValue)value.MemberwiseClone();
			}
		}

		internal static JSONValue FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return new JSONValue(JSONObject.FromElement(e));
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) array.Add(FromElement(item));
					return new JSONValue(array);
				case JsonValueKind.String: return new JSONValue(e.GetString());
				case JsonValueKind.Number: return new JSONValue(e.GetDouble());
				case JsonValueKind.True: return new JSONValue(true);
				case JsonValueKind.False: return new JSONValue(false);
				default: return new JSONValue(JSONValueType.Null);
			}
		}

		internal static string Quote(string s)
		{
			return JsonSerializer.Serialize(s, QuoteOptions);
		}

		static readonly JsonSerializerOptions QuoteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal void Write(StringBuilder sb)
		{
			switch (Type)
			{
				case JSONValueType.String: sb.Append(Str == null ? "null" : Quote(Str)); break;
				case JSONValueType.Number: sb.Append(Number.ToString("R", CultureInfo.InvariantCulture)); break;
				case JSONValueType.Object: if (Obj == null) sb.Append("null"); else Obj.Write(sb); break;
				case JSONValueType.Array: if (Array == null) sb.Append("null"); else Array.Write(sb); break;
				case JSONValueType.Boolean: sb.Append(Boolean ? "true" : "false"); break;
				default: sb.Append("null"); break;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}

	public class JSONObject
	{
		readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		public JSONObject() { }

		// Deep copy: changing the copy leaves the original as it was.
		public JSONObject(JSONObject other)
		{
			if (other == null) return;
			foreach (KeyValuePair<string, JSONValue> pair in other.values) values[pair.Key] = JSONValue.Copy(pair.Value);
		}

		// A missing key reads as null.
		public JSONValue this[string key]
		{
			get { JSONValue value; values.TryGetValue(key, out value); return value; }
			set { values[key] = value; }
		}

		public bool ContainsKey(string key) { return values.ContainsKey(key); }

		public void Add(string key, JSONValue value) { values[key] = value; }

		// Null when the text isn't a JSON object.
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return doc.RootElement.ValueKind == JsonValueKind.Object ? FromElement(doc.RootElement) : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject FromElement(JsonElement e)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject()) obj.values[p.Name] = JSONValue.FromElement(p.Value);
			return obj;
		}

		internal void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONValue> pair in values)
			{
				if (!first) sb.Append(',');
				first = false;
				sb.Append(JSONValue.Quote(pair.Key)).Append(':');
				if (pair.Value == null) sb.Append("null"); else pair.Value.Write(sb);
			}
			sb.Append('}');
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}

	public class JSONArray
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public JSONValue this[int index]
		{
			get { return values[index]; }
			set { values[index] = value; }
		}

		public int Length { get { return values.Count; } }

		public void Add(JSONValue value) { values.Add(value); }

		internal static JSONArray Copy(JSONArray other)
		{
			JSONArray array = new JSONArray();
			foreach (JSONValue value in other.values) array.values.Add(JSONValue.Copy(value));
			return array;
		}

		internal void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				if (values[i] == null) sb.Append("null"); else values[i].Write(sb);
			}
			sb.Append(']');
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}
}
