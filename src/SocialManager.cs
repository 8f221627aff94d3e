using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Signs the player in to the game's server as this device (authenticate, then account details,
/// then the privacy check) and to Facebook, whose picture becomes the "facebookAvatar" sprite.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
	/// <summary>
	/// Raised once the server sign-in is done and the player's privacy choice allows the backend.
	/// </summary>
	public static System.Action OnGSAuthenticated;
	public static System.Action OnAvatarLoaded;

	/// <summary>
	/// Set once the Facebook login reward was paid; the profile's login panel hides for good then.
	/// </summary>
	private const string SAVE_KEY_LOGIN_REWARD = "saveKeyReferFriend";
	private const int FACEBOOK_LOGIN_REWARD = 5000;

	private UserAccountDetails _accountDetails;

	private void Start()
	{
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
		PrivacyManager.OnPolicyAccepted += OnPolicyAccepted;
		Singleton<RequestManager>.Instance.SendAuthenticationRequest("backendAuthenticate");
		if (FB.IsLoggedIn)
		{
			LoadAvatar(false);
		}
	}

	private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		if (actionName == "backendAuthenticate")
		{
			Singleton<RequestManager>.Instance.SendAccountDetailsRequest("backendAccountDetails");
		}
		else if (actionName == "backendAccountDetails")
		{
			_accountDetails = new UserAccountDetails { countryCode = (string)args[0] };
			Singleton<PrivacyManager>.Instance.CheckSaveDataIfConsentIsNeeded(_accountDetails);
		}
	}

	private void OnPolicyAccepted()
	{
		if (HasAuthentication() && OnGSAuthenticated != null)
		{
			OnGSAuthenticated();
		}
	}

	/// <summary>
	/// True once the server sent the account details and the privacy choice allows the backend.
	/// </summary>
	public bool HasAuthentication()
	{
		return Singleton<PrivacyManager>.Instance.BackendAllowed(_accountDetails);
	}

	public void FacebookLogin()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnFacebookLogin);
	}

	public void Logout()
	{
		FB.LogOut();
	}

	public int GetFacebookLoginRewardAmount()
	{
		return FACEBOOK_LOGIN_REWARD;
	}

	/// <summary>
	/// The first successful login pays the reward; each login makes the picture the user's avatar.
	/// </summary>
	private void OnFacebookLogin(ILoginResult result)
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}
		if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SAVE_KEY_LOGIN_REWARD))
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveInt(SAVE_KEY_LOGIN_REWARD, 1);
			PlayerManager.Instance.UserChips += GetFacebookLoginRewardAmount();
		}
		LoadAvatar(true);
	}

	/// <summary>
	/// At start the picture replaces the avatar only if the user had chosen it before.
	/// </summary>
	private void LoadAvatar(bool useAsAvatar)
	{
		FB.API("me/picture?type=large", HttpMethod.GET, (IGraphResult result) =>
		{
			if (result.Texture == null)
			{
				return;
			}
			Sprite avatar = Sprite.Create(result.Texture, new Rect(0f, 0f, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
			avatar.name = PlayerManager.FACEBOOK_AVATAR_NAME;
			PlayerManager.Instance.FacebookAvatar = avatar;
			if (useAsAvatar || PlayerManager.Instance.UserInfo.AvatarName == PlayerManager.FACEBOOK_AVATAR_NAME)
			{
				PlayerManager.Instance.UserAvatar = avatar;
			}
			if (OnAvatarLoaded != null)
			{
				OnAvatarLoaded();
			}
		});
	}
}
