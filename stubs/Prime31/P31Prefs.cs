// Stand-in for Prime31's P31Prefs (small working replacement): the values are kept in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace Prime31 {
	public static class P31Prefs {
		public static bool hasKey (string key) { return PlayerPrefs.HasKey (key); }
		public static int getInt (string key) { return PlayerPrefs.GetInt (key); }
		public static void setInt (string key, int value) { PlayerPrefs.SetInt (key, value); }
		public static float getFloat (string key) { return PlayerPrefs.GetFloat (key); }
		public static void setFloat (string key, float value) { PlayerPrefs.SetFloat (key, value); }
		public static string getString (string key) { return PlayerPrefs.GetString (key); }
		public static void setString (string key, string value) { PlayerPrefs.SetString (key, value); }

		// PlayerPrefs here lives in memory: nothing to flush
		public static void synchronize () {
		}
	}
}
