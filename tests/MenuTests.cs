/*
 * Drives the menus through MenuManager and the engine loop, then checks what the screen shows and,
 * after Relaunch, what was kept. Menu<T> finds a menu under MenuManager even while it is inactive,
 * and Tap fires a button's onClick listeners directly, so no pointer events are involved. Timed
 * steps such as fades, profile loading and the closing of menus are reached with EngineLoop.Run
 * for a number of seconds. A key press is followed by EngineLoop.Frame so that an Update can read
 * it. A static event is subscribed with a matching unsubscribe in finally.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menus, settings, the profile and the player's data.
/// </summary>
public class MenuTests : GameTest
{
	public MenuTests()
	{
	}

	/// <summary>
	/// The true argument includes inactive children, so a menu is found before its first Show and
	/// after Hide. The assertions on activeSelf being false rely on that.
	/// </summary>
	static T Menu<T>() where T : Component => MenuManager.Instance.GetComponentInChildren<T>(true);

	static void Tap(Component button) => Tap(button.gameObject);

	/// <summary>
	/// UnityEvent.Invoke calls the listeners whatever the button's interactable state or
	/// visibility, so a tap here goes through where a real click might not.
	/// </summary>
	static void Tap(GameObject button) => button.GetComponent<Button>().onClick.Invoke();

	[Fact]
	public void MenusOpenHideByNameAndCloseOnEscape()
	{
		// This is set before Launch so that the game starts as it would once the intro is done.
		PlayerPrefs.SetInt("IntroAnimationDone", 1);
		Launch();
		MenuManager.Instance.Hide("DecisionMenu"); // the new-avatars info, shown once the intro is done
		MenuManager.Instance.Show<MessageMenu>("UPLOADED", "Your picture is online.");
		MessageMenu message = Menu<MessageMenu>();
		Assert.True(message.gameObject.activeSelf);
		Assert.Equal("Your picture is online.", message.messageText.text);
		// One open menu is enough for IsMenuOpen. Hiding that menu by its object name turns the
		// flag back to false.
		Assert.True(MenuManager.Instance.IsMenuOpen);
		MenuManager.Instance.Hide("MessageMenu");
		Assert.False(message.gameObject.activeSelf);
		Assert.False(MenuManager.Instance.IsMenuOpen);

		// Two menus are open here. One Escape closes the decision menu and leaves the loader
		// overlay, so IsMenuOpen stays true. The Frame lets the key press be read.
		MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.RESET_PROGRESS);
		MenuManager.Instance.Show<LoaderOverlay>();
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		Assert.False(Menu<DecisionMenu>().gameObject.activeSelf);
		Assert.True(Menu<LoaderOverlay>().gameObject.activeSelf);
		Assert.True(MenuManager.Instance.IsMenuOpen);
	}

	/// <summary>A full-screen menu clips the world camera, shows the HUD's close button and fades out; a popup closes at once.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FullScreenMenusClipTheWorldAndShowTheCloseButton(bool fullScreen)
	{
		Launch();
		Camera camera = CameraControl.Instance.GetComponent<Camera>();
		// The far plane is read before any menu opens, and a popup must leave it at this value.
		float far = camera.farClipPlane;
		BaseMenu menu;
		if (fullScreen)
		{
			MenuManager.Instance.Show<SettingsMenu>();
			menu = Menu<SettingsMenu>();
		}
		else
		{
			MenuManager.Instance.Show<MessageMenu>("TITLE", "MESSAGE");
			menu = Menu<MessageMenu>();
		}
		// A full-screen menu sets the far plane to 1, and a popup leaves it as it was read.
		Assert.Equal(fullScreen ? 1f : far, camera.farClipPlane);
		Assert.Equal(fullScreen, HUD.Instance.closeButton.activeSelf);

		// After Hide, a full-screen menu stays active while it fades, and a popup is inactive at
		// once. The 0.2 s run covers the fade. The far plane is then restored to a fixed 75, not
		// to the value read before the menu opened.
		menu.Hide();
		Assert.Equal(fullScreen, menu.gameObject.activeSelf);
		EngineLoop.Run(0.2f);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(fullScreen ? 75f : far, camera.farClipPlane);
		Assert.False(HUD.Instance.closeButton.activeSelf);
	}

	[Fact]
	public void SettingsAreKeptAcrossARestart()
	{
		// On the first start, music is on and the version label begins with "v" followed by
		// Application.version.
		Launch();
		MenuManager.Instance.Show<SettingsMenu>();
		SettingsMenu settings = Menu<SettingsMenu>();
		Assert.True(settings.musicOnToggle.isOn);
		Assert.StartsWith("v" + Application.version, settings.version.text);
		// Setting isOn runs the toggles' change handlers, as a tap would. The third speed toggle
		// is chosen here.
		settings.musicOffToggle.isOn = true;
		settings.speedToggles[2].isOn = true;
		// The menu is closed through the HUD's close button, and the half second covers the fade
		// before the menu is inactive.
		Tap(HUD.Instance.closeButton);
		EngineLoop.Run(0.5f);
		Assert.False(settings.gameObject.activeSelf);

		Relaunch();
		MenuManager.Instance.Show<SettingsMenu>();
		settings = Menu<SettingsMenu>();
		Assert.False(settings.musicOnToggle.isOn);
		Assert.True(settings.musicOffToggle.isOn);
		Assert.True(settings.sfxOnToggle.isOn);
		Assert.True(settings.speedToggles[2].isOn);
		Assert.False(settings.speedToggles[0].isOn);
		// The third speed toggle, index 2, is saved as pokerSpeed 3.
		Assert.Equal(3, GameManager.Instance.LoadSettings().pokerSpeed);
	}

	[Fact]
	public void SettingsIgnoreTogglesBeforeTheFirstShow()
	{
		// Before the menu has ever been shown, MusicToggled(false) neither saves musicOn nor
		// raises MusicSettingChanged. After one Show, the same call saves it and raises the event
		// once.
		Launch();
		SettingsMenu settings = Menu<SettingsMenu>();
		int changed = 0;
		EventHandler onChanged = (sender, e) => changed++;
		// MusicSettingChanged is static, so the handler is removed in finally. Otherwise later
		// tests would keep counting into this closure.
		SettingsMenu.MusicSettingChanged += onChanged;
		try
		{
			settings.MusicToggled(false);
			Assert.True(GameManager.Instance.LoadSettings().musicOn);
			Assert.Equal(0, changed);

			MenuManager.Instance.Show<SettingsMenu>();
			settings.MusicToggled(false);
			Assert.False(GameManager.Instance.LoadSettings().musicOn);
			Assert.Equal(1, changed);
		}
		finally
		{
			SettingsMenu.MusicSettingChanged -= onChanged;
		}
	}

	[Fact]
	public void TheProfileShowsTheStatisticsAndKeepsThePickedAvatar()
	{
		Launch();
		// SocialMenu is a direct child of MenuManager, found by object name. It is shown first and
		// then the profile inside it; two seconds let the profile fill in its texts.
		MenuManager.Instance.transform.Find("SocialMenu").GetComponent<BaseMenu>().Show();
		ProfileMenuSocial profile = Menu<ProfileMenuSocial>();
		profile.Show();
		EngineLoop.Run(2f);
		// A new player shows no matches ("0/0"), no best hand ("-"), the Facebook login button and
		// the default avatar.
		Assert.Equal("0/0", profile.totalMatchesWonText.text);
		Assert.Equal("-", profile.bestHandText.text);
		Assert.True(profile.facebookLogin.activeSelf);
		Assert.Equal("avatar_player", profile.profileAvatar.sprite.name);

		// The avatar buttons are matched by object name. Array.Find gives null if none is named
		// avatar_3, and Tap would then throw.
		ProfileMenuAvatar picked = Array.Find(profile.GetComponentsInChildren<ProfileMenuAvatar>(), a => a.name == "avatar_3");
		Tap(picked);
		// Four seconds let the pick be applied before both the player's avatar and the profile's
		// picture are checked.
		EngineLoop.Run(4f);
		Assert.Equal("avatar_3", PlayerManager.Instance.UserAvatar.name);
		Assert.Equal("avatar_3", profile.profileAvatar.sprite.name);

		Relaunch();
		Assert.Equal("avatar_3", PlayerManager.Instance.UserAvatar.name);
	}

	[Fact]
	public void ThePlayersDataIsKeptAcrossARestart()
	{
		// A new player starts with 20000 chips, no tickets and the default avatar.
		Launch();
		PlayerManager players = PlayerManager.Instance;
		Assert.Equal(20000, players.UserChips);
		Assert.Equal(0, players.UserTickets);
		Assert.Equal("avatar_player", players.UserAvatar.name);
		players.UserChips += 1500;
		players.UserTickets = 7;
		players.UserReputation = 2.5f;
		players.UserAvatar = players.GetAvatarByAvatarName("avatar_5");
		// 21500 chips are shown in thousands with one decimal: 21.5K.
		Assert.Equal("21.5K", HUD.Instance.chipsText.text);

		Relaunch();
		players = PlayerManager.Instance;
		Assert.Equal(21500, players.UserChips);
		Assert.Equal(7, players.UserTickets);
		Assert.Equal(2.5f, players.UserReputation);
		Assert.Equal("avatar_5", players.UserAvatar.name);
		// Seven tickets are shown as a plain "7".
		Assert.Equal("7", HUD.Instance.ticketsText.text);
	}

	/// <summary>Reset progress from the settings: No keeps all, Yes starts over (HUD and next start); the HUD's quit button closes the menus.</summary>
	[Fact]
	public void ResetProgress_NoKeepsAll_YesStartsOver()
	{
		// 6230 chips are shown as 6.23K, so No must leave "6.23K" and "3" on the HUD.
		Launch();
		PlayerManager.Instance.UserChips = 6230;
		PlayerManager.Instance.UserTickets = 3;
		MenuManager.Instance.Show<SettingsMenu>();
		Menu<SettingsMenu>().ResetGameClicked();
		// The same DecisionMenu object serves both questions, so its Yes button is found on it
		// after No closed it the first time.
		DecisionMenu decision = Menu<DecisionMenu>();
		Assert.StartsWith("Reset your progress?", decision.titleText.text);
		Tap(decision.menuPanel.Find("No"));
		Assert.Equal(("6.23K", "3"), (HUD.Instance.chipsText.text, HUD.Instance.ticketsText.text));
		Menu<SettingsMenu>().ResetGameClicked();
		Tap(decision.menuPanel.Find("Yes"));
		// Yes resets at once to 20000 chips and no tickets, shown as 20K and 0, before any
		// restart.
		Assert.Equal(("20K", "0"), (HUD.Instance.chipsText.text, HUD.Instance.ticketsText.text));
		// The quit button sits under the HUD, and half a second lets every open menu close.
		Tap(HUD.Instance.GetComponentInChildren<QuitGameButton>());
		EngineLoop.Run(0.5f);
		Assert.False(MenuManager.Instance.IsMenuOpen);

		Relaunch();
		Assert.Equal(20000, PlayerManager.Instance.UserChips);
	}

	/// <summary>Once the intro is done, the world map tells a user with the default avatar of the new avatars, once per version.</summary>
	[Fact]
	public void NewAvatarsInfoShowsOncePerVersion()
	{
		// The first start shows no such question. The second start shows one whose title begins
		// "New avatars". The third, in the same version, does not show it.
		Launch();
		Relaunch();
		Assert.True(Menu<DecisionMenu>().gameObject.activeSelf);
		Assert.StartsWith("New avatars", Menu<DecisionMenu>().titleText.text);
		Relaunch();
		Assert.False(Menu<DecisionMenu>().gameObject.activeSelf);
	}

	/// <summary>A Facebook sign-in is kept across starts until a log-out: the picture, LOGOUT in the settings, the profile opens.</summary>
	[Fact]
	public void FacebookSignInIsKeptUntilALogOut()
	{
		// FacebookClicked signs in. After Relaunch the sign-in is still there, shown by the
		// facebookAvatar picture and the LOGOUT label in the settings.
		Launch();
		MenuManager.Instance.Show<SettingsMenu>();
		Menu<SettingsMenu>().FacebookClicked();
		Relaunch();
		Assert.Equal("facebookAvatar", PlayerManager.Instance.UserAvatar.name);
		MenuManager.Instance.Show<SettingsMenu>();
		Assert.Equal("LOGOUT", Menu<SettingsMenu>().facebookText.text);
		MenuManager.Instance.transform.Find("SocialMenu").GetComponent<BaseMenu>().Show();
		// The profile shows the Facebook picture once it has had two seconds to load.
		Menu<ProfileMenuSocial>().Show();
		EngineLoop.Run(2f);
		Assert.Equal("facebookAvatar", Menu<ProfileMenuSocial>().profileAvatar.sprite.name);

		// A second FacebookClicked, now labelled LOGOUT, signs out, and the next start stays
		// signed out.
		Menu<SettingsMenu>().FacebookClicked();
		Relaunch();
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
	}
}
