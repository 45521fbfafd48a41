// Stand-in for Unity 4's WWW: real HTTP through System.Net.Http, started on a background task in the constructor
// (GET without a body, POST with one), the game's server hosts mapped to GAME_SERVER_URL / EngineHost.ServerUrl.
// Also WWWRequests, the in-flight list that EngineHost.Step waits on, so a request is "instant in game time".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable, IYieldWait
	{
		/// <summary>
		/// Unity's WWW has no timeout; here a request gives up after 20 s, and its error then reads
		/// "Connection timed out".
		/// </summary>
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };

		static readonly string[] mappedPrefixes =
		{
			"https://api.game-server.example/",
			"https://bundles.example/",
			"https://content.example/",
			"https://api.game.example/",
			"https://api.gameserver.example/",
		};

		readonly string _url;
		readonly int cacheVersion = -1;
		volatile bool done;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle _assetBundle;
		bool bundleRead;

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, ToDictionary(form.headers))
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers))
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, -1)
		{
		}

		WWW(string url, byte[] postData, Dictionary<string, string> headers, int cacheVersion)
		{
			_url = url;
			this.cacheVersion = cacheVersion;
			WWWRequests.Add(Task.Run(() => Send(MapUrl(url), postData, headers)));
		}

		/// <summary>
		/// Always downloads: unlike Unity, no cached copy is ever served, and the version is only
		/// passed to Caching.Remember after a successful response.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, null, null, version);
		}

		/// <summary>
		/// The crc is ignored; Unity's version fails the download when the bundle's CRC does not
		/// match.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url, null, null, version);
		}

		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}

		public string url { get { return _url; } }

		public bool isDone { get { return done; } }

		// As Unity 4: the share downloaded, so 0 for a request that failed, even with an error body.
		public float progress { get { return done && _error == null ? 1f : 0f; } }

		public byte[] bytes { get { return done ? _bytes : new byte[0]; } }

		public string text { get { return done ? Encoding.UTF8.GetString(_bytes) : ""; } }

		public string error { get { return done ? _error : null; } }

		public Dictionary<string, string> responseHeaders { get { return _responseHeaders; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || _error != null)
					return null;
				if (!bundleRead)
				{
					bundleRead = true;
					_assetBundle = AssetBundle.Parse(_bytes);
				}
				return _assetBundle;
			}
		}

		bool IYieldWait.keepWaiting { get { return !done; } }

		/// <summary>
		/// Unlike Unity's WWW, Dispose neither aborts the request nor frees anything; the task runs
		/// on.
		/// </summary>
		public void Dispose()
		{
		}

		internal static string MapUrl(string url)
		{
			string serverUrl = EngineHost.ServerUrl;
			if (string.IsNullOrEmpty(serverUrl))
				serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(serverUrl) || url == null)
				return url;
			foreach (string prefix in mappedPrefixes)
			{
				if (url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					return serverUrl.TrimEnd('/') + "/" + url.Substring(prefix.Length);
			}
			return url;
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null)
				return null;
			var result = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in headers)
				result[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
			return result;
		}

		async Task Send(string requestUrl, byte[] postData, Dictionary<string, string> headers)
		{
			var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			try
			{
				using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, requestUrl))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						if (headers == null || !headers.ContainsKey("Content-Type"))
							request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> header in headers)
						{
							if (request.Headers.TryAddWithoutValidation(header.Key, header.Value))
								continue;
							if (request.Content != null)
							{
								request.Content.Headers.Remove(header.Key);
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
					}
					using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
					{
						foreach (var header in response.Headers)
							received[header.Key] = string.Join(", ", header.Value);
						foreach (var header in response.Content.Headers)
							received[header.Key] = string.Join(", ", header.Value);
						_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
						{
							string reason = response.ReasonPhrase;
							if (string.IsNullOrEmpty(reason))
								reason = response.StatusCode.ToString();
							_error = (int)response.StatusCode + " " + reason;
						}
						else if (cacheVersion >= 0)
						{
							Caching.Remember(_url, cacheVersion);
						}
					}
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null)
					inner = inner.InnerException;
				_error = e is TaskCanceledException ? "Connection timed out" : inner.Message;
			}
			_responseHeaders = received;
			done = true;
		}
	}

	// The requests still in flight; EngineHost.Step waits for them before running a frame.
	internal static class WWWRequests
	{
		static readonly List<Task> tasks = new List<Task>();

		internal static void Add(Task task)
		{
			lock (tasks)
				tasks.Add(task);
		}

		internal static void WaitAll(int timeoutMs)
		{
			Task[] pending;
			lock (tasks)
			{
				tasks.RemoveAll(t => t.IsCompleted);
				pending = tasks.ToArray();
			}
			if (pending.Length == 0)
				return;
			try
			{
				Task.WaitAll(pending, timeoutMs);
			}
			catch (AggregateException)
			{
			}
			lock (tasks)
				tasks.RemoveAll(t => t.IsCompleted);
		}
	}
}
