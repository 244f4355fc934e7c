// Stand-in for UnityEngine's runtime services (Unity itself is not available here): Time (a fixed
// 1/60 s step per frame, as Unity's player at 60 Hz, scaled by timeScale), Application (scenes, platform LinuxPlayer, dataPath,
// OpenURL prints), Debug (to standard output), PlayerPrefs (kept in a file under
// $GAME_PREFS_DIR, default ~/.config/unity3d), Screen, TextAsset, and WWW/WWWForm doing real HTTP:
// every http address the game names goes to the stand-in game server at $GAME_SERVER
// (default http://127.0.0.1:8642) with its path and query kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 60f;
		static float m_Time, m_DeltaTime, m_Real;
		internal static bool inFixedStep;
		internal static float levelLoadTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3f;
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; private set; }
		public static float time { get { return inFixedStep ? fixedTime : m_Time; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; } }
		/// <summary>
		/// Returns the last frame's delta unchanged, while Unity's smoothDeltaTime is a smoothed
		/// average of recent frame deltas.
		/// </summary>
		public static float smoothDeltaTime { get { return m_DeltaTime; } }
		public static float realtimeSinceStartup { get { return m_Real; } }
		public static float timeSinceLevelLoad { get { return m_Time - levelLoadTime; } }
		internal static void BeginFrame()
		{
			frameCount++;
			// Advances by the fixed step each frame and ignores timeScale, so it counts simulated
			// frames, while Unity's realtimeSinceStartup measures elapsed wall-clock time.
			m_Real += FrameStep;
			m_DeltaTime = Math.Min(FrameStep * timeScale, maximumDeltaTime);
			m_Time += m_DeltaTime;
		}
		internal static void Reset()
		{
			m_Time = m_DeltaTime = m_Real = 0; fixedTime = 0; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; levelLoadTime = 0;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public static class Application
	{
		internal static string loadedLevelNameValue = "";
		internal static int loadedLevelValue;
		static string m_DataPath;
		public static string loadedLevelName { get { return loadedLevelNameValue; } }
		public static int loadedLevel { get { return loadedLevelValue; } }
		public static void LoadLevel(string name) { UnityPlayer.RequestLoad(name); }
		public static void LoadLevel(int index) { UnityPlayer.RequestLoad(UnityPlayer.SceneName(index)); }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		/// <summary>The player's data folder: $GAME_DATA_PATH, else the folder "Data" beside the program.</summary>
		public static string dataPath
		{
			get { return m_DataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Data"); }
			// Unity's dataPath is read-only. Here a value that is set takes precedence over
			// $GAME_DATA_PATH and the default folder until it is set back to null.
			set { m_DataPath = value; }
		}
		public static string persistentDataPath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config/unity3d"); } }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { UnityPlayer.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { UnityPlayer.LogException(e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config/unity3d");
				return Path.Combine(dir, "PlayerPrefs.txt");
			}
		}
		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static void Set(string key, string value)
		{
			Values[key] = value;
			// Every write rewrites the whole file at once, and so do DeleteKey and DeleteAll.
			// Unity keeps changes in memory and writes them on Save or at quit.
			Save();
		}
		/// <summary>Forgets what was read, so the next read is from the file, as at a fresh start.</summary>
		internal static void Reset() { values = null; }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v; float r;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static bool fullScreen;
		/// <summary>
		/// Takes effect at once, while Unity applies a resolution change only when the current
		/// frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		/// <summary>
		/// Reports the window size held here and a fixed 60 Hz, while Unity's currentResolution
		/// gives the display's current mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		/// <summary>For the host, which builds the scenes: a text asset with the given bytes.</summary>
		public TextAsset(string name, byte[] bytes) { m_Name = name; data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
		}
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] m_Bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		/// <summary>
		/// Only 0 or 1, because the request has finished before the constructor returns. Unity's
		/// progress rises during a download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Where the requests go: $GAME_SERVER, else http://127.0.0.1:8642.</summary>
		public static string ServerAddress
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("GAME_SERVER");
				return (string.IsNullOrEmpty(s) ? "http://127.0.0.1:8642" : s).TrimEnd('/');
			}
		}
		internal static string Redirect(string url)
		{
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			int slash = url.IndexOf('/', scheme + 3);
			return ServerAddress + (slash < 0 ? "/" : url.Substring(slash));
		}

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://"))
				{
					m_Bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
				}
				else
				{
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					// Blocks until the response arrives or the 10-second timeout ends, so isDone
					// is already true when the constructor returns. Unity's WWW downloads in the
					// background and is polled or yielded on.
					HttpResponseMessage res = client.Send(req);
					m_Bytes = res.Content.ReadAsByteArrayAsync().Result;
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
				error = inner.Message;
				m_Bytes = new byte[0];
			}
			isDone = true;
		}
		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(m_Bytes);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(m_Bytes); }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
	}
}
