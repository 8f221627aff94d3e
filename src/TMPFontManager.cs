using TMPro;

/// <summary>
/// Gives the TextMeshPro font of the selected language (the game ships English only, so one font).
/// </summary>
public class TMPFontManager : Singleton<TMPFontManager>
{
	public TMP_FontAsset defaultFont;

	public static TMPFontManager instance
	{
		get { return Instance; }
	}

	public TMP_FontAsset GetCurrentFont()
	{
		return defaultFont;
	}
}
