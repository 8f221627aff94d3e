/*
 * Enters poker spots from the world map and checks the table scene. It checks which room pieces
 * are active, the cluster colours and the ranking button. Over a played hand it checks seat
 * lights, bet labels, chip flights, the decision panel, the skip button and the last-hand rows.
 * Until advances frames until a condition holds, so the match tests wait on game state rather than
 * fixed times. Play is driven by Commands.Run calls on UI methods and by the poker events the
 * tests subscribe to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The poker table's look, and its view of a played match (seat lights, flights,
/// bet labels, the decision panel, the skip button, the ranking and the last hand's rows).
/// </summary>
public class TableTests : PokerTest
{
	void EnterSpot(string spotId)
	{
		WorldManager.Instance.GetSpot(spotId).ClickedSpot();
		// Waits up to 500 frames for the poker scene to become active, then runs one more frame in
		// it.
		for (int frame = 0; frame < 500 && Scene != SceneNames.POKER_SCENE; frame++)
			EngineLoop.Frame();
		EngineLoop.Frame();
	}

	/// <summary>
	/// Joins the names of the active direct children, skipping inactive ones. For example, a room
	/// showing only Background2 and Table3 yields "Background2 Table3".
	/// </summary>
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
		// The halo keeps the cluster's halo RGB at half alpha.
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
		// The spot's cluster is changed before entering. With CLUSTER_3, MIAMI shows Backdrop3.
		WorldManager.Instance.GetSpot(spotId).clusterId = cluster;
		EnterSpot(spotId);
		Assert.Equal(pieces, Shown(Object.FindObjectOfType<PokerRoom>().transform));
		// Only the MIAMI and LAS_VEGAS rows show the ranking button. The other two spot types also
		// show no backdrop.
		Assert.Equal(ranking, HUD.Instance.transform.Find("RankingButton").gameObject.activeSelf);
	}

	static bool Until(Func<bool> done)
	{
		// Runs up to 200000 frames and returns the final check, so callers can assert on it.
		for (int frame = 0; frame < 200000 && !done(); frame++)
			EngineLoop.Frame();
		return done();
	}

	[Fact]
	public void TableShowsAPlayedMatch()
	{
		Launch();
		EnterSpot("MIAMI");
		PokerTable table = Object.FindObjectOfType<PokerTable>();
		Assert.True(Until(() => table.pokerTween.cards.Any(c => c.activeSelf)));   // the deal
		PokerPlayerInfo user = UserTurn();
		PokerGameData data = PokerController.Instance.GetPokerGameData();
		Assert.Equal("Seats8", Shown(table.spotLights.transform));
		// Only the user's seat light is on, among the eight-seat lights.
		Assert.Equal(user.SeatIndex.ToString(), Shown(table.spotLights.seats8));
		// A bet label is shown exactly for each player with a round bet above zero. The big
		// blind's label reads 20.
		Assert.Equal(string.Join(" ", data.Players.Where(p => p.RoundBet > 0).Select(p => "Bet" + p.SeatIndex)), Shown(table.bets8[0].transform.parent));
		Assert.Equal("20", table.bets8[data.BigBlindIndex].bet.text);
		Commands.Run("call RankingMenuButton.OnClick");
		PokerRankingEntry[] entries = HUD.Instance.rankingPanel.GetComponentsInChildren<PokerRankingEntry>();
		Assert.Equal("1 2 3 4 5 6", string.Join(" ", entries.Select(e => e.playerPosition.text)));

		// The user goes all-in on each turn until a player busts: the chips fly to the pot.
		PokerPlayerInfo busted = null;
		// The ?? keeps the first busted player even if more bust later.
		PokerEventHandler.PokerRoomPlayerBustedEvent += p => busted = busted ?? p;
		DecisionInterface panel = table.decisionInterface;
		// Each pass waits for a bust or the user's panel. The loop ends as soon as someone busts.
		while (busted == null && Until(() => busted != null || panel.gameObject.activeSelf) && busted == null)
		{
			// The raise bar at 1 bets the whole stack, and whichever of the bet and call buttons
			// is shown is pressed.
			panel.raiseBar.value = 1;
			Commands.Run(panel.betButton.gameObject.activeSelf ? "call BetButton.ButtonClicked" : "call DecisionInterface.CallClicked");
			EngineLoop.Run(0.2f);
			Assert.Contains(table.pokerTween.chips, c => c.activeSelf && c.transform.localPosition != Vector3.zero);
			Assert.Equal("Allin", SoundManager.Instance.playedClips.Last());
		}

		// Rows of the players who showed down; the busted player's entry fades to half.
		EngineLoop.Run(0.4f);
		// The rows expected are those of the distinct players eligible for any pot of the last
		// showdown.
		List<PokerPlayerInfo> shown = Showdowns.Last().pots.SelectMany(p => p.EligiblePlayers).Distinct().ToList();
		Assert.Equal(shown.Count, table.lastHandResults.Count(r => r.gameObject.activeSelf));
		Assert.NotEqual("-", table.lastHandResults[0].transform.Find("chipsValueText").GetComponent<Text>().text);
		PokerRankingEntry entry = HUD.Instance.rankingPanel.GetComponentsInChildren<PokerRankingEntry>().Last();
		// The last ranking entry is the busted player's. A human is shown as a coloured YOU, and
		// the stack reads Busted.
		Assert.Equal(new[] { busted.IsHuman ? "<color=#499BDDFF>YOU</color>" : busted.Name, "Busted" }, new[] { entry.playerName.text, entry.playerStack.text });
		Assert.Equal(0.5f, entry.canvasGroup.alpha);
		NoExceptions();
	}

	static PokerPlayerInfo NextUserTurn()
	{
		// The count is taken before waiting, so only a turn added after this call is returned.
		int seen = Turns.Count;
		Until(() => Turns.Count > seen && Turns.Last().PlayerId == User);
		return Turns.Last();
	}

	[Fact]
	public void DecisionPanelOnlyOnTheUsersTurnWithBetsFromTheMinimumToTheStack()
	{
		Launch();
		EnterSpot("MIAMI");
		PokerTable table = Object.FindObjectOfType<PokerTable>();
		DecisionInterface panel = table.decisionInterface;
		List<PokerAction> sent = new List<PokerAction>();
		PokerEventHandler.PokerDecisionEvent += (id, action, chips) => { if (id == User) sent.Add(action); };
		// Tapping bet before the user's turn sends no decision.
		Commands.Run("call BetButton.ButtonClicked");
		PokerPlayerInfo user = UserTurn();
		Assert.Empty(sent);
		Assert.True(panel.gameObject.activeSelf);
		// Below the top of the bar, the button shows the raise label.
		Assert.Equal("RaiseText", Shown(panel.betButton.transform));

		// The raise bar's steps run from the least bet to the stack, which goes all-in.
		long[] steps = Enumerable.Range(0, 11).Select(i => { panel.raiseBar.value = i / 10f; return panel.chipBet; }).ToArray();
		Assert.Equal(PokerController.Instance.GetPokerGameData().MinimalBet, steps[0]);
		Assert.Equal(steps.OrderBy(s => s), steps);
		Assert.Equal(user.Stack, steps.Last());
		Assert.Equal("AllInText", Shown(panel.betButton.transform));

		// A fold closes the panel: a tap then sends nothing. The skip button fades in and skips
		// the rest of the hand, and comes again in a later hand.
		Commands.Run("call DecisionInterface.FoldClicked");
		// After the fold, this tap sends nothing, so FOLD is the only decision recorded.
		Commands.Run("call BetButton.ButtonClicked");
		Assert.Equal(new[] { PokerAction.FOLD }, sent);
		Assert.False(panel.gameObject.activeSelf);
		Commands.Run("call SkipButton.ButtonClicked");
		// A tap while the skip button is still fading in does not hide it.
		Assert.True(table.skipButton.gameObject.activeSelf);   // still fading in
		EngineLoop.Run(0.3f);
		int round = PokerController.Instance.GetPokerGameData().RoundNumber;
		// After 0.3 s a tap hides it. Within 1.6 s the round number advances by one.
		Commands.Run("call SkipButton.ButtonClicked");
		Assert.False(table.skipButton.gameObject.activeSelf);
		EngineLoop.Run(1.6f);
		Assert.Equal(round + 1, PokerController.Instance.GetPokerGameData().RoundNumber);
		NextUserTurn();
		Commands.Run("call DecisionInterface.FoldClicked");
		EngineLoop.Run(0.3f);
		// After a fold in the later hand, the skip button is fully faded in again.
		Assert.Equal(1f, table.skipButton.GetComponent<CanvasGroup>().alpha);
		NoExceptions();
	}
}
