/// <summary>
/// Scene name strings compared with the active scene to choose loading transitions.
/// </summary>
public class SceneNames{

	public static string WORLD_SCENE = "WorldSceneNewV3";
	public const string POKER_SCENE = "Poker";
	public const string START_SCENE = "StartScreen";
	public const string BLACKJACK_SCENE = "Blackjack";
  public const string SLOTS_SCENE = "Slots";
}
