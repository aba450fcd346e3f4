// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): key/value settings kept in a JSON file
// (GAME_PREFS_FILE, default <persistentDataPath>/../PlayerPrefs.json), read at first use and written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly object sLock = new object();
		static Dictionary<string, JToken> sValues;
		static string sFile;

		internal static void ClearCache() { lock (sLock) { sValues = null; sFile = null; } }

		static Dictionary<string, JToken> Values
		{
			get
			{
				if (sValues != null) return sValues;
				string v = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
				sFile = string.IsNullOrEmpty(v) ? Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "PlayerPrefs.json")) : v;
				sValues = new Dictionary<string, JToken>();
				if (File.Exists(sFile))
				{
					try { sValues = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(sFile)) ?? sValues; }
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + sFile + ": " + e.Message); }
				}
				return sValues;
			}
		}

		static void Set(string key, JToken value) { lock (sLock) { Values[key] = value; Write(); } }
		static JToken Get(string key) { lock (sLock) return Values.TryGetValue(key, out JToken v) ? v : null; }
		static void Write()
		{
			string dir = Path.GetDirectoryName(sFile);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(sFile, JsonConvert.SerializeObject(sValues, Formatting.Indented));
		}

		public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
		public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
		public static void SetString(string key, string value) { Set(key, new JValue(value)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { JToken v = Get(key); return v != null && v.Type == JTokenType.Integer ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { JToken v = Get(key); return v != null && v.Type == JTokenType.Float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { JToken v = Get(key); return v != null && v.Type == JTokenType.String ? (string)v : defaultValue; }
		public static void DeleteAll() { lock (sLock) { Values.Clear(); Write(); } }
		public static void Save() { lock (sLock) { if (Values != null) Write(); } }
	}
}
