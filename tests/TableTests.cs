using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Issue 7: the poker table's look, its animations and the result rows, called as the table would.
/// </summary>
public class TableTests : PokerTest
{
	void EnterSpot(string spotId)
	{
		WorldManager.Instance.GetSpot(spotId).ClickedSpot();
		for (int frame = 0; frame < 500 && Scene != SceneNames.POKER_SCENE; frame++)
			EngineLoop.Frame();
		EngineLoop.Frame();
	}

	static string Shown(Transform parent) => string.Join(" ", Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));

	[Fact]
	public void RoomLookForTheSpot()
	{
		Launch();
		EnterSpot("MIAMI");
		Assert.Equal("Background1 Table1 Backdrop1", Shown(Object.FindObjectOfType<PokerRoom>().transform));
		Assert.Equal("Miami", GameObject.Find("SpotName").GetComponent<Text>().text);

		// Colours of the spot's cluster: an object named TableColor takes the sea's.
		Image sea = GameObject.Find("TableColor").GetComponent<Image>(), table = GameObject.Find("Felt").GetComponent<Image>();
		Text halo = GameObject.Find("Halo").GetComponent<Text>();
		EngineLoop.Frame();
		ClusterManager colors = ClusterManager.Instance;
		Assert.Equal(colors.GetSeaColorOfClusterId(ClusterID.CLUSTER_1), sea.color);
		Assert.Equal(colors.GetTableColorOfClusterId(ClusterID.CLUSTER_1), table.color);
		Color c = colors.GetHaloColorOfClusterId(ClusterID.CLUSTER_1);
		Assert.Equal(new Color(c.r, c.g, c.b, 0.5f), halo.color);

		GameObject.Find("RankingButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(HUD.Instance.rankingPanel.activeSelf);
		NoExceptions();
	}

	[Theory]
	[InlineData("MIAMI", ClusterID.CLUSTER_3, "Background1 Table1 Backdrop3", true)]
	[InlineData("LAS_VEGAS", ClusterID.CLUSTER_1, "Background1 Table2 Backdrop1", true)]
	[InlineData("NOTORIOUS_10", ClusterID.CLUSTER_1, "Background2 Table3", false)]
	[InlineData("DAILY_CHALLENGE", ClusterID.CLUSTER_1, "Background3 Table4", false)]
	public void RoomPiecesAndRankingButtonPerSpotType(string spotId, ClusterID cluster, string pieces, bool ranking)
	{
		Launch();
		WorldManager.Instance.GetSpot(spotId).clusterId = cluster;
		EnterSpot(spotId);
		Assert.Equal(pieces, Shown(Object.FindObjectOfType<PokerRoom>().transform));
		Assert.Equal(ranking, HUD.Instance.transform.Find("RankingButton").gameObject.activeSelf);
	}

	[Fact]
	public void SeatLightsForEightAndFiveSeats()
	{
		Launch();
		EnterSpot("MIAMI");
		PokerSpotLights lights = Object.FindObjectOfType<PokerSpotLights>();
		lights.Init(8);
		Assert.Equal("Seats8", Shown(lights.transform));
		Assert.Equal("", Shown(lights.seats8));

		lights.ShowSpot(5);
		Transform seat = lights.seats8.Find("5");
		CanvasGroup group = seat.GetComponent<CanvasGroup>();
		EngineLoop.Run(0.1f);
		Assert.Equal("5", Shown(lights.seats8));
		Assert.InRange(group.alpha, 0.2f, 0.8f);
		Assert.InRange(seat.localScale.x, 0.85f, 0.99f);
		EngineLoop.Run(0.3f);
		Assert.Equal(1f, group.alpha);
		Assert.Equal(Vector3.one, seat.localScale);
		lights.HideAllSpots(0.2f);
		EngineLoop.Run(0.3f);
		Assert.Equal(0f, group.alpha);

		lights.Init(6);
		Assert.Equal("Seats5", Shown(lights.transform));
	}

	[Fact]
	public void ChipAndCardFlightsWithTheirCallbacksAndSounds()
	{
		Launch();
		PokerTween tween = Scenes.Tween(null);
		List<string> sounds = SoundManager.Instance.playedClips;
		List<object[]> done = new List<object[]>();

		// An all-in of 1250: one chip of 1000, two of 100 and two of 25 fly to the pot.
		tween.TweenChips(1250, Vector2.zero, new Vector2(100, 0), 0f, 0.5f, p => done.Add(p), "pot", 3, PokerAction.ALLIN);
		EngineLoop.Run(0.26f);
		RectTransform chip = tween.chips[0].GetComponent<RectTransform>();
		Assert.InRange(chip.anchoredPosition.x, 40f, 60f);
		Assert.Equal(5, chip.GetComponentsInChildren<Image>().Count(f => f.gameObject.activeSelf && f.transform != chip));
		Assert.Equal("Allin", sounds.Last());
		EngineLoop.Run(0.3f);
		Assert.False(chip.gameObject.activeSelf);
		Assert.Equal(new object[] { "pot", 3, PokerAction.ALLIN }, done.Single());

		// A bet plays one of the bet sounds; two flights at once take two chips of the pool.
		tween.TweenChips(20, Vector2.zero, Vector2.one, 0f, 0.5f);
		tween.TweenChipsOverPath(300, new[] { Vector3.zero, new Vector3(50, 50, 0), new Vector3(100, 0, 0) }, 0f, 0.5f, p => done.Add(p), "path");
		EngineLoop.Run(0.1f);
		Assert.Contains(sounds.Last(), new[] { "Bet1", "Bet2" });
		Assert.True(tween.chips.All(c => c.activeSelf));
		EngineLoop.Run(1.5f);   // the path waits 0.75 s, flies, then shrinks away
		Assert.Equal("path", done.Last().Single());
		Assert.True(tween.chips.All(c => !c.activeSelf));

		tween.TweenCard(Vector2.zero, new Vector2(0, 200), 0.2f, 0.3f, p => done.Add(p), "card");
		EngineLoop.Run(0.35f);
		Assert.InRange(tween.cards[0].GetComponent<RectTransform>().anchoredPosition.y, 60f, 140f);
		EngineLoop.Run(0.3f);
		Assert.Equal("card", done.Last().Single());
		NoExceptions();
	}

	[Fact]
	public void LastHandRowsAndRankingEntriesForTheUserAndAFriend()
	{
		Launch();
		Sprite[] faces = Enumerable.Range(0, 52).Select(i => Scenes.Art("face" + i)).ToArray();
		LastHandResult row = Scenes.Add<LastHandResult>("Row");
		Scenes.Set(row, "_rankingSpot", 2);
		foreach (string text in new[] { "_rankingSpotText", "_name", "_handRankingText", "_chipsValueText" })
			Scenes.Set(row, text, Scenes.Add<Text>(text, row.transform));
		Image avatar = Scenes.Add<Image>("Avatar", row.transform);
		Scenes.Set(row, "_avatar", avatar);
		LastHandCardImage[] cards = Enumerable.Range(0, 7).Select(i => Scenes.Add<LastHandCardImage>("Card" + i, row.transform)).ToArray();
		foreach (LastHandCardImage card in cards)
		{
			Scenes.Set(card, "_image", card.gameObject.AddComponent<Image>());
			Scenes.Set(card, "_cardFaces", faces);
		}
		Scenes.Set(row, "_handCards", cards.Take(2).ToArray());
		Scenes.Set(row, "_winningCards", cards.Skip(2).ToArray());
		string[] texts() => new[] { "_rankingSpotText", "_name", "_handRankingText", "_chipsValueText" }.Select(t => row.transform.Find(t).GetComponent<Text>().text).ToArray();
		FriendManager.Instance.GetPlayerFriendsList.Add(new PlayerItem { displayName = "Ada", avatarString = Convert.ToBase64String(new Texture2D(3, 2).EncodeToPNG()) });

		row.SetResultInfo(new LastHandResultData { playerID = 0, handCards = Cards("As Kd"), winningCards = Cards("As Ad Kd Kc 9h"), handValue = HandValue.TWO_PAIR, chipsWon = 12500 }, null);
		Assert.Equal(new[] { "<color=#EDC362>2</color>", "<color=#EDC362>YOU</color>", "Two pair", "12.5K" }, texts());
		Assert.Same(PlayerManager.Instance.UserAvatar, avatar.sprite);
		Assert.Equal("face51 face24 face51 face25 face24", string.Join(" ", cards.Take(5).Select(c => c.GetComponent<Image>().sprite.name)));

		row.SetResultInfo(new LastHandResultData { playerID = 5, playerName = "Ada", handCards = Cards("2c 3d"), winningCards = Cards("Ah Kd Qc 9s 7h"), handValue = HandValue.HIGH_CARD }, null);
		Assert.Equal(new[] { "2", "Ada", "High card", "-" }, texts());
		Assert.Equal(65, row.transform.Find("_chipsValueText").GetComponent<Text>().fontSize);
		Assert.Equal(new Rect(0, 0, 3, 2), avatar.sprite.rect);   // the friend's picture

		PokerRankingEntry entry = Scenes.Add<PokerRankingEntry>("Entry");
		entry.playerName = Scenes.Add<Text>("Name", entry.transform);
		entry.playerPosition = Scenes.Add<Text>("Position", entry.transform);
		entry.playerStack = Scenes.Add<Text>("Stack", entry.transform);
		entry.avatar = Scenes.Add<Image>("Avatar", entry.transform);
		entry.playerHighlight = Scenes.Add<Image>("Highlight", entry.transform);
		entry.SetEntry(new PokerPlayerInfo { PlayerId = 0, IsHuman = true, Stack = 15300 }, 1);
		Assert.Equal(new[] { "<color=#499BDDFF>YOU</color>", "1", "15.3K" }, new[] { entry.playerName.text, entry.playerPosition.text, entry.playerStack.text });
		Assert.True(entry.playerHighlight.gameObject.activeSelf);
		typeof(PokerRankingEntry).GetMethod("SetInactive", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entry, new object[] { new PokerPlayerInfo { PlayerId = 5, Name = "Ada" }, 4 });
		Assert.Equal(new[] { "Ada", "4", "Busted" }, new[] { entry.playerName.text, entry.playerPosition.text, entry.playerStack.text });
		Assert.False(entry.playerHighlight.gameObject.activeSelf);
		Assert.Equal(new Rect(0, 0, 3, 2), entry.avatar.sprite.rect);
		NoExceptions();
	}
}
