// Stand-in for the Unity engine, which can't be had: application, scenes, time, input, settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get { Directory.CreateDirectory(StandIn.DataPath); return StandIn.DataPath; } }
		public static string dataPath { get { return StandIn.AppPath; } }
		/// <summary>
		/// The platform is always Android here, unlike Unity, which reports the platform the player
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) { StandIn.LoadScene(name); }
		public static void Quit() { StandIn.Quit(); }
		/// <summary>
		/// This stub only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { StandIn.Log("[OpenURL] " + url); }
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(string name) { StandIn.LoadScene(name); }
		}
	}

	public static class Time
	{
		internal static float levelStart;
		static readonly DateTime started = DateTime.Now;
		public static float time { get; private set; }
		/// <summary>
		/// Each frame counts as a fixed sixtieth of a second here, unlike Unity, where deltaTime is
		/// the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		public static float realtimeSinceStartup { get { return (float)(DateTime.Now - started).TotalSeconds; } }
		internal static void Advance() { time = StandIn.Frame / 60f; }
		internal static void Reset() { time = 0; levelStart = 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { StandIn.Log(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { StandIn.Log("[error] " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// This is a fixed size that code may assign, unlike Unity, whose read-only properties give
		/// the real screen's size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; }
	/// <summary>
	/// The level is ignored here, unlike Unity, which switches the quality settings.
	/// </summary>
	public static class QualitySettings { public static void SetQualityLevel(int level) { } }
	public static class SystemInfo { public static string deviceUniqueIdentifier { get { return StandIn.DeviceId; } } }

	/// <summary>A file of key, type and value lines in the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		/// <summary>
		/// Each set rewrites the file at once, unlike Unity, which writes changes on Save or on
		/// quitting.
		/// </summary>
		static void Set(string key, string value)
		{
			lock (typeof(PlayerPrefs))
			{
				Values[key] = value;
				File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
			}
		}
		static string Get(string key) { lock (typeof(PlayerPrefs)) { string v; return Values.TryGetValue(key, out v) ? v : null; } }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { return Get(key) ?? def; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { int v; return int.TryParse(Get(key), out v) ? v : def; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
	}

	/// <summary>Reads the placeholder folder assets/Resources of the app folder; a missing path gives null.</summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(StandIn.AppPath, "assets", "Resources"); } }
		static string FindFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
		}
		static Object Make(string file, Type t)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			if (t == typeof(Sprite)) { Texture2D tex = new Texture2D(1, 1); tex.LoadImage(File.ReadAllBytes(file)); return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)).Named(name); }
			if (t == typeof(Texture2D) || t == typeof(Texture)) { Texture2D tex = new Texture2D(1, 1); tex.LoadImage(File.ReadAllBytes(file)); tex.name = name; return tex; }
			// The clip holds no samples and its file is never read, unlike Unity, which loads the
			// sound.
			if (t == typeof(AudioClip)) return AudioClip.Create(name, 0, 1, 44100, false);
			if (t == typeof(AnimationClip)) return AnimationClip.Asset(file, name);
			if (t == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
			GameObject prefab = new GameObject(name);
			StandIn.RemoveRoot(prefab);
			// A prefab placeholder (.prefab) lists the prefab's children, one a line: its name (blank:
			// unnamed) and, after a space, the path of its sprite.
			string[] lines = file.EndsWith(".prefab") ? File.ReadAllLines(file) : new string[0];
			for (int i = 0; i < lines.Length; i++)
			{
				string[] part = lines[i].Split(new[] { ' ' }, 2);
				Transform child = prefab.transform.GetChild(i);
				if (part[0] != "") child.name = part[0];
				if (part.Length > 1) child.GetComponent<SpriteRenderer>().sprite = Load<Sprite>(part[1]);
			}
			return prefab;
		}
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static Object Load(string path, Type t)
		{
			string file = FindFile(path);
			return file == null ? null : Make(file, t);
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			List<string> files = new List<string>();
			if (Directory.Exists(dir)) files.AddRange(Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal));
			else if (FindFile(path) != null) files.Add(FindFile(path));
			return files.Select(f => (T)Make(f, typeof(T))).ToArray();
		}
	}

	public static class Random
	{
		static readonly System.Random rnd = new System.Random();
		public static int Range(int min, int max) { lock (rnd) return max <= min ? min : rnd.Next(min, max); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
}
