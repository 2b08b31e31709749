// Stand-in for the Unity engine: UnityEngine.PlayerPrefs (ints and strings by key, kept in
// memory and written by Save to PlayerPrefs.json in Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		/// <summary>The values, read from the file on first use (after a reset or a new data path).</summary>
		static Dictionary<string, object> Prefs
		{
			get {
				if (s_Prefs != null) return s_Prefs;
				s_Prefs = new Dictionary<string, object>();
				string path = FilePath;
				if (!File.Exists(path)) return s_Prefs;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						s_Prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
				}
				return s_Prefs;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock) {
				object v;
				return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			lock (s_Lock) Prefs[key] = value;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }

		public static string GetString(string key) { return Get(key, ""); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			lock (s_Lock) File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		/// <summary>Forgets the values in memory; the next use reads the file again.</summary>
		internal static void Drop()
		{
			lock (s_Lock) s_Prefs = null;
		}
	}
}
