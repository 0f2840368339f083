// Stand-in for the Unity engine (UnityEngine): PlayerPrefs — kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")); } }

		static Store Prefs
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		/// <summary>Drops what is held in memory: the next call reads the file again (Host.Reset).</summary>
		internal static void Reload() { store = null; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		static void Remove(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.floats.Remove(key);
			Prefs.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Prefs.ints[key] = value;
			// Unity writes preferences to disk on Save or when the application quits, but here
			// every Set and Delete rewrites the whole file at once.
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Prefs.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Prefs.strings[key] = value;
			Save();
		}

		public static int GetInt(string key)
		{
			int v;
			return Prefs.ints.TryGetValue(key, out v) ? v : 0;
		}

		public static float GetFloat(string key)
		{
			float v;
			return Prefs.floats.TryGetValue(key, out v) ? v : 0f;
		}

		public static string GetString(string key)
		{
			string v;
			return Prefs.strings.TryGetValue(key, out v) ? v : "";
		}

		public static bool HasKey(string key)
		{
			return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}
	}
}
