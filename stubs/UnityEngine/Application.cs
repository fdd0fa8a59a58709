// Stand-in for the Unity engine (UnityEngine): application, time, input, screen, logging, saved
// preferences and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		public static int targetFrameRate = -1;
		/// <summary>
		/// Always true in this stub, so code that checks it takes the editor path; Unity gives true
		/// only inside the editor.
		/// </summary>
		public static bool isEditor { get { return true; } }

		/// <summary>From the environment variable PERSISTENT_DATA_PATH, else the folder "save" in the working directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// This stub only writes the URL to Engine.output; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.output("[OpenURL] " + url); }
		/// <summary>
		/// This stub only sets Engine.quit, which stops Engine.Run before its next frame; Unity
		/// closes the player.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		/// <summary>Asks the host to build the named scene; Awake and OnEnable run once it is built.</summary>
		public static void LoadLevelAdditive(string name)
		{
			if (Engine.sceneLoader == null) { Debug.LogError("No scene loader for " + name); return; }
			Engine.Load(() => Engine.sceneLoader(name));
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	/// <summary>Set by the host for the next frame; edges (down/up) are what changed since the frame before.</summary>
	public static class Input
	{
		static Vector3 mouse;
		static bool wantPressed, pressed, wasPressed;
		static readonly HashSet<KeyCode> wantKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

		public static bool multiTouchEnabled = true;
		public static Vector3 mousePosition { get { return mouse; } }

		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read as up here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		/// <summary>
		/// Gives 0 for every name in this stub; Unity reads the configured axis and throws for an
		/// undefined one.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }

		public static void SetMouse(Vector3 screenPosition, bool isPressed) { mouse = screenPosition; wantPressed = isPressed; }
		public static void SetKey(KeyCode key, bool down) { if (down) wantKeys.Add(key); else wantKeys.Remove(key); }

		internal static void NextFrame()
		{
			wasPressed = pressed;
			pressed = wantPressed;
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
			keys.Clear();
			keys.UnionWith(wantKeys);
		}

		internal static void Reset()
		{
			mouse = Vector3.zero;
			wantPressed = pressed = wasPressed = false;
			wantKeys.Clear(); keys.Clear(); lastKeys.Clear();
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		/// <summary>
		/// The refresh rate is fixed at 60 here; Unity reports the display's rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// Built from a hash of the machine name, not read from the device as in Unity.
			get { return ((uint)Environment.MachineName.GetHashCode()).ToString("x8"); }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Write(Convert.ToString(message), LogType.Log); }
		public static void LogWarning(object message) { Write("Warning: " + message, LogType.Warning); }
		public static void LogError(object message) { Write("Error: " + message, LogType.Error); }
		public static void LogException(Exception exception) { Write("Exception: " + exception, LogType.Exception); }

		static void Write(string text, LogType type)
		{
			Engine.output(text);
			// The callback gets the prefixed text and an empty stack trace; Unity passes the
			// message as logged, with its stack trace.
			if (Application.logCallback != null) Application.logCallback(text, string.Empty, type);
		}
	}

	/// <summary>Kept in the file PlayerPrefs.txt under persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path) {
					values = new Dictionary<string, string>();
					loadedFrom = path;
					if (File.Exists(path))
						foreach (var line in File.ReadAllLines(path)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
				} else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Drop() { values = null; loadedFrom = null; }

		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			string s; int v;
			// Every value is stored as text, so GetInt also reads an integer saved with SetString;
			// Unity keeps the types apart and returns the default for such a key.
			return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values.TryGetValue(key, out s) ? s : defaultValue;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string name, string text) { this.name = name; content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		static readonly string[] extensions = { ".xml", ".txt", ".json", ".html", ".bytes" };

		/// <summary>A text file Resources/path.* in the output folder as a TextAsset; anything else from the host.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (var ext in extensions) {
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
				}
			if (systemTypeInstance == typeof(TextAsset) || Engine.prefabLoader == null) return null;
			return Engine.prefabLoader(path, systemTypeInstance);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
