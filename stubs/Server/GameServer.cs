// Stand-in for the game's web servers (track, version, ads, best times, ratings, licence), which
// cannot be had here: an HttpListener on 127.0.0.1 that gets every http address the game names
// with the host dropped ({base}/path?query) and answers as those servers did. Endpoints:
//   static files under www/ (GET/HEAD/POST): Motorbike/Tracks|PS3Tracks/tracksurl.txt, tracks.txt, *.trk;
//     Motorbike/downloads/version.txt, mayorversion.txt; Motorbike/Ads/adsurl.txt, ads.txt, images;
//     Motorbike/socialdesktop.txt; IslandRacer/servers.txt (.trk and unknown types as application/octet-stream)
//   /Motorbike/GetTime.php?Track&Time&Hash    -> best (lowest) time sent for Track, e.g. "73.5"
//   /Motorbike/GetRating.php?Track&Hash       -> average rating, e.g. "3.5" ("0" when unrated)
//   /Motorbike/SetRating.php?Track&Rating&Hash -> stores Rating (1-5), answers the new average
//   /Motorbike/GetRating2.php?Track&Hash      -> "average|count", e.g. "3.5|2" ("0|0" when unrated)
//   /MotorbikeRoom/MyIP.php -> caller's IP; /forum/GameLogin.php -> always "NOT AUTHORIZED"
//   /Motorbike/Licenses/{Subscription,PayPerPlay,ChargeCoin,Register}.php -> always 200, empty body
//   wrong Hash -> 403, bad parameters -> 400, anything else -> 404 "<html><head><title>404</title>..."

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServer
{
	public sealed class GameServer : IDisposable
	{
		public const string NotFoundBody = "<html><head><title>404</title></head><body>Not Found</body></html>";
		public const string ForbiddenBody = "<html><head><title>403</title></head><body>Forbidden</body></html>";
		public const string BadRequestBody = "<html><head><title>400</title></head><body>Bad Request</body></html>";
		public const string ServerErrorBody = "<html><head><title>500</title></head><body>Internal Server Error</body></html>";

		/// <summary>What GameLogin.php answers; GUIQuabetix.Login treats it as a failed sign-in.</summary>
		public const string LoginRefused = "NOT AUTHORIZED";

		private static readonly HashSet<string> LicencePaths = new HashSet<string>(StringComparer.Ordinal)
		{
			"/Motorbike/Licenses/Subscription.php",
			"/Motorbike/Licenses/PayPerPlay.php",
			"/Motorbike/Licenses/ChargeCoin.php",
			"/Motorbike/Licenses/Register.php",
		};

		private readonly HttpListener listener;
		private readonly Thread acceptThread;
		private readonly string rootFull;
		private int stopped;

		/// <summary>The address served, always "http://127.0.0.1:PORT/".</summary>
		public string Prefix { get; private set; }

		public int Port { get; private set; }

		/// <summary>Full path of the folder the static files come from.</summary>
		public string WwwRoot { get { return rootFull; } }

		/// <summary>Best times and ratings sent to this instance.</summary>
		public GameState State { get; private set; }

		/// <summary>When set, one line per request is written here.</summary>
		public TextWriter Log { get; set; }

		/// <summary>The www folder copied next to the executable (or test assembly) by Server.csproj.</summary>
		public static string DefaultWwwRoot
		{
			get { return Path.Combine(AppContext.BaseDirectory, "www"); }
		}

		private GameServer(HttpListener listener, string prefix, int port, string rootFull)
		{
			this.listener = listener;
			this.rootFull = rootFull;
			Prefix = prefix;
			Port = port;
			State = new GameState();
			acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Name = "StandInServer accept " + port;
		}

		/// <summary>A TCP port on 127.0.0.1 that was free a moment ago.</summary>
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			try
			{
				return ((IPEndPoint)probe.LocalEndpoint).Port;
			}
			finally
			{
				probe.Stop();
			}
		}

		/// <summary>
		/// Starts serving wwwRoot at prefix, which must be http://127.0.0.1:PORT/ (the trailing
		/// slash may be left out). Returns once the listener is bound.
		/// </summary>
		public static GameServer Start(string prefix, string wwwRoot)
		{
			if (prefix == null) throw new ArgumentNullException("prefix");
			if (wwwRoot == null) throw new ArgumentNullException("wwwRoot");
			if (!prefix.EndsWith("/", StringComparison.Ordinal)) prefix += "/";
			Uri uri;
			if (!Uri.TryCreate(prefix, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttp)
				throw new ArgumentException("Prefix must look like http://127.0.0.1:8642/: " + prefix, "prefix");
			if (uri.Host != "127.0.0.1")
				throw new ArgumentException("The stand-in server only binds 127.0.0.1: " + prefix, "prefix");
			if (uri.AbsolutePath != "/" || !string.IsNullOrEmpty(uri.Query))
				throw new ArgumentException("Prefix must have no path: " + prefix, "prefix");
			string rootFull = Path.GetFullPath(wwwRoot);
			if (!Directory.Exists(rootFull))
				throw new DirectoryNotFoundException("www folder not found: " + rootFull);

			string normalized = "http://127.0.0.1:" + uri.Port.ToString(CultureInfo.InvariantCulture) + "/";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(normalized);
			listener.IgnoreWriteExceptions = true;
			listener.Start();
			GameServer server = new GameServer(listener, normalized, uri.Port, rootFull);
			server.acceptThread.Start();
			return server;
		}

		/// <summary>Starts on a free loopback port (retrying if another process takes it first).</summary>
		public static GameServer StartOnFreePort(string wwwRoot)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return Start("http://127.0.0.1:" + FreePort().ToString(CultureInfo.InvariantCulture) + "/", wwwRoot);
				}
				catch (HttpListenerException)
				{
					if (attempt >= 4) throw;
				}
			}
		}

		/// <summary>Full address of a path on this server, e.g. Url("/Motorbike/Tracks/tracks.txt").</summary>
		public string Url(string pathAndQuery)
		{
			return Prefix + (pathAndQuery ?? string.Empty).TrimStart('/');
		}

		public void Stop()
		{
			if (Interlocked.Exchange(ref stopped, 1) != 0) return;
			try { listener.Stop(); } catch (Exception) { }
			try { listener.Close(); } catch (Exception) { }
			if (Thread.CurrentThread != acceptThread) acceptThread.Join(5000);
		}

		public void Dispose()
		{
			Stop();
		}

		private void AcceptLoop()
		{
			while (Volatile.Read(ref stopped) == 0)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					if (Volatile.Read(ref stopped) != 0) return;
					Thread.Sleep(10);
					continue;
				}
				ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
			}
		}

		// ----- one request -----

		private sealed class Reply
		{
			public int Status = 200;
			public string ContentType = "text/plain; charset=utf-8";
			public byte[] Body = new byte[0];

			public static Reply Text(string text)
			{
				Reply r = new Reply();
				r.Body = Encoding.UTF8.GetBytes(text);
				return r;
			}

			public static Reply Html(int status, string html)
			{
				Reply r = new Reply();
				r.Status = status;
				r.ContentType = "text/html; charset=utf-8";
				r.Body = Encoding.UTF8.GetBytes(html);
				return r;
			}
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			Reply reply;
			string path = "?";
			try
			{
				DrainBody(request);
				string rawPath, rawQuery;
				SplitRawUrl(request.RawUrl, out rawPath, out rawQuery);
				path = Uri.UnescapeDataString(rawPath);
				reply = Route(path, ParseQuery(rawQuery), request);
			}
			catch (Exception e)
			{
				reply = Reply.Html(500, ServerErrorBody);
				WriteLog("error " + path + ": " + e.Message);
			}
			try
			{
				response.StatusCode = reply.Status;
				response.ContentType = reply.ContentType;
				response.ContentLength64 = reply.Body.Length;
				if (request.HttpMethod != "HEAD" && reply.Body.Length > 0)
					response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				WriteLog(request.HttpMethod + " " + request.RawUrl + " -> " + reply.Status + " (" + reply.Body.Length + " bytes)");
			}
			catch (Exception)
			{
				// The client went away; nothing to do.
			}
			finally
			{
				try { response.Close(); } catch (Exception) { }
			}
		}

		private Reply Route(string path, Dictionary<string, string> query, HttpListenerRequest request)
		{
			if (LicencePaths.Contains(path))
			{
				// Every licence is refused: an empty answer is "not registered as a previous purchase".
				return Reply.Text(string.Empty);
			}
			switch (path)
			{
				case "/Motorbike/GetTime.php": return GetTime(query);
				case "/Motorbike/GetRating.php": return GetRating(query);
				case "/Motorbike/SetRating.php": return SetRating(query);
				case "/Motorbike/GetRating2.php": return GetRating2(query);
				case "/MotorbikeRoom/MyIP.php": return MyIP(request);
				case "/forum/GameLogin.php": return Reply.Text(LoginRefused);
			}
			return StaticFile(path);
		}

		// GameGUI.UpdateTrackTime: Hash = Md5Sum(Time + "HASH_SALT_PLACEHOLDER"); reads the answer with parseFloat.
		private Reply GetTime(Dictionary<string, string> query)
		{
			string track = Param(query, "Track");
			string time = Param(query, "Time");
			string hash = Param(query, "Hash");
			if (string.IsNullOrEmpty(track) || time == null) return Reply.Html(400, BadRequestBody);
			if (!GameState.HashMatches(time, GameState.TimeAndRatingSalt, hash)) return Reply.Html(403, ForbiddenBody);
			float seconds;
			if (!GameState.TryParseTime(time, out seconds)) return Reply.Html(400, BadRequestBody);
			return Reply.Text(GameState.FormatTime(State.SubmitTime(track, seconds)));
		}

		// GameGUI.GetRating: Hash = Md5Sum(Track + "HASH_SALT_PLACEHOLDER"); reads the answer with parseFloat.
		private Reply GetRating(Dictionary<string, string> query)
		{
			string track = Param(query, "Track");
			if (string.IsNullOrEmpty(track)) return Reply.Html(400, BadRequestBody);
			if (!GameState.HashMatches(track, GameState.TimeAndRatingSalt, Param(query, "Hash"))) return Reply.Html(403, ForbiddenBody);
			double average;
			int count;
			State.GetRating(track, out average, out count);
			return Reply.Text(GameState.FormatNumber(average));
		}

		// GameGUI.SetRating: Rating is 1 to 5, Hash = Md5Sum(Track + "HASH_SALT_PLACEHOLDER");
		// reads the answer (the new average) with parseFloat.
		private Reply SetRating(Dictionary<string, string> query)
		{
			string track = Param(query, "Track");
			string ratingText = Param(query, "Rating");
			if (string.IsNullOrEmpty(track) || ratingText == null) return Reply.Html(400, BadRequestBody);
			if (!GameState.HashMatches(track, GameState.TimeAndRatingSalt, Param(query, "Hash"))) return Reply.Html(403, ForbiddenBody);
			int rating;
			if (!int.TryParse(ratingText.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rating) || rating < 1 || rating > 5)
				return Reply.Html(400, BadRequestBody);
			State.AddRating(track, rating);
			double average;
			int count;
			State.GetRating(track, out average, out count);
			return Reply.Text(GameState.FormatNumber(average));
		}

		// GUISettingss.GetRating: Hash = Md5Sum(Track + "YOUR_RATING_SALT"); reads "rating|votes".
		private Reply GetRating2(Dictionary<string, string> query)
		{
			string track = Param(query, "Track");
			if (string.IsNullOrEmpty(track)) return Reply.Html(400, BadRequestBody);
			if (!GameState.HashMatches(track, GameState.Rating2Salt, Param(query, "Hash"))) return Reply.Html(403, ForbiddenBody);
			double average;
			int count;
			State.GetRating(track, out average, out count);
			return Reply.Text(GameState.FormatNumber(average) + "|" + count.ToString(CultureInfo.InvariantCulture));
		}

		// GUIQuabetix.TestAndLogin: the whole answer, spaces removed, is the public IP.
		private static Reply MyIP(HttpListenerRequest request)
		{
			IPAddress address = request.RemoteEndPoint != null ? request.RemoteEndPoint.Address : IPAddress.Loopback;
			if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
			return Reply.Text(address.ToString());
		}

		private Reply StaticFile(string path)
		{
			if (path.Length == 0 || path[0] != '/' || path.IndexOf('\0') >= 0 || path.IndexOf('\\') >= 0)
				return Reply.Html(404, NotFoundBody);
			string[] segments = path.Substring(1).Split('/');
			foreach (string segment in segments)
			{
				if (segment.Length == 0 || segment == "." || segment == "..")
					return Reply.Html(404, NotFoundBody);
			}
			string full = Path.GetFullPath(Path.Combine(rootFull, Path.Combine(segments)));
			string rootWithSeparator = rootFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
				? rootFull : rootFull + Path.DirectorySeparatorChar;
			if (!full.StartsWith(rootWithSeparator, StringComparison.Ordinal) || !File.Exists(full))
				return Reply.Html(404, NotFoundBody);
			Reply reply = new Reply();
			reply.ContentType = ContentTypeFor(full);
			reply.Body = File.ReadAllBytes(full);
			return reply;
		}

		private static string ContentTypeFor(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": return "text/plain; charset=utf-8";
				case ".html":
				case ".htm": return "text/html; charset=utf-8";
				case ".png": return "image/png";
				case ".jpg":
				case ".jpeg": return "image/jpeg";
				default: return "application/octet-stream";
			}
		}

		// ----- helpers -----

		private static void DrainBody(HttpListenerRequest request)
		{
			if (!request.HasEntityBody) return;
			byte[] buffer = new byte[8192];
			Stream input = request.InputStream;
			long total = 0;
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				total += read;
				if (total > 16L * 1024 * 1024) break;
			}
		}

		/// <summary>Splits a request target into its raw path and raw query.</summary>
		private static void SplitRawUrl(string rawUrl, out string rawPath, out string rawQuery)
		{
			string target = string.IsNullOrEmpty(rawUrl) ? "/" : rawUrl;
			int hashMark = target.IndexOf('#');
			if (hashMark >= 0) target = target.Substring(0, hashMark);
			int question = target.IndexOf('?');
			rawPath = question < 0 ? target : target.Substring(0, question);
			rawQuery = question < 0 ? string.Empty : target.Substring(question + 1);
		}

		/// <summary>
		/// The game builds its query strings by plain concatenation, so values are only
		/// percent-decoded ('+' stays '+'). The first occurrence of a name wins.
		/// </summary>
		private static Dictionary<string, string> ParseQuery(string rawQuery)
		{
			Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
			if (string.IsNullOrEmpty(rawQuery)) return result;
			foreach (string pair in rawQuery.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
				if (!result.ContainsKey(name)) result[name] = value;
			}
			return result;
		}

		private static string Param(Dictionary<string, string> query, string name)
		{
			string value;
			return query.TryGetValue(name, out value) ? value : null;
		}

		private void WriteLog(string line)
		{
			TextWriter log = Log;
			if (log == null) return;
			try
			{
				lock (log) log.WriteLine(line);
			}
			catch (Exception)
			{
			}
		}
	}
}
