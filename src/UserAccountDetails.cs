/// <summary>
/// The server's account details of the signed-in player.
/// </summary>
public class UserAccountDetails
{
	public string countryCode;
}
