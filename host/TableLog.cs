/*
 * Writes a one-line trace of a poker match to the Unity log. Listen subscribes lambdas to
 * PokerEventHandler's room events and to MatchManager.OnMatchPlayed. Each handler formats its
 * event data through the Cards, Name and Winners helpers, and Print adds the "[table]" prefix.
 * Listen must run before the match starts to catch its events, and the static _listening flag
 * makes later calls do nothing. Dealt hole cards and the turn prompt are printed only for the
 * human seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Prints each poker room event in one line, as the table would show it, and the match result.
/// </summary>
public static class TableLog
{
	static bool _listening;

	/// <summary>
	/// Values above 10 index into "JQKA" (11 gives J, 14 gives A), other values print as numbers,
	/// and the suit's enum index picks a letter from "cdhs". For example, value 12 with suit index
	/// 1 gives "Qd". A null list prints nothing.
	/// </summary>
	static string Cards(IEnumerable<CardInfo> cards) =>
		string.Join(" ", (cards ?? new CardInfo[0]).Select(c => (c.Value > 10 ? "JQKA"[c.Value - 11].ToString() : c.Value.ToString()) + "cdhs"[(int)c.Suit]));

	/// <summary>The user's seat has no name of its own at the table.</summary>
	static string Name(PokerPlayerInfo p) => p == null ? "-" : p.IsHuman ? "You" : p.Name;

	/// <summary>
	/// Each winner's amount is the pot divided evenly by the winner count. When Winners is null,
	/// the empty list yields no items, so that division is never reached.
	/// </summary>
	static string Winners(PokerPotInfo pot) =>
		string.Join(", ", (pot.Winners ?? new List<PokerHandInfo>()).Select(w => $"{Name(w.PlayerInfo)} +{pot.PotAmount / pot.Winners.Count} with {(HandValue)w.HandValue} {Cards(w.CardsForResult)}"));

	static void Print(string line) => Debug.Log("[table] " + line);

	public static void Listen()
	{
		// A second call would otherwise attach every handler again and print each event twice.
		if (_listening) return;
		_listening = true;
		PokerEventHandler.PokerRoomStartEvent += (data, memory, saved) => Print($"start: {data.TotalPlayers.Count} players, buy-in {data.buyinChips}, blinds {data.smallBlindAmount}/{data.bigBlindAmount}{(saved ? ", resumed" : "")}");
		Action<List<PokerPlayerInfo>> seated = players => Print("seated: " + string.Join(", ", players.Select(p => $"{Name(p)} (seat {p.SeatIndex}, {p.Stack})")));
		PokerEventHandler.PokerRoomAddPlayersEvent += seated;
		PokerEventHandler.PokerRoomAddPlayersToTableEvent += seated;
		PokerEventHandler.PokerRoomNewRoundEvent += data => Print($"round {data.RoundNumber}: blinds {data.smallBlindAmount}/{data.bigBlindAmount}; " + string.Join(", ", data.Players.Select(p => $"{Name(p)} {p.Stack}")));
		PokerEventHandler.PokerRoomPostBlindsEvent += (dealer, sb, bb) => Print($"dealer {Name(dealer)}, small blind {Name(sb)} {sb?.RoundBet}, big blind {Name(bb)} {bb?.RoundBet}");
		PokerEventHandler.PokerRoomDealPlayerCards += (player, cards, count) => { if (player.IsHuman) Print($"your cards: {Cards(cards)}"); };
		PokerEventHandler.PokerRoomDealTableCards += (data, cards, user) => Print($"{data.RoundState}: {Cards(data.TableCards)}");
		// The amount to call is the table's highest total bet minus the player's own total bet,
		// for example 200 - 50 = 150.
		PokerEventHandler.PokerRoomWaitingForDecisionEvent += (player, time, data, skip) => { if (player.IsHuman) Print($"your turn ({string.Join("/", player.AvailableActions)}), to call {data.CurrentHighestTotalBet - player.TotalBet}, stack {player.Stack}, {time:0}s"); };
		PokerEventHandler.PokerRoomPlayerBettingActionEvent += (player, pot, skip) => Print($"{Name(player)}: {player.LastAction} {player.LastBet} (stack {player.Stack}, pot {pot})");
		PokerEventHandler.PokerRoomDivideChipsEvent += pots => { foreach (PokerPotInfo pot in pots) Print($"pot {pot.PotAmount} to {Winners(pot)}"); };
		PokerEventHandler.PokerRoomPlayerBustedEvent += player => Print($"{Name(player)} busted, rank {player.Rank}");
		PokerEventHandler.PokerRoomEndGameEvent += (ranking, left) => Print("end: " + string.Join(", ", ranking.Select(p => $"{p.Rank}. {Name(p)} {p.Stack}")));
		MatchManager.OnMatchPlayed += (sender, result) => Debug.Log($"[match] place {result.position}, prize {result.chipsPrize}");
	}
}
