// Holds the saved settings.
public class SettingsData
{
	public int qualityLevel;
	public bool musicOn = true;
	public bool sfxOn = true;
	/// <summary>
	/// Read back in SettingsMenu by matching a toggle named "Speed" plus this value, so it is
	/// expected to be 1, 2 or 3.
	/// </summary>
	public int pokerSpeed = 1;
}
