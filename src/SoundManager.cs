using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's clips by name: sounds when SFX is on, music clips when music is on (from the
/// saved settings, followed on GameEvents.OnSettingsUpdated). Nothing is heard here: each clip
/// that plays is logged and kept in playedClips.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public List<string> playedClips = new List<string>();

	private bool _musicOn = true;
	private bool _sfxOn = true;

	private void Awake()
	{
		OnSettingsUpdated(GameManager.Instance.LoadSettings());
		GameEvents.OnSettingsUpdated += OnSettingsUpdated;
	}

	private void OnDestroy()
	{
		GameEvents.OnSettingsUpdated -= OnSettingsUpdated;
	}

	private void OnSettingsUpdated(SettingsData data)
	{
		_musicOn = data.musicOn;
		_sfxOn = data.sfxOn;
	}

	/// <summary>
	/// Volume -1 keeps the clip's own volume; volume and pitch only shape what is heard.
	/// </summary>
	public void PlaySound(string clip, float delay = 0f, float volume = -1f, float pitch = 1f, bool loop = false)
	{
		if (!_sfxOn)
			return;

		if (delay > 0f)
			StartCoroutine(PlayLater(clip, delay, loop));
		else
			Play("sound", clip, loop);
	}

	public void PlayMusic(string clip)
	{
		if (_musicOn)
			Play("music", clip, false);
	}

	private IEnumerator PlayLater(string clip, float delay, bool loop)
	{
		yield return new WaitForSeconds(delay);
		Play("sound", clip, loop);
	}

	private void Play(string channel, string clip, bool loop)
	{
		playedClips.Add(clip);
		Debug.Log("SoundManager: " + channel + " " + clip + (loop ? " (loop)" : string.Empty));
	}
}
