using System;
using System.Collections.Generic;
using System.Linq;

public enum PokerState { NONE, StartEngine, AddPlayers, NewRound, Blinds, DealPlayerCards, DealTableCards, Betting, DivideChips, EndRound, EndGame, StopEngine }

public enum RoundState { PreFlop, Flop, Turn, River }

/// <summary>
/// A TOURNAMENT is played until one player holds every chip; a forced end splits the chips and
/// ranks the players, which a CASH_GAME does not.
/// </summary>
public enum PokerType { TOURNAMENT, CASH_GAME }

/// <summary>
/// The whole state of a poker table, saved at every phase and resumed from it. A new game takes
/// the blinds, their rise every increaseBlindsInterval rounds, the decision time (seconds) and
/// the table size from the values below unless they are set.
/// </summary>
[Serializable]
public class PokerGameData
{
	public PokerType pokerType;
	public PokerState pokerState;
	public RoundState RoundState;
	public int tableSize = 8;
	public long buyinChips;
	public long smallBlindAmount = 10;
	public long bigBlindAmount = 20;
	public long increaseSmallBlindAmount = 10;
	public int increaseBlindsInterval = 5;
	public bool blindsIncreased;
	public float decisionTimer = 15f;

	public int RoundNumber;
	public int DealerIndex;
	public int SmallBlindIndex;
	public int BigBlindIndex;
	public long MinimalBet;
	public long CurrentHighestTotalBet;
	public long CurrentRoundHighestBet;
	public int PlayersFoldedBettingRound;
	public PokerPlayerInfo CurrentPlayersTurn;

	public List<PokerPlayerInfo> TotalPlayers = new List<PokerPlayerInfo>();
	public List<PokerPlayerInfo> Players = new List<PokerPlayerInfo>();
	public List<PokerPlayerInfo> OtherTablePlayers = new List<PokerPlayerInfo>();
	public List<PokerPlayerInfo> AddedPlayers = new List<PokerPlayerInfo>();
	public List<CardInfo> TableCards = new List<CardInfo>();
	public PokerCardData CardData;
	public List<PokerPotInfo> CurrentChipsPerPot = new List<PokerPotInfo>();

	public long CurrentTotalChipsInPot {
		get { return CurrentChipsPerPot.Sum(x => x.PotAmount); }
	}

	public void CreateNewPot() {
		CurrentChipsPerPot = new List<PokerPotInfo> { new PokerPotInfo { EligiblePlayers = new List<PokerPlayerInfo>(Players) } };
	}

	/// <summary>
	/// Rebuilds the pots from the players' total bets, which already hold the amount just added.
	/// Each all-in total closes a pot (AmountToMatch): it holds what every player put in up to that
	/// total, and only players who put in that much and did not fold can win it. Chips that no
	/// player left in the hand can win go to the pot below.
	/// </summary>
	public void AddToPot(long _amount, PokerPlayerInfo _playerInfo) {
		List<long> levels = Players.Where(x => x.AllIn).Select(x => x.TotalBet).Append(Players.Max(x => x.TotalBet)).Distinct().OrderBy(x => x).ToList();
		CurrentChipsPerPot.Clear();
		long prevLevel = 0;
		foreach (long level in levels) {
			PokerPotInfo pot = new PokerPotInfo { AmountToMatch = level };
			foreach (PokerPlayerInfo player in Players) {
				pot.PotAmount += Math.Min(player.TotalBet, level) - Math.Min(player.TotalBet, prevLevel);
				if (!player.Folded && player.TotalBet >= level) {
					pot.EligiblePlayers.Add(player);
				}
			}
			if (pot.EligiblePlayers.Count == 0 && CurrentChipsPerPot.Count > 0) {
				CurrentChipsPerPot[CurrentChipsPerPot.Count - 1].PotAmount += pot.PotAmount;
			} else {
				CurrentChipsPerPot.Add(pot);
			}
			prevLevel = level;
		}
	}
}
