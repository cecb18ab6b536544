// Stand-in for the engine (UnityEngine): time, application, logging, screen, input, saved
// preferences, resources and local file loading. The player sets the screen, the input and the
// platform; time follows its frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum KeyCode { None, Escape, Q, W }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static float levelLoaded;
		public static float timeSinceLevelLoad { get { return time - levelLoaded; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += dt;
			// This advances by the simulated step, so it always equals time here, unlike Unity,
			// where it follows the wall clock.
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = levelLoaded = 0f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void ClearLogHandlers() { logMessageReceived = null; }

		/// <summary>
		/// These are plain fields that the player sets and that never change by themselves, unlike
		/// Unity, where platform and internetReachability report the actual device.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-player-data");
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string loadedLevelName { get; internal set; }
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name) { Runtime.RequestLoad(Runtime.SceneIndex(name)); }
		public static void LoadLevel(int index) { Runtime.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Runtime.RequestLoadAsync(Runtime.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return Runtime.RequestLoadAsync(index); }

		/// <summary>Nothing is rendered, so the capture is a blank PNG of the screen's size under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream stream = File.Create(path))
				new StbImageWriteSharp.ImageWriter().WritePng(new byte[Screen.width * Screen.height * 4], Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			Runtime.Say("Screen captured to " + path + " (" + Screen.width + "x" + Screen.height + ", blank)");
		}

		internal static void Log(LogType type, string message, string stackTrace)
		{
			if (logMessageReceived != null) logMessageReceived(message, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages reach only logMessageReceived handlers, and nothing is printed without one,
		/// unlike Unity, which also writes every message to its player log.
		/// </summary>
		public static void Log(object message) { Application.Log(LogType.Log, Text(message), string.Empty); }
		public static void LogWarning(object message) { Application.Log(LogType.Warning, Text(message), string.Empty); }
		public static void LogError(object message) { Application.Log(LogType.Error, Text(message), string.Empty); }
		public static void LogException(Exception e) { Application.Log(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? string.Empty); }

		/// <summary>Lines are drawn only in the editor's scene view, which the player does not have.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static string Text(object message)
		{
			return message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280x720 unless the player sets it, unlike Unity, whose read-only width and
		/// height report the actual window.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope = true;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude = Quaternion.identity;
	}

	/// <summary>Input as the player reports it: the fingers on the screen, the keys pressed this frame, the gyro.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Gyroscope gyro = new Gyroscope();

		/// <summary>Sets the fingers for the next frame; the mouse position follows the first one.</summary>
		public static void SetTouches(params Touch[] fingers)
		{
			touches = fingers;
			if (fingers.Length > 0) mousePosition = fingers[0].position;
		}

		public static void PressKey(KeyCode key) { keys.Add(key); }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Keys are cleared at the end of each frame and are never released, so this is true only
		/// in the frame of the press, unlike Unity, where it stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && touches.Any(t => t.fingerId == 0 && t.phase == TouchPhase.Began);
		}

		internal static void EndFrame()
		{
			keys.Clear();
			touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToArray();
		}

		internal static void Reset()
		{
			keys.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
			gyro = new Gyroscope();
		}
	}

	/// <summary>Saved preferences, kept in memory and written to a file under persistentDataPath on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) values = Read();
				return values;
			}
		}

		static Dictionary<string, string> Read()
		{
			Dictionary<string, string> read = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return read;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) read[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
			return read;
		}

		internal static void Reload() { values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		/// <summary>Every key and value, for the player's prefs command.</summary>
		public static IEnumerable<KeyValuePair<string, string>> Entries { get { return Values.ToArray(); } }

		/// <summary>
		/// Unity also writes preferences when the application quits, but here they reach the file
		/// only through this call.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char next = s[++i];
				sb.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next);
			}
			return sb.ToString();
		}
	}

	/// <summary>The assets that the player registers by name; anything else loads as null.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Add(string path, Object asset)
		{
			asset.name = Path.GetFileName(path);
			assets[path] = asset;
		}

		internal static void Clear() { assets.Clear(); }

		public static Object Load(string path)
		{
			Object asset;
			return path != null && assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Nothing is kept that could be freed, so the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			op.progress = 1f;
			return op;
		}
	}

	/// <summary>Reads a local file (a path or a file:// address); it is done on the frame after it starts.</summary>
	public class WWW
	{
		readonly int startFrame;
		readonly byte[] data;

		public WWW(string url)
		{
			startFrame = Time.frameCount;
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (File.Exists(path)) data = File.ReadAllBytes(path);
		}

		public bool isDone { get { return Time.frameCount > startFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public byte[] bytes { get { return isDone ? data : null; } }

		/// <summary>Nothing is held open here: the file was read whole.</summary>
		public void Dispose() { }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (bytes == null) return;
			StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			tex.SetData(image.Width, image.Height, image.Data);
		}
	}
}
