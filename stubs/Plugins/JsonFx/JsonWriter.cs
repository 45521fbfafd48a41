// Stand-in for JsonFx's JsonWriter (namespace Pathfinding.Serialization.JsonFx): Serialize(object) for what
// NetworkManager sends: Hashtables/dictionaries become objects, lists arrays, plain objects their public fields and
// properties; numbers in the invariant culture. A small recursive writer, since System.Text.Json doesn't write
// a Hashtable of mixed values this way.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using Boomlagoon.JSON;

namespace Pathfinding.Serialization.JsonFx
{
	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string || value is char || value is Enum) { sb.Append(JSONValue.Quote(value.ToString())); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			if (value is float) { sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value is double) { sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
			if (value.GetType().IsPrimitive || value is decimal) { sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)); return; }
			if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					sb.Append(JSONValue.Quote(Convert.ToString(entry.Key, CultureInfo.InvariantCulture))).Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
				return;
			}
			if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
				return;
			}
			// Any other value, a DateTime included, becomes an object of its public fields and
			// readable properties, and no JsonIgnore attribute is checked; JsonFx writes a
			// DateTime as a date string and skips members marked to be ignored.
			WriteObject(sb, value);
		}

		static void WriteObject(StringBuilder sb, object value)
		{
			sb.Append('{');
			bool first = true;
			foreach (MemberInfo member in value.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				object memberValue;
				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				if (field != null) memberValue = field.GetValue(value);
				else if (property != null && property.CanRead && property.GetIndexParameters().Length == 0) memberValue = property.GetValue(value);
				else continue;
				if (!first) sb.Append(',');
				first = false;
				sb.Append(JSONValue.Quote(member.Name)).Append(':');
				Write(sb, memberValue);
			}
			sb.Append('}');
		}
	}
}
