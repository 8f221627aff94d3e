using UnityEngine;

/// <summary>
/// Fetches the player's friend code once signed in and sends friend requests by code, both through
/// RequestManager; tells the outcome of a request with a MessageMenu.
/// </summary>
public class FriendRequestManager : Singleton<FriendRequestManager>
{
	public static System.Action OnFriendCodeRetrieved;

	/// <summary>
	/// The player's 12-character friend code; empty until the server sent it.
	/// </summary>
	public string PlayerFriendCode { get; private set; }

	/// <summary>
	/// Friend requests by code that failed this session.
	/// </summary>
	public int FailedFriendRequestsSend { get; private set; }

	private void Start()
	{
		SocialManager.OnGSAuthenticated += OnGSAuthenticated;
		RequestManager.OnRequestCompleted += OnRequestCompleted;
		RequestManager.OnRequestFailed += OnRequestFailed;
	}

	private void OnGSAuthenticated()
	{
		Singleton<RequestManager>.Instance.SendRequest("backendGetFriendCode");
	}

	public void BackendSendFriendRequestByCode(string friendCode)
	{
		Singleton<RequestManager>.Instance.SendRequest("backendAddFriendByCode", false, friendCode);
	}

	private void OnRequestCompleted(string requestName, string message, params object[] args)
	{
		if (requestName == "backendGetFriendCode")
		{
			PlayerFriendCode = (string)args[0];
			if (OnFriendCodeRetrieved != null)
			{
				OnFriendCodeRetrieved();
			}
		}
		else if (requestName == "backendAddFriendByCode")
		{
			ShowMessage("FRIEND_REQUEST_SENT");
		}
	}

	/// <summary>
	/// The server's reason is one of ServerErrorCodeConfig's codes, else the network failed.
	/// </summary>
	private void OnRequestFailed(string requestName, string message, params object[] args)
	{
		if (requestName != "backendAddFriendByCode")
		{
			return;
		}
		FailedFriendRequestsSend++;
		switch (message)
		{
		case ServerErrorCodeConfig.ALREADY_FRIENDS:
			ShowMessage("ALREADY_FRIENDS");
			break;
		case ServerErrorCodeConfig.ALREADY_PENDING:
			ShowMessage("ALREADY_PENDING");
			break;
		case ServerErrorCodeConfig.INVALID_FRIEND_ID:
			ShowMessage("INVALID_FRIEND_ID");
			break;
		case ServerErrorCodeConfig.ALREADY_RECEIVED_INVITE:
			ShowMessage("ALREADY_RECEIVED_INVITE");
			break;
		default:
			ShowMessage("NO_INTERNET_CONNECTION_MESSAGE");
			break;
		}
	}

	private void ShowMessage(string messageKey)
	{
		MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText(messageKey));
	}
}
