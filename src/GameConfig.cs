/// <summary>
/// Fixed values of the game's configuration.
/// </summary>
public static class GameConfig
{
	public const string PRIVACY_POLICY_URL = "https://localhost/privacy-policy";
}
