using UnityEngine;

// The game's saves (unlocked worlds and levels, achievement counters): kept in PlayerPrefs and written to disk at once.
public static class SavesManager
{
	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
