// Stand-in for the Unity engine's WWW and WWWForm: real HTTP requests, delivered to the game at the start of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly string method;
		internal readonly Task task;
		byte[] body = new byte[0];
		string failure;
		int status;
		bool delivered;

		public WWW(string url) : this(url, null, (IEnumerable<KeyValuePair<string, string>>)null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (IEnumerable<KeyValuePair<string, string>>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
			: this(url, postData, headers?.Cast<DictionaryEntry>().Select(e => new KeyValuePair<string, string>(e.Key.ToString(), e.Value?.ToString())))
		{ }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
			: this(url, postData, (IEnumerable<KeyValuePair<string, string>>)headers)
		{ }

		WWW(string url, byte[] postData, IEnumerable<KeyValuePair<string, string>> headers)
		{
			this.url = url;
			method = postData == null ? "GET" : "POST";
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			foreach (KeyValuePair<string, string> h in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
			{
				if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
					request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
				else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			task = Send(request);
			Engine.AddHttp(this);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
				status = (int)response.StatusCode;
				body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = status + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				failure = ex is TaskCanceledException ? "Request timeout" : ex.GetBaseException().Message;
			}
		}

		/// <summary>Called by the engine at the start of the frame in which the response reaches the game.</summary>
		internal void Deliver()
		{
			delivered = true;
			Engine.Output("[http] " + method + " " + url + " -> " + (status != 0 ? status.ToString() : failure));
		}

		public string url { get; }
		public bool isDone { get { return delivered; } }
		public float progress { get { return delivered ? 1f : 0f; } }
		public string error { get { return delivered ? failure : null; } }
		public byte[] bytes { get { return delivered ? body : new byte[0]; } }
		public string text { get { return delivered ? Encoding.UTF8.GetString(body) : ""; } }

		/// <summary>A blank texture of the image's size (PNG), else 2x2.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D { name = url };
				byte[] b = bytes;
				if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				{
					t.w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					t.h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				}
				return t;
			}
		}

		/// <summary>A bundle download: kept in Caching under its URL and version once it arrives.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// This stub always downloads; Unity's version loads from the cache when that URL and
			// version are held.
			WWW www = new WWW(url);
			www.bundleVersion = version;
			return www;
		}

		int bundleVersion = -1;

		/// <summary>The downloaded bundle, or null while in flight or after an error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!delivered || failure != null) return null;
				if (bundleVersion >= 0) Caching.versions[url] = bundleVersion;
				// Unity reads a real bundle from the bytes; here the bundle just holds the
				// response text.
				return new AssetBundle { name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), content = text };
			}
		}

		/// <summary>
		/// Dispose does nothing here, so a pending request still runs, while Unity's Dispose frees
		/// the download.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>The fields, URL-encoded.</summary>
		public byte[] data
		{
			get
			{
				return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
			}
		}

		public Hashtable headers
		{
			get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
