using UnityEngine;

/// <summary>
/// The game's key/value store, kept across starts in PlayerPrefs. Load gives an empty string and
/// LoadInt the default for a key that was never saved.
/// </summary>
public class SaveAndLoadProxy : Singleton<SaveAndLoadProxy>
{
	public void Save(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public string Load(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public int LoadInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public void Delete(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
}
