// Stand-in for UnityEngine.PlayerPrefs (Unity 4 engine, not available here): strings kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read at the start of the run (or at the first use).
		internal static void Load()
		{
			s_values = new Dictionary<string, string>();
			string f = FilePath;
			if (!File.Exists(f)) return;
			try
			{
				Dictionary<string, string> d = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f));
				if (d != null) s_values = d;
			}
			catch (JsonException) { }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null) Load();
				return s_values;
			}
		}

		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static void DeleteAll() { Values.Clear(); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		// Written here and at the end of the run.
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
