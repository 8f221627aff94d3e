using UnityEngine;

/// <summary>
/// Persistent game root: the saved settings, the build flags, and the start of the managers that
/// need Init. It tells GameEvents.OnGameActivated how long the game was away (paused, or closed
/// since the last run).
/// </summary>
public class GameManager : Singleton<GameManager>
{
	private const string SAVE_KEY_LAST_ACTIVE = "LastActiveTime";

	public bool releaseBuild;
	public bool cheatsEnabled;

	public string BuildVersion
	{
		get { return Application.version; }
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		ScheduledDiscountManager.Instance.Init();
		Singleton<LocalNotificationManager>.Instance.Init();
		Singleton<ReferralManager>.Instance.Init();
		Singleton<SessionInfo>.Instance.Init();

		if (SaveAndLoadProxy.Instance.HasKey(SAVE_KEY_LAST_ACTIVE))
			Activated();
		SaveLastActiveTime();
	}

	/// <summary>
	/// Each setting is kept under its own key; one never saved keeps SettingsData's default.
	/// </summary>
	public SettingsData LoadSettings()
	{
		SaveAndLoadProxy save = SaveAndLoadProxy.Instance;
		SettingsData data = new SettingsData();
		data.qualityLevel = save.LoadInt("qualityLevel", data.qualityLevel);
		data.musicOn = save.LoadInt("musicOn", data.musicOn ? 1 : 0) == 1;
		data.sfxOn = save.LoadInt("sfxOn", data.sfxOn ? 1 : 0) == 1;
		data.pokerSpeed = save.LoadInt("pokerSpeed", data.pokerSpeed);
		return data;
	}

	public void SaveSettings(SettingsData data)
	{
		SaveAndLoadProxy save = SaveAndLoadProxy.Instance;
		save.SaveInt("qualityLevel", data.qualityLevel);
		save.SaveInt("musicOn", data.musicOn ? 1 : 0);
		save.SaveInt("sfxOn", data.sfxOn ? 1 : 0);
		save.SaveInt("pokerSpeed", data.pokerSpeed);
		if (GameEvents.OnSettingsUpdated != null)
			GameEvents.OnSettingsUpdated(data);
	}

	public bool Is4by3()
	{
		float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
		return Mathf.Abs(aspect - 4f / 3f) < 0.01f;
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
			SaveLastActiveTime();
		else
			Activated();
	}

	private void OnApplicationQuit()
	{
		SaveLastActiveTime();
	}

	private void Activated()
	{
		int inactive = TimeManager.Instance.RealTime - SaveAndLoadProxy.Instance.LoadInt(SAVE_KEY_LAST_ACTIVE);
		if (GameEvents.OnGameActivated != null)
			GameEvents.OnGameActivated(inactive);
	}

	private void SaveLastActiveTime()
	{
		SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_LAST_ACTIVE, TimeManager.Instance.RealTime);
	}
}
