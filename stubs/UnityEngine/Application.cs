// Stand-in for the Unity engine (UnityEngine.CoreModule and SceneManagement): Application, SceneManager, PlayerPrefs,
// Debug, Input, Cursor. Scenes load by name or build index from the registry that the host fills; PlayerPrefs is a
// dictionary that Save() writes to the host's file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static int loadedLevel { get { return Engine.CurrentSceneIndex; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, -1); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, -1); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		static string path;

		internal static void Load(string file)
		{
			values.Clear();
			path = file;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				string v = string.Join("\t", p.Skip(2));
				values[p[0]] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "float" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}

		/// <summary>Hosting: every key and value, for the host's dump.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All { get { return values.ToList(); } }

		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public static class Debug
	{
		/// <summary>A line in the scene view's gizmos: nothing is drawn here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Input
	{
		/// <summary>Hosting: the joysticks plugged in (the host's --joysticks).</summary>
		public static int JoystickCount { get; set; }
		public static string[] GetJoystickNames() { return Enumerable.Range(1, JoystickCount).Select(i => "Joystick " + i).ToArray(); }
		/// <summary>No mouse is attached to the host: no button goes down or up.</summary>
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, -1); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName, -1); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(null, sceneBuildIndex); }
	}
}
