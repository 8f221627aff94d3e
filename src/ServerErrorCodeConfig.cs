/// <summary>
/// Server error codes, held as strings, for friend-request results such as existing or pending
/// requests.
/// </summary>
public class ServerErrorCodeConfig {
    public const string ALREADY_FRIENDS = "100";
    public const string ALREADY_PENDING = "101";
    public const string INVALID_FRIEND_ID = "102";
    public const string ALREADY_RECEIVED_INVITE = "103";
}
