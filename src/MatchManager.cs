using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The match played at a spot, as set on the spot.
/// </summary>
[Serializable]
public class MatchInfo
{
	public string spotId;
	/// <summary>
	/// Players in the match, the user included; more than tableSize play at other tables.
	/// </summary>
	public int players;
	public int tableSize;
	/// <summary>
	/// Every player's starting stack, and the user's buy-in when buyinTickets is 0.
	/// </summary>
	public long buyinChips;
	public int buyinTickets;
	/// <summary>
	/// Chips paid for finishing 1st, 2nd, ...; a place past the list pays nothing.
	/// </summary>
	public long[] chipsPrizes = new long[0];
}

public class MatchResultEventArgs : EventArgs
{
	public int position;
	public long chipsPrize;
}

/// <summary>
/// Starts the match at a spot in the Poker scene and settles it at its end. Created on first use
/// and kept across scene loads.
/// </summary>
public class MatchManager : Singleton<MatchManager>
{
	public static event EventHandler<MatchResultEventArgs> OnMatchPlayed;

	public Spot CurrentSpot;

	private Action _onPokerLoaded;
	// Told once the world is loaded: what listeners show in the Poker scene would go with it.
	private MatchResultEventArgs _playedMatch;

	public MatchInfo CurrentMatchInfo
	{
		get { return CurrentSpot.matchInfo; }
	}

	void Awake()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		PokerEventHandler.PokerRoomEndGameEvent += OnEndGame;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		PokerEventHandler.PokerRoomEndGameEvent -= OnEndGame;
	}

	/// <summary>
	/// The user pays the buy-in (the tickets when the spot asks for any, else the chips), every
	/// player gets buyinChips as stack, and the match starts once the Poker scene is loaded. A buy-in
	/// the user can't pay is refused, and the out-of-tickets or out-of-chips offer tried.
	/// </summary>
	public void StartMatch(Spot spot)
	{
		MatchInfo info = spot.matchInfo;
		if (info.buyinTickets > 0 ? info.buyinTickets > PlayerManager.Instance.UserTickets : info.buyinChips > PlayerManager.Instance.UserChips)
		{
			OfferManager.Instance.TryToActivateOffer(info.buyinTickets > 0 ? OfferType.OUT_OF_TICKETS : OfferType.OUT_OF_CHIPS);
			return;
		}
		CurrentSpot = spot;
		if (info.buyinTickets > 0)
			PlayerManager.Instance.UserTickets -= info.buyinTickets;
		else
			PlayerManager.Instance.UserChips -= info.buyinChips;

		List<PokerPlayerInfo> players = PlayerManager.Instance.GetAllPlayersForMatch(spot);
		// The engine seats the first tableSize players at the user's table and the rest at other
		// tables, where the user could not play.
		PokerPlayerInfo user = players.Find(p => p.IsHuman);
		if (players.IndexOf(user) >= info.tableSize)
		{
			players.Remove(user);
			players.Insert(0, user);
		}
		players.ForEach(p => p.Stack = info.buyinChips);
		PokerGameData gameData = new PokerGameData { buyinChips = info.buyinChips, tableSize = info.tableSize };

		if (spot.spotType == SpotType.DailyChallengeSpot && DailyChallengeManager.OnChallengeStarted != null)
			DailyChallengeManager.OnChallengeStarted();

		LoadPoker(spot, () => PokerController.Instance.StartPoker(gameData, players));
	}

	/// <summary>
	/// Makes spot the current one, loads the Poker scene and calls startPoker when it is loaded.
	/// </summary>
	public void LoadPoker(Spot spot, Action startPoker)
	{
		CurrentSpot = spot;
		_onPokerLoaded = startPoker;
		SceneLoader.Instance.LoadScene(SceneNames.POKER_SCENE);
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == SceneNames.WORLD_SCENE && _playedMatch != null)
		{
			MatchResultEventArgs result = _playedMatch;
			_playedMatch = null;
			if (OnMatchPlayed != null)
				OnMatchPlayed(this, result);
		}
		if (scene.name != SceneNames.POKER_SCENE || _onPokerLoaded == null)
			return;

		Action startPoker = _onPokerLoaded;
		_onPokerLoaded = null;
		startPoker();
	}

	/// <summary>
	/// Pays the prize for the user's place, records the match, keeps the spot's best rewarded place
	/// with a trophy to collect (after OnTournamentFinished, whose listeners compare with the one
	/// before) and returns to the world, where OnMatchPlayed tells the result. A second end before
	/// the world is loaded is ignored.
	/// </summary>
	private void OnEndGame(List<PokerPlayerInfo> rankings, bool leftTable)
	{
		if (_playedMatch != null)
			return;
		int position = rankings.Find(p => PlayerManager.Instance.IsUser(p.PlayerId)).Rank;
		long prize = GetChipsPrize(CurrentSpot, position);
		bool won = CheckMatchWon(CurrentSpot, position);

		PlayerManager.Instance.UserChips += prize;
		Statistics.Instance.AddMatch(position, won);

		if (GameEvents.OnTournamentFinished != null)
			GameEvents.OnTournamentFinished(CurrentMatchInfo, rankings.Count, position);

		SpotData data = CurrentSpot.data;
		if (won && (data.finishedAtPosition == 0 || position < data.finishedAtPosition))
		{
			data.finishedAtPosition = position;
			data.trophyToCollect = true;
			CurrentSpot.SaveData();
		}

		_playedMatch = new MatchResultEventArgs { position = position, chipsPrize = prize };
		SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
	}

	public long GetChipsPrize(Spot spot, int position)
	{
		long[] prizes = spot.matchInfo.chipsPrizes;
		return position >= 1 && position <= prizes.Length ? prizes[position - 1] : 0;
	}

	/// <summary>
	/// A match is won when the place reached pays a prize.
	/// </summary>
	public bool CheckMatchWon(Spot spot, int position)
	{
		return GetChipsPrize(spot, position) > 0;
	}
}
