// Stand-in for the Unity engine's device and application surface: Time, Debug, Application, Screen, Input, SystemInfo, PlayerPrefs, LayerMask, GUI, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float time { get { return Engine.time; } }
		public static float realtimeSinceStartup { get { return Engine.unscaledTime; } }
		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = Math.Max(0f, value); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output("[log] " + message); }
		public static void LogWarning(object message) { Engine.Output("[warning] " + message); }
		public static void LogError(object message) { Engine.Output("[error] " + message); }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Engine.DataFolder; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The scene is replaced at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndexOf(name)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.SceneIndexOf(name)); }

		public static void Quit()
		{
			Engine.Output("[quit]");
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url) { Engine.Output("[open-url] " + url); }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static int sleepTimeout { get; set; }
	}

	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Reads nothing unless the player injects a touch or a key for the next frame.</summary>
	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>Injected by the player: a touch that lasts one frame.</summary>
		public static void InjectTouch(Vector2 position, TouchPhase phase) { touches.Add(new Touch { position = position, phase = phase }); }
		/// <summary>Injected by the player: a key released in the next frame.</summary>
		public static void InjectKeyUp(KeyCode key) { keysUp.Add(key); }

		internal static void EndFrame()
		{
			touches.Clear();
			keysUp.Clear();
		}
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>No keyboard here: the player sets text and done as a typing user would.</summary>
	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool done { get; set; }
		public bool active { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			return new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}

	public static class SystemInfo
	{
		/// <summary>A new id kept in the data folder: a fresh folder is a new device.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Engine.DataFolder, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	/// <summary>Kept in one file of the data folder, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Engine.DataFolder, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }
		static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The built-in layers, then each new name takes the next user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	/// <summary>Immediate-mode GUI: nothing is drawn; a button is pressed only when the player injects a press of its text.</summary>
	public static class GUI
	{
		static string pressed;

		/// <summary>True for the first button of the pressed text drawn this frame: one click presses one button.</summary>
		public static bool Button(Rect position, string text)
		{
			if (pressed == null || text != pressed) return false;
			pressed = null;
			return true;
		}

		/// <summary>Injected by the player: a click on the button of that text in the next frame's OnGUI.</summary>
		public static void InjectPress(string text) { pressed = text; }

		internal static void EndFrame() { pressed = null; }
	}

	/// <summary>The version kept per asset bundle URL.</summary>
	public static class Caching
	{
		internal static readonly Dictionary<string, int> versions = new Dictionary<string, int>();
		public static bool IsVersionCached(string url, int version) { return versions.TryGetValue(url, out int v) && v == version; }
		public static bool CleanCache()
		{
			versions.Clear();
			return true;
		}
	}
}
