using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Launch from the start screen to the world map through the loading overlay.
/// </summary>
public class LaunchTests : GameTest
{
	public LaunchTests()
	{
	}

	/// <summary>
	/// The start screen leads to the world and the overlay closes. What the black overlay holds when
	/// the world starts to load: the intro text on the first start, a bare fade when the server asks
	/// for the short intro, the loading label and a tip once the intro was seen (whatever the server says).
	/// </summary>
	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, true)]
	public void TheStartScreenLeadsToTheWorld_WithTheIntroUntilItWasSeen(bool introSeen, bool shortIntro)
	{
		if (shortIntro)
			Settings("GAME_SERVER_SETTINGS", "{\"abTests\": {\"shortIntro\": 1}}");
		if (introSeen)
			Launch();
		bool intro = false, loading = false, tip = false;
		float black = 0f;
		Action onLoad = () =>
		{
			SceneLoader loader = SceneLoader.Instance;
			intro = loader.introText.gameObject.activeInHierarchy && loader.introText.color.a > 0.99f;
			loading = loader.loaderText.gameObject.activeInHierarchy && loader.loaderText.text == "Loading";
			tip = loader.tipText.gameObject.activeInHierarchy && loader.tipText.text.Contains("Tip:");
			black = loader.blackBackground.alpha;
		};
		SceneLoader.OnLoadScene += onLoad;
		try
		{
			if (introSeen)
				Relaunch();
			else
				Launch();
		}
		finally
		{
			SceneLoader.OnLoadScene -= onLoad;
		}

		Assert.True(black > 0.9f);
		Assert.Equal(!introSeen && !shortIntro, intro);
		Assert.Equal(introSeen, loading);
		Assert.Equal(introSeen, tip);
		Assert.Equal(SceneNames.WORLD_SCENE, SceneManager.GetActiveScene().name);
		Assert.Equal(SceneNames.START_SCENE, SceneLoader.Instance.PreviousSceneName);
		Assert.False(SceneLoader.Instance.blackBackground.gameObject.activeSelf);
		Assert.False(NotificationManager.Instance.IsLocked);
		Assert.Equal(1, PlayerPrefs.GetInt("IntroAnimationDone"));
	}

	/// <summary>TIP_9 (invite friends) only until the refer key is saved, TIP_10/11 (make friends) only without friends.</summary>
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void TipsLeaveOutWhatTheUserHasDone(bool referred, bool friends)
	{
		if (referred)
			PlayerPrefs.SetInt("saveKeyReferFriend", 1);
		if (friends)
			FriendManager.Instance.GetPlayerFriendsList.Add(new PlayerItem { displayName = "Friend" });
		Launch(1f);

		var tips = (List<string>)typeof(SceneLoader).GetField("tips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SceneLoader.Instance);
		Assert.Equal(!referred, tips.Contains("TIP_9"));
		Assert.Equal(!friends, tips.Contains("TIP_10") && tips.Contains("TIP_11"));
		Assert.Contains("TIP_8", tips);
	}

	[Fact]
	public void ANotchMovesTheCornerButtonsIntoTheSafeArea()
	{
		Screen.safeArea = new Rect(132, 63, 1656, 1017);
		Launch();

		Assert.Equal(66f, ((RectTransform)HUD.Instance.chipsButton.transform).anchoredPosition.x);
		Assert.Equal(-66f, ((RectTransform)HUD.Instance.GetComponentInChildren<ShopButton>().transform).anchoredPosition.x);
	}
}
