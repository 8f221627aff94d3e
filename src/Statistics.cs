using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StatisticsData
{
	public int totalMatchesPlayed;
	public int totalMatchesWon;
	public int totalHandsPlayed;
	public int totalHandsWon;
	/// <summary>
	/// The best HandValue the user won a pot with; -1 until one.
	/// </summary>
	public int bestHandWon = -1;
	public long biggestPotWon;
	public int objectivesCompleted;
	public int blackjackHandsPlayed;
	public int blackjackHandsWon;
	public int trophyGoldCount;
	public int trophySilverCount;
	public int trophyBronzeCount;
}

/// <summary>
/// The user's record: hands from the poker table's events, matches from MatchManager. Saved after
/// each change.
/// </summary>
public class Statistics : Singleton<Statistics>
{
	private const string SAVE_KEY = "StatisticsData";

	public StatisticsData data;

	void Awake()
	{
		data = JsonUtility.FromJson<StatisticsData>(SaveAndLoadProxy.Instance.Load(SAVE_KEY)) ?? new StatisticsData();
		PokerEventHandler.PokerRoomDealPlayerCards += OnDealPlayerCards;
		PokerEventHandler.PokerRoomDivideChipsEvent += OnDivideChips;
	}

	void OnDestroy()
	{
		PokerEventHandler.PokerRoomDealPlayerCards -= OnDealPlayerCards;
		PokerEventHandler.PokerRoomDivideChipsEvent -= OnDivideChips;
	}

	private void OnDealPlayerCards(PokerPlayerInfo player, List<CardInfo> cards, int playerCount)
	{
		if (!PlayerManager.Instance.IsUser(player.PlayerId))
			return;

		data.totalHandsPlayed++;
		Save();
	}

	/// <summary>
	/// A hand counts once as won however many of its pots the user takes.
	/// </summary>
	private void OnDivideChips(List<PokerPotInfo> pots)
	{
		bool handWon = false;
		foreach (PokerPotInfo pot in pots)
		{
			PokerHandInfo hand = pot.Winners.Find(w => PlayerManager.Instance.IsUser(w.PlayerInfo.PlayerId));
			if (hand == null)
				continue;

			handWon = true;
			data.bestHandWon = Math.Max(data.bestHandWon, hand.HandValue);
			data.biggestPotWon = Math.Max(data.biggestPotWon, pot.PotAmount);
		}

		if (handWon)
		{
			data.totalHandsWon++;
			Save();
		}
	}

	/// <summary>
	/// A won match at 1st, 2nd or 3rd place also gives a gold, silver or bronze trophy.
	/// </summary>
	public void AddMatch(int position, bool won)
	{
		data.totalMatchesPlayed++;
		if (won)
		{
			data.totalMatchesWon++;
			if (position == 1)
				data.trophyGoldCount++;
			else if (position == 2)
				data.trophySilverCount++;
			else if (position == 3)
				data.trophyBronzeCount++;
		}
		Save();
	}

	public void Save()
	{
		SaveAndLoadProxy.Instance.Save(SAVE_KEY, JsonUtility.ToJson(data));
	}
}
