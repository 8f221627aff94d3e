using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Base of the poker tests: keeps the log lines and the table's events of a test, plays a table
/// and reads cards as "As Td 2c" (value 2-9 T J Q K A, suit c d h s).
/// </summary>
public abstract class PokerTest : GameTest
{
	protected readonly List<string> Log = new List<string>();
	protected static readonly List<PokerPlayerInfo> Turns = new List<PokerPlayerInfo>();
	protected static readonly List<float> TurnTimes = new List<float>();
	/// <summary>Each showdown's pots and the table's stacks right after it, by seat.</summary>
	protected static readonly List<(List<PokerPotInfo> pots, long[] stacks)> Showdowns = new List<(List<PokerPotInfo>, long[])>();
	/// <summary>The ranking of the last match end.</summary>
	protected static List<PokerPlayerInfo> Ranking;
	static PokerGameData _table;

	static PokerTest()
	{
		PokerEventHandler.PokerRoomStartEvent += (d, m, s) => _table = d;
		PokerEventHandler.PokerRoomWaitingForDecisionEvent += (p, t, d, s) => { Turns.Add(p); TurnTimes.Add(t); };
		PokerEventHandler.PokerRoomDivideChipsEvent += pots => Showdowns.Add((pots.ToList(), _table.Players.Select(p => p.Stack).ToArray()));
		PokerEventHandler.PokerRoomEndGameEvent += (ranking, left) => Ranking = ranking;
	}

	protected PokerTest()
	{
		Debug.Output = line => { Log.Add(line); Console.WriteLine(line); };
		Random.InitState(1);
		Turns.Clear();
		TurnTimes.Clear();
		Showdowns.Clear();
		Ranking = null;
	}

	protected static List<CardInfo> Cards(string cards) => cards.Split(' ').Select(c => new CardInfo { Value = "23456789TJQKA".IndexOf(c[0]) + 2, Suit = (CardSuit)"cdhs".IndexOf(c[1]) }).ToList();

	protected static int User => PlayerManager.Instance.UserInfo.PlayerId;

	protected static string Scene => SceneManager.GetActiveScene().name;

	protected void NoExceptions() => Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));

	/// <summary>A table of these stacks at the given phase of round 1 (the user at seat 0, the
	/// dealer), to be played from a deck that deals in this order.</summary>
	protected static PokerGameData Table(PokerState state, string deck, params long[] stacks)
	{
		PokerGameData data = new PokerGameData { pokerState = state, RoundNumber = 1, buyinChips = 1000, CardData = new PokerCardData { Deck = deck == null ? new List<CardInfo>() : Cards(deck) } };
		for (int i = 0; i < stacks.Length; i++)
			data.Players.Add(new PokerPlayerInfo { PlayerId = User + i, Name = "P" + i, Stack = stacks[i], SeatIndex = i, IsHuman = i == 0 });
		data.TotalPlayers = new List<PokerPlayerInfo>(data.Players);
		return data;
	}

	/// <summary>Plays on the table as a resumed match at its spot does, on an engine of its own,
	/// with the test taking every player's decisions.</summary>
	protected static PokerEngine Play(PokerGameData data)
	{
		Spot spot = new GameObject("TestSpot").AddComponent<Spot>();
		spot.matchInfo = new MatchInfo { spotId = "TEST", players = data.TotalPlayers.Count, tableSize = data.tableSize, buyinChips = data.buyinChips, chipsPrizes = new long[] { 3000, 1000 } };
		MatchManager.Instance.CurrentSpot = spot;
		PokerEngine engine = new GameObject("PokerEngine").AddComponent<PokerEngine>();
		engine.StartPoker(data, new PokerMemory());
		PokerEventHandler.Continue();
		EngineLoop.Run(0.2f);
		return engine;
	}

	/// <summary>Quits, in a match or not, and starts again on the same saved data.</summary>
	protected void Restart()
	{
		EngineLoop.SendApplicationQuit();
		EngineLoop.Reset();
		DropStaleHandlers(false);
		Turns.Clear();
		TurnTimes.Clear();
		Launch();
	}

	/// <summary>Runs the match until the user is asked to decide.</summary>
	protected static PokerPlayerInfo UserTurn()
	{
		for (int frame = 0; frame < 100000 && Turns.LastOrDefault()?.PlayerId != User; frame++)
			EngineLoop.Frame();
		return Turns.Last();
	}

	/// <summary>Plays the match in the Poker scene to its end, the user tapping BetButton with the
	/// chips that bet gives for the user's turn (numbered from 1), none letting the timer fold.</summary>
	protected MatchResultEventArgs PlayToTheEnd(Func<int, PokerPlayerInfo, long?> bet)
	{
		MatchResultEventArgs result = null;
		EventHandler<MatchResultEventArgs> played = (s, e) => result = e;
		MatchManager.OnMatchPlayed += played;
		try
		{
			int turns = 0, seen = 0;
			for (int frame = 0; frame < 500000 && result == null; frame++)
			{
				EngineLoop.Frame();
				if (Turns.Count == seen || Turns[(seen = Turns.Count) - 1].PlayerId != User)
					continue;
				long? chips = bet(++turns, Turns[seen - 1]);
				if (chips == null)
					continue;
				BetButton button = Object.FindObjectOfType<DecisionInterface>().betButton;
				button.decisionInterface.chipBet = chips.Value;
				button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			}
		}
		finally
		{
			MatchManager.OnMatchPlayed -= played;
		}
		EngineLoop.Run(5f);
		return result;
	}

	/// <summary>The decision of the player at this seat, as BetButton or a bot sends it.</summary>
	protected static void Act(int seat, PokerAction action, long chips = 0)
	{
		PokerEventHandler.PokerDecision(User + seat, action, chips);
		EngineLoop.Run(0.2f);
	}
}

/// <summary>
/// A match at a spot against computer players, and the poker rules it rests on.
/// </summary>
public class PokerTests : PokerTest
{
	[Theory]
	[InlineData("As Kd 9c 7h 5s 3d 2c", HandValue.HIGH_CARD)]
	[InlineData("As Ad 9c 7h 5s 3d 2c", HandValue.PAIR)]
	[InlineData("As Ad 9c 9h 5s 3d 2c", HandValue.TWO_PAIR)]
	[InlineData("As Ad Ac 9h 5s 3d 2c", HandValue.THREE_OF_KIND)]
	[InlineData("9s 8d 7c 6h 5s 3d 2c", HandValue.STRAIGHT)]
	[InlineData("Js 9d 5c 4h 3s Ad 2c", HandValue.STRAIGHT)]
	[InlineData("As Js 9s 7s 3s 2d 4c", HandValue.FLUSH)]
	[InlineData("As Ad Ac 9h 9s 3d 3c", HandValue.FULL_HOUSE)]
	[InlineData("As Ad Ac Ah 9s 9d 2c", HandValue.FOUR_OF_A_KIND)]
	[InlineData("9s 8s 7s 6s 5s 3d 2c", HandValue.STRAIGHT_FLUSH)]
	[InlineData("Js 5s 4s 3s 2s As Kc", HandValue.STRAIGHT_FLUSH)]
	[InlineData("As Ks Qs Js Ts 9s 2c", HandValue.ROYAL_FLUSH)]
	public void HandValueOfTheBestFiveCards(string cards, HandValue expected)
	{
		List<CardInfo> all = Cards(cards);
		Assert.Equal((int)expected, new PokerHandData().GetHandValue(all.Take(5).ToList(), all.Skip(5).ToList()).HandValue);
	}

	[Theory]
	[InlineData("Ah 9d 7c 4s 2h", "As Kd|Ac Qd", "0")]      // the kicker decides
	[InlineData("Kh Kd 7c 4s 2h", "7s 3d|4c Ad", "0")]      // the second pair before the kicker
	[InlineData("Qh Qd 3c 3s 9h", "3h Ad|Qc 2d", "1")]      // the trips of a full house first
	[InlineData("2h 3d 4c 5s 9h", "Ac Kd|6c Kh", "1")]      // the wheel is the lowest straight
	[InlineData("Ah Ad 9c 7s 5h", "Kc 2d|Ks 3c|Qs Jc", "0,1")] // a sixth card does not count: split pot
	public void WinnersOnChosenCards(string board, string hands, string winners)
	{
		List<PokerPlayerInfo> players = hands.Split('|').Select((h, i) => new PokerPlayerInfo { PlayerId = i, HandCards = Cards(h) }).ToList();
		List<PokerHandInfo> won = new PokerHandData().GetWinners(players, Cards(board), null);
		Assert.Equal(winners, string.Join(",", won.Select(w => w.PlayerInfo.PlayerId).OrderBy(x => x)));
	}

	[Fact]
	public void PotsAreCutAtEachAllInAndFoldedChipsStayInThePotBelow()
	{
		PokerGameData data = new PokerGameData();
		PokerPlayerInfo a = new PokerPlayerInfo { PlayerId = 1, TotalBet = 100, AllIn = true }, b = new PokerPlayerInfo { PlayerId = 2, TotalBet = 300, AllIn = true };
		PokerPlayerInfo c = new PokerPlayerInfo { PlayerId = 3, TotalBet = 300 }, d = new PokerPlayerInfo { PlayerId = 4, TotalBet = 50, Folded = true };
		data.Players = new List<PokerPlayerInfo> { a, b, c, d };
		data.AddToPot(0, c);
		Assert.Equal(new long[] { 350, 400 }, data.CurrentChipsPerPot.Select(p => p.PotAmount));
		Assert.Equal(new[] { a, b, c }, data.CurrentChipsPerPot[0].EligiblePlayers);
		Assert.Equal(new[] { b, c }, data.CurrentChipsPerPot[1].EligiblePlayers);

		// All who put in more than the all-in folded: their chips go to the main pot.
		b.AllIn = false;
		b.Folded = c.Folded = true;
		data.AddToPot(0, c);
		Assert.Equal(750, data.CurrentChipsPerPot.Single().PotAmount);
	}

	[Fact]
	public void AllInsMakeSidePotsAndASplitPotGivesTheOddChipAfterTheDealer()
	{
		Launch();
		// Seats: the user (dealer, 50), the small blind (folds), the big blind and seat 3 (100 each).
		// The user and the big blind tie with aces and the board's kickers; seat 3 has less.
		PokerGameData data = Table(PokerState.Blinds, "Ac 3d 7c 8d As 4c 5c 6d Ah Kd Qc Js 2h", 50, 100, 100, 100);
		data.smallBlindAmount = 5;
		data.bigBlindAmount = 10;
		Play(data);
		Act(3, PokerAction.ALLIN);
		Act(0, PokerAction.BET, 1000);   // a bet above the stack goes all-in
		Act(1, PokerAction.FOLD);
		Act(2, PokerAction.CALL);        // a call of the whole stack goes all-in
		EngineLoop.Run(1f);

		var (pots, stacks) = Showdowns.First();
		Assert.Equal(new long[] { 155, 100 }, pots.Select(p => p.PotAmount));
		Assert.Equal(new[] { 0, 2 }, pots[0].Winners.Select(w => w.PlayerInfo.SeatIndex).OrderBy(x => x));
		Assert.Equal(2, pots[1].Winners.Single().PlayerInfo.SeatIndex);
		Assert.Equal(new long[] { 77, 95, 178, 0 }, stacks);
		Assert.Equal(3, data.Players.Count);   // seat 3 busted
		NoExceptions();
	}

	[Fact]
	public void MinimumRaiseAndBetsBelowTheCallOrAboveTheStack()
	{
		Launch();
		PokerGameData data = Table(PokerState.Blinds, "2c 3d 4c 5d 6c 7d", 1000, 1000, 1000);
		Play(data);
		// After the blinds of 10/20 the user, first to act, may call, raise or fold; the least
		// raise is two big blinds.
		Assert.Equal(User, Turns.Last().PlayerId);
		Assert.Equal(new[] { PokerAction.CALL, PokerAction.RAISE, PokerAction.FOLD }, Turns.Last().AvailableActions);
		Assert.Equal(40, data.MinimalBet);

		Act(0, PokerAction.BET, 100);
		Assert.Equal(PokerAction.BET, data.Players[0].LastAction);
		Assert.Equal(180, data.MinimalBet);  // 100 plus its 80 over the big blind
		Assert.Equal(new[] { PokerAction.CALL, PokerAction.RAISE, PokerAction.FOLD }, Turns.Last().AvailableActions);

		Act(1, PokerAction.BET, 30);           // 10 + 30 is below the 100 to call: a call
		Assert.Equal(PokerAction.CALL, data.Players[1].LastAction);
		Assert.Equal(new long[] { 900, 100 }, new[] { data.Players[1].Stack, data.Players[1].TotalBet });

		Act(2, PokerAction.RAISE, 5000);       // more than the stack: all-in
		Assert.Equal(PokerAction.ALLIN, data.Players[2].LastAction);
		Assert.Equal(new long[] { 0, 1000 }, new[] { data.Players[2].Stack, data.Players[2].TotalBet });
		Assert.Equal(new[] { PokerAction.ALLIN, PokerAction.FOLD }, Turns.Last().AvailableActions);
		NoExceptions();
	}

	[Fact]
	public void BlindsRiseEveryIntervalOfRounds()
	{
		Launch();
		PokerGameData data = Table(PokerState.NewRound, null, 1000, 1000, 1000);
		data.RoundNumber = 4;
		Play(data);
		Assert.Equal(new long[] { 5, 10, 20 }, new[] { (long)data.RoundNumber, data.smallBlindAmount, data.bigBlindAmount });
		Assert.False(data.blindsIncreased);

		Act(data.CurrentPlayersTurn.SeatIndex, PokerAction.FOLD);
		Act(data.CurrentPlayersTurn.SeatIndex, PokerAction.FOLD);
		EngineLoop.Run(1f);
		// Round 6 is the first of the second interval of 5: 20/40, posted by the next blinds.
		Assert.Equal(new long[] { 6, 20, 40 }, new[] { (long)data.RoundNumber, data.smallBlindAmount, data.bigBlindAmount });
		Assert.True(data.blindsIncreased);
		Assert.Equal(60, data.Players.Sum(p => p.TotalBet));
		NoExceptions();
	}

	[Fact]
	public void SeatsOverSeveralTablesAndTheirMerge()
	{
		Launch();
		// 20 players at tables of 8: the first 8 sit here, 12 play at the other tables.
		PokerGameData data = Table(PokerState.NONE, null, Enumerable.Repeat(1000L, 20).ToArray());
		MatchManager.Instance.CurrentSpot = new GameObject("TestSpot").AddComponent<Spot>();
		MatchManager.Instance.CurrentSpot.matchInfo = new MatchInfo { spotId = "TEST", players = 20, tableSize = 8 };
		PokerEngine engine = new GameObject("PokerEngine").AddComponent<PokerEngine>();
		engine.StartPoker(data, data.TotalPlayers.ToList());
		EngineLoop.Run(0.2f);
		Assert.Equal(Enumerable.Range(0, 8), data.Players.Select(p => p.SeatIndex));
		Assert.Equal(12, data.OtherTablePlayers.Count);
		Assert.Equal(20, data.Players.Union(data.OtherTablePlayers).Count());
		Object.Destroy(engine.gameObject);
		EngineLoop.Frame();

		// Five bust here: with 3 + 8 players left the two tables have 6 each, so 3 come over to
		// the lowest free seats.
		data = Table(PokerState.EndRound, null, 1000, 0, 0, 1000, 0, 0, 0, 1000);
		for (int i = 0; i < 8; i++)
			data.OtherTablePlayers.Add(new PokerPlayerInfo { PlayerId = User + 8 + i, Name = "O" + i, Stack = 1000 });
		data.TotalPlayers.AddRange(data.OtherTablePlayers);
		Play(data);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 7 }, data.Players.Select(p => p.SeatIndex));
		Assert.Equal(new[] { 1, 2, 4 }, data.AddedPlayers.Select(p => p.SeatIndex));
		Assert.Equal(5, data.OtherTablePlayers.Count);
		Assert.Equal(11000, data.Players.Concat(data.OtherTablePlayers).Sum(p => p.Stack + p.TotalBet));
		NoExceptions();
		Object.Destroy(GameObject.Find("PokerEngine"));
		EngineLoop.Frame();

		// Two bust here and two short stacks are left at the other tables (eight in all, one table):
		// their round takes both, one of them busts there, and everyone is in the ranking of the end,
		// all-ins played to it.
		data = Table(PokerState.EndRound, null, 1000, 1000, 1000, 1000, 1000, 1000, 0, 0);
		data.OtherTablePlayers.Add(new PokerPlayerInfo { PlayerId = User + 8, Name = "O0", Stack = 10 });
		data.OtherTablePlayers.Add(new PokerPlayerInfo { PlayerId = User + 9, Name = "O1", Stack = 10 });
		data.TotalPlayers.AddRange(data.OtherTablePlayers);
		Play(data);
		for (int i = 0; i < 400 && Ranking == null; i++)
		{
			int seen = Turns.Count;
			EngineLoop.Run(0.5f);
			if (Turns.Count > seen)
				PokerEventHandler.PokerDecision(Turns.Last().PlayerId, PokerAction.ALLIN, 0);
		}
		Assert.Equal(10, Ranking.Count);
		NoExceptions();
	}

	[Fact]
	public void BotsChooseOnlyAvailableActions()
	{
		new GameObject("Bots").AddComponent<BotsManager>();
		List<(PokerAction action, long chips)> decisions = new List<(PokerAction, long)>();
		Action<int, PokerAction, long> record = (id, action, chips) => decisions.Add((action, chips));
		PokerEventHandler.PokerDecisionEvent += record;
		try
		{
			PokerGameData data = new PokerGameData { TableCards = Cards("Ah Ad 7c"), MinimalBet = 40, CurrentChipsPerPot = { new PokerPotInfo { PotAmount = 300 } } };
			var situations = new[] {
				(stack: 1000L, toCall: 0L, actions: new[] { PokerAction.CHECK, PokerAction.BET, PokerAction.FOLD }),
				(stack: 1000L, toCall: 100L, actions: new[] { PokerAction.CALL, PokerAction.RAISE, PokerAction.FOLD }),
				(stack: 500L, toCall: 2000L, actions: new[] { PokerAction.ALLIN, PokerAction.FOLD }) };
			foreach (PlayerTypes type in new[] { PlayerTypes.loose_a, PlayerTypes.loose_p, PlayerTypes.thight_a, PlayerTypes.thight_p })
				foreach (var s in situations)
					foreach (string hand in new[] { "As Ac", "3d 2s", "Kh 9c" })
						for (int seed = 0; seed < 5; seed++)
						{
							Random.InitState(seed);
							data.CurrentHighestTotalBet = s.toCall;
							PokerPlayerInfo bot = new PokerPlayerInfo { PlayerId = 7, PlayerType = type, Stack = s.stack, HandCards = Cards(hand), AvailableActions = s.actions.ToList() };
							decisions.Clear();
							PokerEventHandler.WaitingForDecision(bot, 15f, data, true);
							EngineLoop.Run(0.1f);
							var (action, chips) = decisions.Single();
							Assert.Contains(action, s.actions);
							if (action == PokerAction.BET || action == PokerAction.RAISE)
								Assert.True(chips >= data.MinimalBet);
							if (hand == "As Ac")   // three aces never fold
								Assert.NotEqual(PokerAction.FOLD, action);
						}
		}
		finally
		{
			PokerEventHandler.PokerDecisionEvent -= record;
		}
	}

	[Fact]
	public void MatchAtASpotFromTheTapToThePrize()
	{
		Launch();
		long chips = PlayerManager.Instance.UserChips;
		Spot spot = WorldManager.Instance.GetSpot("MIAMI");
		spot.ClickedSpot();
		Assert.Equal(chips - 500, PlayerManager.Instance.UserChips);
		EngineLoop.Run(3f);
		Assert.Equal(SceneNames.POKER_SCENE, Scene);
		Assert.Same(spot, MatchManager.Instance.CurrentSpot);
		PokerGameData data = PokerController.Instance.GetPokerGameData();
		Assert.Equal(6, data.Players.Count);
		Assert.Equal(3000, data.Players.Sum(p => p.Stack + p.TotalBet));

		// The user calls, lets the timer fold, bets the least raise, then goes all-in.
		int turns = 0;
		MatchResultEventArgs result = PlayToTheEnd((turn, user) =>
		{
			turns = turn;
			if (turn != 2)
				return turn == 1 ? 0 : turn == 3 ? data.MinimalBet : user.Stack;
			EngineLoop.Run(15.2f);
			Assert.Equal(PokerAction.FOLD, PokerController.Instance.GetPokerMemory().Actions.Last(a => a.PlayerId == User).Action);
			return null;
		});

		Assert.NotNull(result);
		Assert.True(turns >= 3);
		Assert.Equal(MatchManager.Instance.GetChipsPrize(spot, result.position), result.chipsPrize);
		Assert.Equal(chips - 500 + result.chipsPrize, PlayerManager.Instance.UserChips);
		Assert.Equal(1, Statistics.Instance.data.totalMatchesPlayed);
		Assert.Equal(SceneNames.WORLD_SCENE, Scene);
		NoExceptions();
	}

	[Fact]
	public void EntryWithoutTheBuyInIsRefusedAndMorePlayersThanSeatsSeatTheUser()
	{
		Launch();
		PlayerManager.Instance.UserChips = 100;
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		WorldManager.Instance.GetSpot("NEW_YORK").ClickedSpot();
		EngineLoop.Run(3f);
		Assert.Equal(SceneNames.WORLD_SCENE, Scene);
		Assert.Equal((100, 0), (PlayerManager.Instance.UserChips, PlayerManager.Instance.UserTickets));
		Assert.True(OfferManager.Instance.HasActiveOfferWithType(OfferType.OUT_OF_CHIPS) && OfferManager.Instance.HasActiveOfferWithType(OfferType.OUT_OF_TICKETS));

		PlayerManager.Instance.UserChips = 1000;
		Random.InitState(2);
		WorldManager.Instance.GetSpot("DALLAS").ClickedSpot();
		EngineLoop.Run(3f);
		PokerGameData data = PokerController.Instance.GetPokerGameData();
		Assert.Contains(data.Players, p => p.IsHuman);
		Assert.Equal(new[] { 8, 12 }, new[] { data.Players.Count, data.OtherTablePlayers.Count });
		NoExceptions();
	}
}
