// Stand-in for the game's server: HTTP on loopback, the data folder's files by GET and the game's API by POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// The server stand-in. GET serves files of the data folder by their path (the master and quiz
	/// CSVs under /master/VERSION/ and /quiz/VERSION/, "{base}" in .csv and .html files replaced by
	/// BaseUrl; data/server is not served). POST /api/... answers from the users kept in memory and
	/// the data folder's tables, one flat JSON object with result and result_message.
	/// </summary>
	public partial class Server
	{
		/// <summary>The port when the client's Network setting cannot be read.</summary>
		public const int DefaultPort = 18765;

		public readonly string DataDir;
		public readonly int Port;
		public readonly string BaseUrl;
		public readonly GameData Data;
		/// <summary>Gets one line per request when set (off by default).</summary>
		public Action<string> Log;
		/// <summary>Rolls stage gold and drops; a test may replace it with a seeded one.</summary>
		public Random Random = new Random();

		readonly object sync = new object();
		readonly Dictionary<string, User> byDevice = new Dictionary<string, User>();
		readonly Dictionary<string, User> byToken = new Dictionary<string, User>();
		readonly Dictionary<string, Func<Request, Dictionary<string, object>>> routes = new Dictionary<string, Func<Request, Dictionary<string, object>>>();
		readonly HashSet<string> withoutLogin = new HashSet<string>();
		HttpListener listener;
		Thread thread;
		int lastUid = 100000;

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <param name="dataDir">the data folder (stubs/GameServer/data or a copy)</param>
		/// <param name="port">the loopback port; 0 or less takes a free one</param>
		public Server(string dataDir, int port)
		{
			DataDir = Path.GetFullPath(dataDir);
			Port = port > 0 ? port : FreePort();
			BaseUrl = "http://127.0.0.1:" + Port;
			Data = new GameData(DataDir);
			AddRoutes();
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Stop();
			listener.Close();
			thread.Join(2000);
			listener = null;
		}

		/// <summary>The user registered on that device, or null.</summary>
		public User FindUserByDevice(string deviceId)
		{
			lock (sync) { User u; return deviceId != null && byDevice.TryGetValue(deviceId, out u) ? u : null; }
		}

		/// <summary>The user logged in with that token, or null.</summary>
		public User FindUserByToken(string token)
		{
			lock (sync) { User u; return token != null && byToken.TryGetValue(token, out u) ? u : null; }
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					lock (sync) Handle(ctx);
				}
				catch (Exception e)
				{
					Write("500 " + ctx.Request.Url.AbsolutePath + " " + e.Message);
					try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
				}
			}
		}

		void Write(string line)
		{
			Action<string> log = Log;
			if (log != null) log("[server] " + line);
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			if (ctx.Request.HttpMethod == "POST") HandleApi(ctx, path);
			else if (ctx.Request.HttpMethod == "GET") HandleFile(ctx, path);
			else Send(ctx, 405, "text/plain", new byte[0]);
		}

		void HandleApi(HttpListenerContext ctx, string path)
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			Request req = new Request(body, ctx.Request.Headers["token"]);
			Func<Request, Dictionary<string, object>> handler;
			Dictionary<string, object> res;
			if (!routes.TryGetValue(path, out handler)) res = Fail(1001, "unknown path");
			else
			{
				req.User = FindUserByToken(req.Token);
				res = req.User == null && !withoutLogin.Contains(path) ? Fail(702, "user token expired") : handler(req);
			}
			Write("POST " + path + " -> " + res["result"] + (handler == null ? " (unknown path)" : ""));
			Send(ctx, 200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(res, json));
		}

		void HandleFile(HttpListenerContext ctx, string path)
		{
			List<string> parts = new List<string>(path.Split('/', StringSplitOptions.RemoveEmptyEntries));
			// /master/VERSION/File.csv and /quiz/VERSION/File.csv are data/master/File.csv and data/quiz/File.csv.
			if (parts.Count == 3 && (parts[0] == "master" || parts[0] == "quiz")) parts.RemoveAt(1);
			string file = parts.Count == 0 || parts[0] == "server" || parts.Contains("..") ? null : Path.Combine(DataDir, Path.Combine(parts.ToArray()));
			if (file == null || !File.Exists(file))
			{
				Write("GET " + path + " -> 404");
				Send(ctx, 404, "text/plain", new byte[0]);
				return;
			}
			byte[] bytes = File.ReadAllBytes(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".csv" || ext == ".html") bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{base}", BaseUrl));
			string type = ext == ".csv" ? "text/csv; charset=utf-8" : ext == ".html" ? "text/html; charset=utf-8"
				: ext == ".png" ? "image/png" : ext == "" ? "application/json" : "application/octet-stream";
			Write("GET " + path + " -> 200");
			Send(ctx, 200, type, bytes);
		}

		static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The repository root: the first folder holding Game.csproj, walking up from the current directory, the program's folder or this library's folder.</summary>
		public static string FindRepositoryRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(typeof(Server).Assembly.Location) })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
			}
			return null;
		}

		/// <summary>stubs/GameServer/data of the repository.</summary>
		public static string DefaultDataDir(string repoRoot = null)
		{
			return Path.Combine(repoRoot ?? FindRepositoryRoot() ?? ".", "stubs", "GameServer", "data");
		}

		/// <summary>
		/// The port of the client's Network setting (Resources/Setting/Network.json,
		/// fields.production_.maintenanceUrl_), so the client and the server agree; DefaultPort when
		/// the file or the value is missing.
		/// </summary>
		public static int NetworkPort(string repoRoot = null)
		{
			string root = repoRoot ?? FindRepositoryRoot();
			string file = root == null ? null : Path.Combine(root, "Resources", "Setting", "Network.json");
			if (file == null || !File.Exists(file)) return DefaultPort;
			try
			{
				JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				{
					JsonElement fields, production, url;
					if (doc.RootElement.TryGetProperty("fields", out fields) && fields.TryGetProperty("production_", out production)
						&& production.TryGetProperty("maintenanceUrl_", out url))
						return new Uri(url.GetString()).Port;
				}
			}
			catch (Exception) { }
			return DefaultPort;
		}

		/// <summary>A POST: the urlencoded form (a key may repeat) and the token header.</summary>
		public class Request
		{
			public readonly Dictionary<string, List<string>> Form = new Dictionary<string, List<string>>();
			public readonly string Token;
			public User User;

			public Request(string body, string token)
			{
				Token = token;
				foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					string key = Decode(eq < 0 ? pair : pair.Substring(0, eq)), value = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
					if (!Form.ContainsKey(key)) Form[key] = new List<string>();
					Form[key].Add(value);
				}
			}

			static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

			public List<string> All(string key) { List<string> v; return Form.TryGetValue(key, out v) ? v : new List<string>(); }

			public string Str(string key) { List<string> v = All(key); return v.Count > 0 ? v[0] : ""; }

			public long Long(string key) { long v; long.TryParse(Str(key), out v); return v; }

			public int Int(string key) { return (int)Long(key); }
		}
	}
}
