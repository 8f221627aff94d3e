/// <summary>
/// A player at the blackjack table.
/// </summary>
public class BlackjackPlayerInfo
{
	public PlayerInfo PlayerInfo;

	public BlackjackPlayerInfo(PlayerInfo playerInfo)
	{
		PlayerInfo = playerInfo;
	}
}
