/*
 * Tests referral, friend codes, buddy messages, screenshot sharing, server requests, privacy
 * consent, sessions and reminders. Each test drives the game through Launch, frame runs and menu
 * calls, then reads server records, menu texts and manager state. SocialGameTest supplies the
 * shared helpers. ServerHas seeds the server's records through a state file before launch. Active
 * and Field find shown menus and read their private fields. PlayMatch plays a match from the map
 * back to the world. Expected texts are built from LanguageManager keys, so they follow the active
 * language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Facebook.Unity;
using GameServer;
using Notifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the social and objectives tests: the server's records and the menus' texts.
/// </summary>
public abstract class SocialGameTest : GameTest
{
	/// <summary>
	/// This device id is the key the server records use for this player, in referralCodes,
	/// invitees, friendRequests and pushTokens.
	/// </summary>
	protected const string Device = "local-test-device";

	/// <summary>The server stand-in with these records (JSON of Server.State), kept in a state file.</summary>
	protected void ServerHas(string records)
	{
		// Writes the JSON to a file under DataPath and points the server settings' stateFile at
		// it. It must run before Launch for the records to be seen at start.
		string file = Path.Combine(DataPath, "server-state.json");
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(file, records);
		Settings("GAME_SERVER_SETTINGS", "{\"stateFile\":\"" + file + "\"}");
	}

	/// <summary>
	/// Returns the first component of type T whose object is active in the hierarchy, or null when
	/// none is shown.
	/// </summary>
	protected static T Active<T>() where T : Component =>
		UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

	/// <summary>
	/// Reads a private instance field by reflection. The name must match a non-public field
	/// declared on the object's runtime type.
	/// </summary>
	protected static T Field<T>(object obj, string name) =>
		(T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

	/// <summary>
	/// Returns null when no MessageMenu is active, which the screenshot test uses to check that
	/// nothing was announced.
	/// </summary>
	protected static string Message() => Active<MessageMenu>()?.messageText.text;

	protected static string Text(string key) => LanguageManager.GetText(key);

	/// <summary>Taps the spot on the map, lets the match run and ends it with a debug key (F: 1st, D: 2nd, E: 4th).</summary>
	protected static void PlayMatch(string spotId, KeyCode end)
	{
		WorldManager.Instance.GetSpot(spotId).ClickedSpot();
		EngineLoop.Run(5);
		Input.PressKey(end);
		// Waits up to 2000 frames until WorldManager.Instance exists again, that is, until the
		// match has ended and the world is loaded. Then it runs 3 more seconds.
		for (int i = 0; i < 2000 && !WorldManager.Instance; i++)
			EngineLoop.Frame();
		EngineLoop.Run(3);
	}
}

/// <summary>Referral, friends, screenshot sharing, server requests, privacy, sessions, notifications.</summary>
public class SocialTests : SocialGameTest
{
	[Fact]
	public void Referral_SharesTheServersLinkAndKeepsTheCode()
	{
		Launch();
		ReferralManager.Instance.SendReferral();
		EngineLoop.Run(1);

		string code = ReferralManager.Instance.ReferralCode;
		var shared = Assert.Single(NativeShare.Shared);
		// The shared item is a tuple of title, message and link, and the link ends with the code
		// the server handed out.
		Assert.Equal((Text("RF_SHARE_TITLE"), Text("RF_SHARE_MESSAGE"), "https://invite.localhost/" + code), shared);
		Assert.Contains(code, Server.Records.inviterCodes);
		// After the relaunch the same code and link come back, so they are kept rather than
		// requested anew.
		Relaunch();
		Assert.Equal(code, ReferralManager.Instance.ReferralCode);
		Assert.Equal("https://invite.localhost/" + code, ReferralManager.Instance.ReferralLink);
	}

	[Fact]
	public void Referral_WithoutConnection_TellsTheUserAndSharesNothing()
	{
		Launch();
		// The network is switched off only after launch, so the start itself runs normally and
		// only the referral request fails.
		Settings("GAME_SERVER_SETTINGS", "{\"networkDown\":true}");
		ReferralManager.Instance.SendReferral();
		EngineLoop.Run(1);

		Assert.Equal(Text("NO_INTERNET_CONNECTION").ToUpper(), Active<MessageMenu>().titleText.text);
		Assert.Equal(Text("NO_INTERNET_CONNECTION_MESSAGE"), Message());
		Assert.Empty(NativeShare.Shared);
		// No code is stored after the failed request.
		Assert.True(string.IsNullOrEmpty(ReferralManager.Instance.ReferralCode));
	}

	/// <summary>A new user installed with a friend's code: the reward comes after a won match, and the code can't be used again.</summary>
	[Fact]
	public void InviteCode_RewardsTheNewUserAfterAWin_ThenCountsAsUsed()
	{
		ServerHas("{\"inviterCodes\":[\"FRIEND23\"]}");
		// The game is launched with only 0.1 s of frames, so the referral code is registered
		// before the game settles. The 20 s run then lets the requirement menu appear.
		Launch(0.1f);
		ReferralManager.Instance.InstalledWithReferralCode("FRIEND23");
		EngineLoop.Run(20);
		ReferFriendMenu menu = Active<ReferFriendMenu>();
		// The requirement text has its {chipsAmount} placeholder replaced by 1000 in the game's
		// short number format.
		Assert.Equal(Text("RF_REQUIREMENT").Replace("{chipsAmount}", UITools.ShortFormatNumber(1000, true)), menu.messageText.text);

		menu.OnClickButton();
		EngineLoop.Run(5);
		Assert.Equal(SceneNames.POKER_SCENE, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Input.PressKey(KeyCode.F);
		EngineLoop.Run(15);
		// The reward popup closes only through its button.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		menu = Active<ReferFriendMenu>();
		Assert.Equal(Text("RF_INVITEE_REWARD_MESSAGE").Replace("{chipsAmount}", UITools.ShortFormatNumber(1000, true)), menu.messageText.text);
		// The reward menu has no Close child, so its button is the only way out.
		Assert.Null(menu.menuPanel.Find("Close"));
		long chips = PlayerManager.Instance.UserChips;
		menu.OnClickButton();
		// Claiming pays exactly 1000 chips, adds this device to FRIEND23's invitees on the server
		// and clears the installed code.
		Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
		Assert.Contains(Device, Server.Records.invitees["FRIEND23"]);
		Assert.Null(ReferralManager.Instance.InstalledReferralCode);

		// Using the same code again shows the already-used message and leaves no installed code
		// behind.
		ReferralManager.Instance.InstalledWithReferralCode("FRIEND23");
		EngineLoop.Run(1);
		Assert.Equal(Text("RF_EXCEPTION_USED_INVITE_ALREADY"), Active<ReferFriendMenu>().messageText.text);
		Assert.Null(ReferralManager.Instance.InstalledReferralCode);
	}

	/// <summary>A friend installed with the user's code: its button pays the inviter once, and a later scene does not pay again.</summary>
	[Fact]
	public void Referral_InviterIsRewardedOncePerInvitee()
	{
		// The server already knows this device's code MYCODE12 with one invitee, which selects the
		// single-invitee reward text.
		ServerHas("{\"referralCodes\":{\"" + Device + "\":\"MYCODE12\"},\"invitees\":{\"MYCODE12\":[\"friend-device\"]}}");
		// The pref is set before Launch, so the reward menu is expected right after launch.
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Launch();
		ReferFriendMenu menu = Active<ReferFriendMenu>();
		Assert.Equal(Text("RF_INVITER_REWARD_MESSAGE_FOR_SINGLE_INVITEE").Replace("{chipsAmount}", UITools.ShortFormatNumber(1000, true)), menu.messageText.text);
		long chips = PlayerManager.Instance.UserChips;
		menu.OnClickButton();
		Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);

		// Finishing a match in 4th place and returning to the world shows no second reward menu.
		// The received count stays at 1.
		PlayMatch("MIAMI", KeyCode.E);
		Assert.Null(Active<ReferFriendMenu>());
		Assert.Equal(1, ReferralManager.Instance.ReceivedInviterRewardCount);
	}

	[Fact]
	public void AddFriendByCode_ShowsTheCodeInBlocksAndSendsTheRequest()
	{
		ServerHas("{\"friendCodes\":{\"friend-device\":\"ABCDEFGHJKLM\"}}");
		Launch();
		MenuManager.Instance.Show<AddFriendByCodeMenu>();
		var menu = Active<AddFriendByCodeMenu>();
		InputField input = Field<InputField>(menu, "m_FriendsCode");
		Button send = Field<Button>(menu, "m_SendInviteButton");

		input.text = "ABCDE";
		// The shown text groups the code in blocks of four separated by spaces. With five
		// characters, "ABCDE" shows as "ABCD E" and the send button stays off.
		Assert.Equal("ABCD E", Field<Text>(menu, "m_ShownText").text);
		Assert.False(send.interactable);
		input.text = "ABCDEFGHJKLM";
		// A full twelve-character code turns the button on.
		Assert.Equal("ABCD EFGH JKLM", Field<Text>(menu, "m_ShownText").text);
		Assert.True(send.interactable);
		send.onClick.Invoke();
		EngineLoop.Run(1);

		// Friend requests are recorded as "sender>receiver".
		Assert.Contains(Device + ">friend-device", Server.Records.friendRequests);
		Assert.Equal(Text("FRIEND_REQUEST_SENT"), Message());
		Assert.False(menu.gameObject.activeSelf);
	}

	/// <summary>The user's own code sends nothing; after three failed requests the send button stays off.</summary>
	[Fact]
	public void AddFriendByCode_RefusesOwnCode_AndStopsAfterThreeFailures()
	{
		Launch();
		MenuManager.Instance.Show<AddFriendByCodeMenu>();
		var menu = Active<AddFriendByCodeMenu>();
		// Sending the player's own code is refused with INVITE_YOURSELF, and nothing reaches the
		// server.
		Field<InputField>(menu, "m_FriendsCode").text = FriendRequestManager.Instance.PlayerFriendCode;
		menu.OnClickSend();
		EngineLoop.Run(1);
		Assert.Equal(Text("INVITE_YOURSELF"), Message());
		Assert.Empty(Server.Records.friendRequests);

		// Three unknown codes each fail with INVALID_FRIEND_ID.
		for (int i = 0; i < 3; i++)
		{
			MenuManager.Instance.Show<AddFriendByCodeMenu>();
			Field<InputField>(menu, "m_FriendsCode").text = "NOSUCHCODE" + (22 + i);
			menu.OnClickSend();
			EngineLoop.Run(1);
			Assert.Equal(Text("INVALID_FRIEND_ID"), Message());
		}
		MenuManager.Instance.Show<AddFriendByCodeMenu>();
		Field<InputField>(menu, "m_FriendsCode").text = "ABCDEFGHJKLM";
		// After those three failures, even a well-formed twelve-character code leaves the send
		// button off.
		Assert.False(Field<Button>(menu, "m_SendInviteButton").interactable);
	}

	[Fact]
	public void BuddyMessages_ListTheTipsAndMarkTheNewOnes()
	{
		Launch();
		MenuManager.Instance.Show<BuddyMessagesMenu>();
		EngineLoop.Run(2);
		var menu = Active<BuddyMessagesMenu>();
		// Before any match there are no messages, so the empty-state group is fully visible.
		Assert.Equal(1f, Field<CanvasGroup>(menu, "m_NoMessagesAvailable").alpha);
		menu.Hide();

		PlayMatch("MIAMI", KeyCode.E);
		MenuManager.Instance.Show<BuddyMessagesMenu>();
		EngineLoop.Run(2);
		menu = Active<BuddyMessagesMenu>();
		Transform content = Field<Transform>(menu, "m_ContentHolder");
		// After a match, child 1 of the list is the new-messages marker and child 2 is the first
		// message. The empty-state group is hidden.
		Assert.Same(Field<NewLine>(menu, "m_NewLine").transform, content.GetChild(1));
		Assert.True(content.GetChild(1).gameObject.activeSelf);
		Assert.Equal("(BuddyMessage) - 1", content.GetChild(2).name);
		Assert.Equal(0f, Field<CanvasGroup>(menu, "m_NoMessagesAvailable").alpha);
		menu.Hide();
		MenuManager.Instance.Show<BuddyMessagesMenu>();
		// Reopening the menu hides the marker, since the messages have been seen.
		Assert.False(Field<NewLine>(menu, "m_NewLine").gameObject.activeSelf);
	}

	[Fact]
	public void Screenshot_IsUploadedToFacebookOncePublishingIsAllowed()
	{
		Launch();
		// At the table.
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		EngineLoop.Run(5);
		ScreenShotManager.Instance.ShowPopup("My table");
		var menu = Active<ShareScreenShotMenu>();
		// The image to share is as wide as the screen.
		Assert.Equal(Screen.width, Field<Image>(menu, "m_ImageToShare").sprite.texture.width);

		// The first tap leaves the menu open and uploads nothing. Only the second tap uploads.
		menu.OnClickShare();
		EngineLoop.Run(0.1f);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Empty(FB.Photos);
		menu.OnClickShare();
		EngineLoop.Run(0.1f);

		Assert.False(menu.gameObject.activeSelf);
		var fields = Assert.Single(FB.Photos).form.fields.ToDictionary(f => f.name, f => f.value);
		Assert.Equal("My table", fields["message"]);
		// The upload form carries the caption as "message" and the image bytes as "image". The
		// image bytes are checked only by their first four bytes.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, ((byte[])fields["image"]).Take(4));
		Assert.Equal(Text("UPLOADED_TO_FACEBOOK"), Message());

		// An upload that fails (the session ended before it) is not told as uploaded.
		MenuManager.Instance.Hide("MessageMenu");
		ScreenShotManager.Instance.ShowPopup("Again");
		Active<ShareScreenShotMenu>().OnClickShare();
		// Logging out before any frame runs makes this upload fail. The photo count stays at one
		// and no message menu appears.
		FB.LogOut();
		EngineLoop.Run(0.1f);
		Assert.Single(FB.Photos);
		Assert.Null(Message());
	}

	/// <summary>RequestManager sends known actions only, and no faster than GAMESPARKS_SETTINGS' interval unless forced.</summary>
	[Fact]
	public void Requests_AreSentOnlyWhenKnownAndOutsideTheirInterval()
	{
		// The remote settings enable requests with a 60-second interval per request.
		Settings("GAME_REMOTE_SETTINGS", "{\"GAMESPARKS_SETTINGS\":{\"versions\":[{\"version\":\"default\",\"gameSparksEnabled\":true,\"intervalPerRequest\":60}]}}");
		Launch();
		var answered = new List<string>();
		RequestManager.OnRequestCompleted += (name, message, args) => answered.Add(name);

		RequestManager.Instance.SendRequest("backendGetFriendCode");
		RequestManager.Instance.SendRequest("backendLevelUp", true);
		EngineLoop.Run(1);
		// Neither send is answered within a second. The unforced backendGetFriendCode falls inside
		// the interval, and backendLevelUp is not answered even when forced.
		Assert.Empty(answered);
		RequestManager.Instance.SendRequest("backendGetFriendCode", true);
		// Once 61 s have passed the interval is over, so the unforced send goes out. Together with
		// the forced one, that makes two answers.
		EngineLoop.Run(61);
		RequestManager.Instance.SendRequest("backendGetFriendCode");
		EngineLoop.Run(1);
		Assert.Equal(new[] { "backendGetFriendCode", "backendGetFriendCode" }, answered);
	}

	[Fact]
	public void Request_PostsJsonOrGets_AndReportsTheOutcome()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		// A TcpListener on port 0 is given a free port. It is stopped at once so the HttpListener
		// can bind that port.
		string url = "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		using var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		var received = new List<string>();
		Task serving = Task.Run(() =>
		{
			// Serves exactly the three requests below, answering 404 for /missing and 200
			// otherwise.
			for (int i = 0; i < 3; i++)
			{
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// Each record is method, path with query, content type and body. An empty content
				// type and body leave two trailing spaces.
				received.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.ContentType + " " + body);
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
				context.Response.Close();
			}
		});

		var outcome = new List<string>();
		// Each tuple is a path, its data, and whether to POST.
		foreach (var (path, json, post) in new[] { ("save", "{\"chips\":500,\"name\":\"Zoë\"}", true), ("load", "id=7", false), ("missing", "", false) })
		{
			Request request = Request.Make(url + path, json, post);
			request.OnComplete += r => outcome.Add(path + " complete");
			request.OnError += r => outcome.Add(path + " error");
		}
		EngineLoop.Run(0.1f);

		Assert.True(serving.Wait(5000));
		Assert.Equal(new[] { "save complete", "load complete", "missing error" }, outcome);
		// A POST sends the data as a JSON body. A GET appends it as a query string after "?", even
		// when the data is empty, as /missing shows.
		Assert.Equal(new[] { "POST /save application/json {\"chips\":500,\"name\":\"Zoë\"}", "GET /load?id=7  ", "GET /missing?  " }, received);
		// No Request objects remain once the requests have finished.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Request>());
	}

	/// <summary>An EU user is asked for consent first; the server is used only once accepted.</summary>
	[Fact]
	public void Privacy_EuUserIsAskedForConsent_AndSignedInOnceAccepted()
	{
		// Country DE with the privacyInit test set to 1 is the case that asks for consent.
		Settings("GAME_SERVER_SETTINGS", "{\"countryCode\":\"DE\",\"abTests\":{\"privacyInit\":1}}");
		Launch();
		PersonalMessageManager personal = PersonalMessageManager.Instance;
		Assert.True(personal.personalMessageMenu.gameObject.activeSelf);
		Assert.Equal(Text("CONSENT_MESSAGE"), personal.messageText.text);
		RequestManager.Instance.SendRequest("backendGetFriendCode", true);
		EngineLoop.Run(1);
		// While consent is pending even a forced request is not sent, so no friend code arrives.
		Assert.Null(FriendRequestManager.Instance.PlayerFriendCode);

		// Accepting hides the message, records consent and lets the friend code arrive. After a
		// relaunch the question is not asked again.
		personal.OnClickRight();
		EngineLoop.Run(1);
		Assert.False(personal.personalMessageMenu.gameObject.activeSelf);
		Assert.True(PrivacyManager.Instance.ConsentGiven);
		Assert.NotNull(FriendRequestManager.Instance.PlayerFriendCode);
		Relaunch();
		Assert.False(PersonalMessageManager.Instance.personalMessageMenu.gameObject.activeSelf);
		Assert.NotNull(FriendRequestManager.Instance.PlayerFriendCode);
	}

	/// <summary>Outside the EU, or while the "privacyInit" test is off, nobody is asked and the server is used at once.</summary>
	[Theory]
	[InlineData("US", 1)]
	[InlineData("DE", 0)]
	public void Privacy_NoConsentAsked_OutsideTheEuOrWithTheTestOff(string country, int privacyInit)
	{
		// Both data rows skip the question: US with the test on, and DE with the test off.
		Settings("GAME_SERVER_SETTINGS", "{\"countryCode\":\"" + country + "\",\"abTests\":{\"privacyInit\":" + privacyInit + "}}");
		Launch();
		Assert.False(PersonalMessageManager.Instance.personalMessageMenu.gameObject.activeSelf);
		Assert.True(SocialManager.Instance.HasAuthentication());
		Assert.NotNull(FriendRequestManager.Instance.PlayerFriendCode);
	}

	[Fact]
	public void Session_CountsPlayTimeAndKeepsIt()
	{
		Launch();
		int time = SessionInfo.Instance.SessionTime, count = SessionInfo.Instance.SessionCount;
		EngineLoop.Run(10);
		// Ten seconds of frames add exactly 10 to SessionTime.
		Assert.Equal(time + 10, SessionInfo.Instance.SessionTime);
		EngineLoop.SendApplicationPause(true);
		EngineLoop.Run(1);
		EngineLoop.SendApplicationPause(false);
		// A one-second pause does not start a new session.
		Assert.Equal(count, SessionInfo.Instance.SessionCount);

		int total = SessionInfo.Instance.SessionTimeTotal;
		Relaunch();
		// After the relaunch the stored total has grown by at least 19 seconds and the session
		// count is unchanged.
		Assert.True(SessionInfo.Instance.SessionTimeTotal >= total + 19);
		Assert.Equal(count, SessionInfo.Instance.SessionCount);
	}

	/// <summary>Coming back after more than 30 minutes away starts a new session.</summary>
	[Theory]
	[InlineData(1800, false)]
	[InlineData(1801, true)]
	public void Session_NewOneAfterMoreThanHalfAnHourAway(int secondsAway, bool newSession)
	{
		Launch();
		int time = SessionInfo.Instance.SessionTime, count = SessionInfo.Instance.SessionCount;
		(int, int)? announced = null;
		SessionInfo.OnSessionCountChanged += (c, previousTime) => announced = (c, previousTime);
		// 1800 s away keeps the session, while 1801 s starts a new one. A new session resets
		// SessionTime to 0, and the event receives the new count with the previous session's time.
		GameEvents.OnGameActivated(secondsAway);

		Assert.Equal(newSession ? count + 1 : count, SessionInfo.Instance.SessionCount);
		Assert.Equal(newSession ? 0 : time, SessionInfo.Instance.SessionTime);
		Assert.Equal(newSession ? (count + 1, time) : ((int, int)?)null, announced);
		Relaunch();
		Assert.Equal(newSession ? count + 1 : count, SessionInfo.Instance.SessionCount);
	}

	/// <summary>The push token is registered after sign-in; the four come-back reminders are set on each pause and cleared on each return.</summary>
	[Fact]
	public void Reminders_AreSetOnPause_ClearedOnResume_AndSetAgain()
	{
		Launch();
		// After sign-in, the server holds the phone's push token under this device.
		Assert.Equal(Phone.PushToken, Server.Records.pushTokens[Device]);
		// Nothing is scheduled yet, so no reminder counts as active.
		Assert.DoesNotContain(Enum.GetValues<LocalNotificationType>(), LocalNotificationManager.Instance.IsNotificationActive);
		var messages = Enumerable.Range(1, 4).Select(i => Text("GET_USER_BACK_NOTIFICATION_" + i)).OrderBy(m => m);
		for (int pause = 0; pause < 2; pause++)
		{
			// Each pause schedules GET_USER_BACK_1 to 4 at 1, 3, 7 and 14 days. For example, the
			// fourth fires at now + 14 × 86400 = now + 1,209,600 s.
			int now = TimeManager.Instance.RealTime;
			EngineLoop.SendApplicationPause(true);
			EngineLoop.Run(0.1f);
			Assert.Equal(Enumerable.Range(1, 4).Select(i => "GET_USER_BACK_" + i), Phone.List.Select(n => n.id));
			Assert.Equal(new[] { 1, 3, 7, 14 }.Select(days => now + days * 86400), Phone.List.Select(n => n.fireTime));
			Assert.Equal(4, Phone.List.Select(n => n.message).Distinct().Count());
			// The first pause may lead with the notorious challenge; after that the four texts all come back.
			if (pause == 1)
				Assert.Equal(messages, Phone.List.Select(n => n.message).OrderBy(m => m));

			EngineLoop.SendApplicationPause(false);
			EngineLoop.Run(0.1f);
			// Resuming clears every scheduled reminder, and the manager no longer reports them as
			// active.
			Assert.Empty(Phone.List);
			Assert.False(LocalNotificationManager.Instance.IsNotificationActive(LocalNotificationType.GET_USER_BACK_4));
		}
	}
}
