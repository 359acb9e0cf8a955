// Stand-in for the Unity 4 engine: Application, Time, Input, Debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>Loads the scene at the end of this frame.</summary>
		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return EngineHost.RequestLoad(name);
		}

		public static void Quit()
		{
			EngineHost.RequestQuit();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	/// <summary>A fixed frame time of 1/30 s.</summary>
	public sealed class Time
	{
		public static float deltaTime { get { return 1f / 30f; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>Mouse button 0, keys and the horizontal axis, as the host sets them each frame.</summary>
	public sealed class Input
	{
		internal static bool buttonHeld;
		internal static List<KeyCode> keysPressed = new List<KeyCode>();
		private static bool _buttonNow;
		private static bool _buttonBefore;
		private static List<KeyCode> _keysDown = new List<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		internal static void Reset()
		{
			buttonHeld = _buttonNow = _buttonBefore = false;
			keysPressed.Clear();
			_keysDown.Clear();
			mousePosition = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			_buttonBefore = _buttonNow;
			_buttonNow = buttonHeld;
			_keysDown = new List<KeyCode>(keysPressed);
			keysPressed.Clear();
		}

		public static bool GetMouseButton(int button) { return button == 0 && _buttonNow; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _buttonNow && !_buttonBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !_buttonNow && _buttonBefore; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		/// <summary>"Horizontal" follows the arrow keys pressed this frame.</summary>
		public static float GetAxis(string axisName)
		{
			if (axisName != "Horizontal")
				return 0f;
			return (_keysDown.Contains(KeyCode.RightArrow) ? 1f : 0f) - (_keysDown.Contains(KeyCode.LeftArrow) ? 1f : 0f);
		}
	}

	/// <summary>Log output goes to standard error, so standard output stays the screen.</summary>
	public sealed class Debug
	{
		public static void Log(object message) { EngineHost.log.WriteLine(message); }
		public static void LogWarning(object message) { EngineHost.log.WriteLine("Warning: " + message); }
		public static void LogError(object message) { EngineHost.log.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in memory and written to the file named by the setting POP_PREFS, when set.</summary>
	public sealed class PlayerPrefs
	{
		private static Dictionary<string, object> _values;

		private static Dictionary<string, object> values
		{
			get
			{
				if (_values == null)
					Load();
				return _values;
			}
		}

		private static string path { get { return Environment.GetEnvironmentVariable("POP_PREFS"); } }

		internal static void Unload()
		{
			_values = null;
		}

		private static void Load()
		{
			_values = new Dictionary<string, object>();
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
				return;
			foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
			{
				if (p.Value.ValueKind == JsonValueKind.String)
					_values[p.Name] = p.Value.GetString();
				else
					_values[p.Name] = p.Value.GetInt32();
			}
		}

		public static void Save()
		{
			if (!string.IsNullOrEmpty(path))
				File.WriteAllText(path, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}
	}

	/// <summary>Reads src/Resources (copied beside the program) by path without extension.</summary>
	public sealed class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string root = EngineHost.resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			string folder = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				string name = Path.GetFileName(path);
				if (typeof(T) == typeof(TextAsset))
					return new TextAsset(name, File.ReadAllText(file)) as T;
				if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite))
				{
					Texture2D texture = WWW.DecodeSize(File.ReadAllBytes(file));
					texture.name = name;
					if (typeof(T) == typeof(Texture2D))
						return texture as T;
					Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					sprite.name = name;
					return sprite as T;
				}
			}
			return null;
		}
	}
}
