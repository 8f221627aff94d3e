using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Resume a saved match, force-end a match by the debug keys, poker speed.
/// </summary>
public class MatchSaveTests : PokerTest
{
	/// <summary>What the table shows: round, blinds, cards, and each player's seat, stack and bets.</summary>
	static string Shown(PokerGameData d) => $"{d.RoundNumber} {d.RoundState} {d.smallBlindAmount}/{d.bigBlindAmount} {d.CurrentPlayersTurn?.PlayerId} {Cards(d.TableCards)}|"
		+ string.Join("|", d.Players.Select(p => $"{p.Name} {p.SeatIndex} {p.Stack} {p.TotalBet} {p.LastAction} {Cards(p.HandCards)}"));

	static string Cards(List<CardInfo> cards) => string.Join(" ", cards.Select(c => c.Value + "" + c.Suit));

	[Fact]
	public void QuitMidHandAndContinueTheSameMatch()
	{
		Launch();
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		UserTurn();
		string table = Shown(PokerController.Instance.GetPokerGameData());

		int found = 0;
		Action onFound = () => found++;
		GameEvents.OnSaveDataFound += onFound;
		try { Restart(); }
		finally { GameEvents.OnSaveDataFound -= onFound; }
		Assert.Equal(1, found);
		Assert.Equal(SceneNames.POKER_SCENE, Scene);
		Assert.Equal("MIAMI", MatchManager.Instance.CurrentMatchInfo.spotId);
		PokerGameData data = PokerController.Instance.GetPokerGameData();
		Assert.Equal(table, Shown(data));   // held at the saved turn until the table's continue

		Turns.Clear();
		PokerEventHandler.Continue();
		EngineLoop.Run(0.1f);
		Assert.Equal(User, Turns.Single().PlayerId);
		Assert.Equal(table, Shown(data));

		Assert.NotNull(PlayToTheEnd((turn, user) => user.Stack));
		Restart();
		Assert.Equal(SceneNames.WORLD_SCENE, Scene);
		NoExceptions();
	}

	/// <summary>Key F ends the match with the user first (key D in the fade to the map settles nothing
	/// more); the spot's trophy waits across starts and a tap collects it once.</summary>
	[Fact]
	public void KeyFEndsTheMatchWithTheUserFirstAndTheFirstPrizeOnceAndATrophy()
	{
		Launch();
		long chips = PlayerManager.Instance.UserChips;
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		EngineLoop.Run(3f);
		Input.PressKey(KeyCode.F);
		EngineLoop.Frame();
		// The 3000 chips are split a third of the rest at a time.
		Assert.Equal(new long[] { 1000, 666, 444, 396, 296, 198 }, Ranking.Select(p => p.Stack + p.TotalBet));
		Assert.Equal(Enumerable.Range(1, 6), Ranking.Select(p => p.Rank));
		Assert.Equal(User, Ranking[0].PlayerId);
		Input.PressKey(KeyCode.D);
		EngineLoop.Run(5f);
		Assert.Equal(chips - 500 + 1500, PlayerManager.Instance.UserChips);
		Assert.Equal(1, Statistics.Instance.data.totalMatchesPlayed);
		Assert.Equal(SceneNames.WORLD_SCENE, Scene);

		Restart();
		int taps = 0;
		Action<Spot> tapped = s => taps++;
		MapEvents.OnClickedTrophy += tapped;
		try
		{
			Spot miami = WorldManager.Instance.GetSpot("MIAMI");
			Assert.True(miami.trophy.activeSelf);
			miami.trophy.GetComponent<Button>().onClick.Invoke();
			miami.ClickedTrophy();
			WorldManager.Instance.GetSpot("DALLAS").ClickedTrophy();
			Assert.Equal(1, taps);
			Assert.False(miami.trophy.activeSelf);
		}
		finally { MapEvents.OnClickedTrophy -= tapped; }
		Restart();
		Assert.False(WorldManager.Instance.GetSpot("MIAMI").trophy.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void KeyHStopsTheMatchAndKeyEPastThePlayerCountRanksTheUserLast()
	{
		Launch();
		long chips = PlayerManager.Instance.UserChips;
		WorldManager.Instance.GetSpot("NOTORIOUS_10").ClickedSpot();
		EngineLoop.Run(3f);
		PokerGameData data = PokerController.Instance.GetPokerGameData();
		Input.PressKey(KeyCode.H);
		EngineLoop.Run(1f);
		string table = Shown(data);
		EngineLoop.Run(60f);
		Assert.Equal(PokerState.StopEngine, data.pokerState);
		Assert.Equal(table.Split('|')[0], Shown(data).Split('|')[0]);
		Assert.Null(Ranking);

		Input.PressKey(KeyCode.E);
		EngineLoop.Run(5f);
		// Heads-up, the fourth place is the second.
		Assert.Equal(2, Ranking.Count);
		Assert.Equal(User, Ranking.Last().PlayerId);
		Assert.Equal(2, Ranking.Last().Rank);
		Assert.Equal(chips - 1000, PlayerManager.Instance.UserChips);   // the second place pays nothing
		Assert.Equal(SceneNames.WORLD_SCENE, Scene);
		NoExceptions();
	}

	[Fact]
	public void SpeedButtonCyclesSavesAndStartsTheNextMatchAtTheSavedSpeed()
	{
		Launch();
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		EngineLoop.Run(3f);
		PokerSpeedButton speed = Object.FindObjectOfType<PokerSpeedButton>();
		Assert.Equal("1x", speed.buttonText.text);
		speed.GetComponent<Button>().onClick.Invoke();
		speed.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("3x", speed.buttonText.text);
		Assert.Equal(3, GameManager.Instance.LoadSettings().pokerSpeed);

		// Quit in the match: the resumed match and a new one go at 3x, the user's 15 s in 5.
		Restart();
		speed = Object.FindObjectOfType<PokerSpeedButton>();
		Assert.Equal("3x", speed.buttonText.text);
		PokerEventHandler.Continue();
		UserTurn();
		Assert.Equal(5f, TurnTimes.Last());
		Input.PressKey(KeyCode.F);
		EngineLoop.Run(5f);
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		EngineLoop.Run(3f);
		speed = Object.FindObjectOfType<PokerSpeedButton>();
		Assert.Equal("3x", speed.buttonText.text);
		Assert.Equal(3f, PokerController.Instance.GetSpeed());

		// 3 wraps to 1; a speed saved in the settings reaches the button without a save of its own.
		speed.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("1x", speed.buttonText.text);
		Assert.Equal(1, GameManager.Instance.LoadSettings().pokerSpeed);
		GameManager.Instance.SaveSettings(new SettingsData { pokerSpeed = 2 });
		Assert.Equal("2x", speed.buttonText.text);
		Assert.Equal(2f, PokerController.Instance.GetSpeed());
		NoExceptions();
	}
}
