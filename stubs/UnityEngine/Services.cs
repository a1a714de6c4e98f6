// Stand-in for the Unity engine (UnityEngine.dll): time, application, saved preferences, resources,
// input, screen, camera, log, sound and drawing components (they keep state, they draw and play nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float timeScale = 1;
		public static float time;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// This stub always reports Android, whatever machine it runs on. Unity reports the
		/// platform it is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return Engine.levelName; } }

		/// <summary>At the end of the frame the scene's objects are destroyed and the named scene is built.</summary>
		public static void LoadLevel(string name) { Engine.nextLevel = name; }

		/// <summary>
		/// This stub only logs the address. Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	/// <summary>Kept in a file, as on a phone: $PLAYERPREFS, else PlayerPrefs.txt in the working directory.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

		internal static void Reload() { values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] part = line.Split('\t');
					if (part.Length != 3) continue;
					string key = Unescape(part[1]), text = Unescape(part[2]);
					values[key] = part[0] == "i" ? int.Parse(text) : part[0] == "f" ? (object)float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : text;
				}
				return values;
			}
		}

		static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each set or delete here writes the whole file at once. Unity keeps changes in memory
		/// until PlayerPrefs.Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }

		static T Get<T>(string key, T def)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : def;
		}

		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class Resources
	{
		/// <summary>The prefab registered under that name, else a blank placeholder of that name (missing art).</summary>
		public static Object Load(string path)
		{
			// An unknown path gives a blank placeholder here, never null. Unity's Resources.Load
			// returns null for an unknown path.
			return Engine.Prefab(path) ?? Engine.MakePrefab(Engine.Placeholder(path));
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape = 27, Space = 32, Menu = 319 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// This stub uses a fixed 640 by 960 screen. Unity gives the real display's size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e)
		{
			string[] stack = (e.StackTrace ?? string.Empty).Split('\n');
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (stack[0].Length > 0 ? " (" + stack[0].Trim() + ")" : string.Empty));
		}
	}

	/// <summary>An orthographic pixel camera: screen point = world point minus the camera's position.</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.camera != null && go.camera.enabled) return go.camera;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x + c.x, p.y + c.y, p.z + c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x - c.x, p.y - c.y, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(p.x + c.x, p.y + c.y, c.z), Vector3.forward);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true here until Stop is called. In Unity it turns false when the clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] points = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref points, count); }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Font : Object { }
}
