// Stand-in for the EncryptedPlayerPrefs saved-data utility: each value is kept in PlayerPrefs under
// the same key, unencrypted, because other scripts read the same keys through PlayerPrefs.
using UnityEngine;

public static class EncryptedPlayerPrefs {
	public static string[] keys;

	public static int GetInt (string key) => PlayerPrefs.GetInt(key);
	public static void SetInt (string key, int value) => PlayerPrefs.SetInt(key, value);
	public static string GetString (string key) => PlayerPrefs.GetString(key);
}
