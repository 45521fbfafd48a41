// Stand-in for Unity 4's WWWForm: fields posted urlencoded; headers is a Hashtable (Unity 4 shape).
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WWWForm also has AddBinaryData and switches to multipart; this stub is always
	/// urlencoded.
	/// </summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public Hashtable headers
		{
			get
			{
				var result = new Hashtable();
				result["Content-Type"] = "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data
		{
			get
			{
				var body = new StringBuilder();
				foreach (KeyValuePair<string, string> entry in fields)
				{
					if (body.Length > 0)
						body.Append('&');
					body.Append(WebUtility.UrlEncode(entry.Key)).Append('=').Append(WebUtility.UrlEncode(entry.Value ?? ""));
				}
				return Encoding.UTF8.GetBytes(body.ToString());
			}
		}
	}
}
