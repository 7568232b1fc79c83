// Stand-in for the Unity engine: Resources (files of the app's Resources folder), PlayerPrefs (a JSON
// file under GAME_DATA), Application, Debug, text and audio assets and the AudioSource.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Assets come from files found by extension and are cached per path until Clear. Preferences
	/// live in one dictionary that is mirrored to JSON. Sounds, URLs and log calls only write lines
	/// to the runtime's writers.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public class TextAsset : Object
	{
		public string text = string.Empty;
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		/// <summary>
		/// Always false, even right after Play, unlike Unity, where it is true while a clip is
		/// playing.
		/// </summary>
		public bool isPlaying { get { return false; } }

		// Sounds are not played: each one prints "sound: <clip name>".
		public void Play()
		{
			if (clip != null && !mute)
				Runtime.Out.WriteLine("sound: " + clip.name);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				Debug.LogError("PlayOneShot was called with a null AudioClip.");
			else if (!mute)
				Runtime.Out.WriteLine("sound: " + clip.name);
		}

		public void Stop() { }
		public void Pause() { }
	}

	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void Clear() { cache.Clear(); }

		/// <summary>path.png → Texture2D, path.json → GUISkin, path.wav → AudioClip, path.txt →
		/// TextAsset, from Runtime.ResourcesFolder; null when nothing is there.</summary>
		public static Object Load(string path)
		{
			Object o;
			if (cache.TryGetValue(path, out o))
				return o;
			// A .wav file gives an empty AudioClip of length 0, while Unity loads the sound and
			// its real length.
			string file = Path.Combine(Runtime.ResourcesFolder, path);
			if (File.Exists(file + ".png"))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(file + ".png"));
				o = t;
			}
			else if (File.Exists(file + ".json"))
				o = LoadSkin(file + ".json");
			else if (File.Exists(file + ".wav"))
				o = new AudioClip();
			else if (File.Exists(file + ".txt"))
				o = new TextAsset { text = File.ReadAllText(file + ".txt") };
			else
				return null;
			o.name = path;
			cache[path] = o;
			return o;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			// Unity looks for an asset of the requested type. Here the first file in extension
			// order wins, so if a path has both a PNG and a TXT, asking for a TextAsset gives
			// null.
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		// {"customStyles":[{"name","fontSize","alignment","wordWrap","textColor":[r,g,b,a]}]}
		static GUISkin LoadSkin(string file)
		{
			GUISkin skin = new GUISkin();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				JsonElement styles;
				if (!doc.RootElement.TryGetProperty("customStyles", out styles))
					return skin;
				List<GUIStyle> list = new List<GUIStyle>();
				foreach (JsonElement e in styles.EnumerateArray())
				{
					GUIStyle s = new GUIStyle();
					JsonElement v;
					if (e.TryGetProperty("name", out v)) s.name = v.GetString();
					if (e.TryGetProperty("fontSize", out v)) s.fontSize = v.GetInt32();
					if (e.TryGetProperty("alignment", out v)) s.alignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), v.GetString());
					if (e.TryGetProperty("wordWrap", out v)) s.wordWrap = v.GetBoolean();
					if (e.TryGetProperty("fontStyle", out v)) s.fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), v.GetString());
					if (e.TryGetProperty("textColor", out v))
					{
						float[] c = new float[] { 0, 0, 0, 1 };
						int i = 0;
						foreach (JsonElement n in v.EnumerateArray())
							if (i < 4)
								c[i++] = n.GetSingle();
						s.normal.textColor = new Color(c[0], c[1], c[2], c[3]);
					}
					list.Add(s);
				}
				skin.customStyles = list.ToArray();
			}
			return skin;
		}
	}

	/// <summary>Saved in PlayerPrefs.json in Application.persistentDataPath after every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				JsonElement section;
				if (doc.RootElement.TryGetProperty("strings", out section))
					foreach (JsonProperty p in section.EnumerateObject())
						values[p.Name] = p.Value.GetString();
				if (doc.RootElement.TryGetProperty("ints", out section))
					foreach (JsonProperty p in section.EnumerateObject())
						values[p.Name] = p.Value.GetInt32();
				if (doc.RootElement.TryGetProperty("floats", out section))
					foreach (JsonProperty p in section.EnumerateObject())
						values[p.Name] = p.Value.GetSingle();
			}
		}

		public static void Save()
		{
			Dictionary<string, string> s = new Dictionary<string, string>();
			Dictionary<string, int> i = new Dictionary<string, int>();
			Dictionary<string, float> f = new Dictionary<string, float>();
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value is string) s[kv.Key] = (string)kv.Value;
				else if (kv.Value is int) i[kv.Key] = (int)kv.Value;
				else f[kv.Key] = (float)kv.Value;
			}
			string json = JsonSerializer.Serialize(new Dictionary<string, object> { { "strings", s }, { "ints", i }, { "floats", f } }, new JsonSerializerOptions { WriteIndented = true });
			File.WriteAllText(FilePath, json);
		}

		static void Set(string key, object value)
		{
			values[key] = value;
			Save();
		}

		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}
	}

	public static class Application
	{
		/// <summary>
		/// Fixed at Android whatever the host, where Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }

		/// <summary>The folder in GAME_DATA (default ./data), created when missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void OpenURL(string url) { Runtime.Out.WriteLine("open url: " + url); }

		// The run stops after the current frame.
		public static void Quit() { Runtime.QuitRequested = true; }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture); }
		public static void Log(object message) { Runtime.Log.WriteLine(Text(message)); }
		/// <summary>
		/// Warnings and errors are written exactly like Log, with no level mark, unlike Unity's
		/// console.
		/// </summary>
		public static void LogWarning(object message) { Runtime.Log.WriteLine(Text(message)); }
		public static void LogError(object message) { Runtime.Log.WriteLine(Text(message)); }
		public static void LogException(Exception exception) { Runtime.LogException(exception); }
	}
}
