using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in the selected language, read once from Resources/Languages/&lt;language&gt;:
/// one "KEY=Text" a line ("\n" in a text is a line break). A key without a text gives the key.
/// </summary>
public static class LanguageManager
{
	public static Language SelectedLanguage = Language.English;

	private static Dictionary<string, string> _texts;

	public static string GetText(string key)
	{
		if (_texts == null)
			Load();

		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}

	public static string GetText(HandValue handValue)
	{
		return GetText(handValue.ToString());
	}

	private static void Load()
	{
		_texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + SelectedLanguage);
		foreach (string line in asset.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
				_texts[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}
}

public enum Language
{
	English
}
