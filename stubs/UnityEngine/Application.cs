// Stand-in for the Unity engine (UnityEngine): application, screen, time, input, debug log and player prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer }

	public enum SystemLanguage
	{
		Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Swedish, Turkish, Unknown
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logHandler;

		// What OpenURL and Quit were asked, for tests to read.
		public static string lastOpenedURL;
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Always true here; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; } = 60;

		/// <summary>
		/// Chosen from the host operating system alone, so the editor values never come back,
		/// unlike Unity run in its editor, and any system other than Windows or macOS counts as
		/// Linux.
		/// </summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		// The folder of the game assembly (shipped data).
		public static string dataPath
		{
			// The folder of the assembly that defines Object, not the separate data folder that a
			// Unity player keeps beside its executable.
			get { return Path.GetDirectoryName(typeof(Object).Assembly.Location); }
		}

		// <local application data>/Game, made on first use; follows XDG_DATA_HOME when that folder exists.
		public static string persistentDataPath
		{
			get
			{
				// A fixed folder named Game under local application data; Unity builds this path
				// from the company and product names instead.
				string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				if (string.IsNullOrEmpty(code) || code == "iv")
				{
					string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
					code = lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "";
				}
				switch (code)
				{
					case "zh": return SystemLanguage.Chinese;
					case "nl": return SystemLanguage.Dutch;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "pl": return SystemLanguage.Polish;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "sv": return SystemLanguage.Swedish;
					case "tr": return SystemLanguage.Turkish;
					// Any other code gives English, never Unknown; Unity would name languages such
					// as Finnish or Greek, which this enum lacks.
					default: return SystemLanguage.English;
				}
			}
		}

		// Takes effect at the end of the current frame, or at once when called between frames.
		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name, null);
		}

		// Same switch as LoadLevel; the operation is done once the switch happened.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLevel(levelName, op);
			return op;
		}

		public static void Quit()
		{
			// Only prints and sets quitRequested; the process keeps running, where a Unity player
			// would close.
			Console.WriteLine("Application.Quit");
			quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Nothing is opened: the address is only printed and recorded, where Unity would hand
			// it to the system's browser.
			Console.WriteLine("Application.OpenURL: " + url);
			lastOpenedURL = url;
			openedURLs.Add(url);
		}

		// One handler at a time, as in the engine: registering replaces the previous one.
		public static void RegisterLogCallback(LogCallback handler)
		{
			logHandler = handler;
		}

		internal static void Log(string message, string stackTrace, LogType type)
		{
			LogCallback h = logHandler;
			if (h != null) h(message, stackTrace, type);
		}

		internal static void ResetState()
		{
			logHandler = null;
			lastOpenedURL = null;
			openedURLs.Clear();
			quitRequested = false;
			loadedLevelName = "";
			targetFrameRate = 60;
		}
	}

	public sealed class Debug
	{
		static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			bool withTrace = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
			Application.Log(text, withTrace ? Environment.StackTrace : "", type);
		}

		public static void Log(object message) { Write(message, LogType.Log, ""); }

		public static void LogWarning(object message) { Write(message, LogType.Warning, "Warning: "); }

		public static void LogError(object message) { Write(message, LogType.Error, "Error: "); }

		public static void LogException(Exception exception) { Write(exception, LogType.Exception, "Exception: "); }
	}

	// Editor drawing; nothing is drawn here.
	public sealed class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString() { return width + " x " + height; }
	}

	public sealed class Screen
	{
		static readonly int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1920, 1080 } };
		static int w = 1280, h = 720;
		static bool full;

		public static int width { get { return w; } }

		public static int height { get { return h; } }

		public static bool fullScreen { get { return full; } set { full = value; } }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = w, height = h }; }
		}

		public static Resolution[] resolutions
		{
			get
			{
				// A fixed list of five sizes, whatever the monitor supports, unlike Unity, which
				// reports the display's real modes.
				Resolution[] list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Only stores the values that width, height and fullScreen return; unlike Unity, no
			// window or display changes.
			w = width;
			h = height;
			full = fullscreen;
		}

		internal static void ResetState() { SetResolution(1280, 720, false); }
	}

	public sealed class Time
	{
		static double now;
		static float delta;
		static float scale = 1f;

		internal static double timeExact { get { return now; } }

		public static float time { get { return (float)now; } }

		public static float deltaTime { get { return delta; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void Advance(float step)
		{
			delta = step * scale;
			now += delta;
		}

		internal static void ResetClock()
		{
			now = 0;
			delta = 0f;
			scale = 1f;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	// Reads the state the host sets through Engine.PressKey/ReleaseKey/SetMouse/SetScroll/TypeText.
	// Presses, releases, scroll and typed text made between frames count during the next frame only.
	public sealed class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> downNow = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3];
		static bool[] mousePendingDown = new bool[3], mousePendingUp = new bool[3];
		static bool[] mouseDownNow = new bool[3], mouseUpNow = new bool[3];
		static Vector3 mousePos;
		static Vector2 pendingScroll, scrollNow;
		static string pendingText = "", textNow = "";

		public static bool anyKey
		{
			get { return held.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2]; }
		}

		public static bool anyKeyDown
		{
			get { return downNow.Count > 0 || mouseDownNow[0] || mouseDownNow[1] || mouseDownNow[2]; }
		}

		public static string inputString { get { return textNow; } }

		public static Vector3 mousePosition { get { return mousePos; } }

		public static Vector2 mouseScrollDelta { get { return scrollNow; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return downNow.Contains(key); }

		public static bool GetMouseButton(int button) { return Valid(button) && mouseHeld[button]; }

		public static bool GetMouseButtonDown(int button) { return Valid(button) && mouseDownNow[button]; }

		public static bool GetMouseButtonUp(int button) { return Valid(button) && mouseUpNow[button]; }

		static bool Valid(int button) { return button >= 0 && button < 3; }

		internal static void Press(KeyCode key)
		{
			if (held.Add(key)) pendingDown.Add(key);
		}

		internal static void Release(KeyCode key)
		{
			held.Remove(key);
		}

		internal static void SetMouse(Vector3 position, bool button0Down)
		{
			mousePos = position;
			if (button0Down && !mouseHeld[0]) mousePendingDown[0] = true;
			if (!button0Down && mouseHeld[0]) mousePendingUp[0] = true;
			mouseHeld[0] = button0Down;
		}

		internal static void SetScroll(Vector2 delta)
		{
			pendingScroll = new Vector2(pendingScroll.x + delta.x, pendingScroll.y + delta.y);
		}

		internal static void TypeText(string text)
		{
			pendingText += text;
		}

		internal static void BeginFrame()
		{
			downNow = pendingDown; pendingDown = new HashSet<KeyCode>();
			mouseDownNow = mousePendingDown; mousePendingDown = new bool[3];
			mouseUpNow = mousePendingUp; mousePendingUp = new bool[3];
			scrollNow = pendingScroll; pendingScroll = Vector2.zero;
			textNow = pendingText; pendingText = "";
		}

		internal static void EndFrame()
		{
			downNow = new HashSet<KeyCode>();
			mouseDownNow = new bool[3];
			mouseUpNow = new bool[3];
			scrollNow = Vector2.zero;
			textNow = "";
		}

		internal static void ResetState()
		{
			held.Clear();
			pendingDown.Clear();
			mousePendingDown = new bool[3];
			mousePendingUp = new bool[3];
			for (int i = 0; i < 3; i++) mouseHeld[i] = false;
			mousePos = Vector3.zero;
			pendingScroll = Vector2.zero;
			pendingText = "";
			EndFrame();
		}
	}

	// Kept in <persistentDataPath>/PlayerPrefs.xml: loaded on first use, written on every change.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				string file = FilePath;
				if (!File.Exists(file)) return values;
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				foreach (XmlNode n in doc.DocumentElement.ChildNodes)
				{
					XmlElement e = n as XmlElement;
					if (e == null) continue;
					string key = e.GetAttribute("key");
					if (e.Name == "int") values[key] = int.Parse(e.InnerText, CultureInfo.InvariantCulture);
					else values[key] = e.InnerText;
				}
				return values;
			}
		}

		static void Save()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("prefs");
			doc.AppendChild(root);
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string kind = kv.Value is int ? "int" : "string";
				XmlElement e = doc.CreateElement(kind);
				e.SetAttribute("key", kv.Key);
				e.InnerText = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				root.AppendChild(e);
			}
			doc.Save(FilePath);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static int GetInt(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		internal static void Forget() { values = null; }
	}
}
