using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The table's view of a match: listens to the poker room events and shows them with the table's
/// parts: the seat lights, the chip and card flights, each seat's bet label (bets8 or bets5, by
/// seat index, as the seat lights choose their layout; a label also marks where its seat's chips
/// and cards fly), the user's decision panel, the skip button, the ranking entries and the rows of
/// the last hand. While a round is skipped no chips fly.
/// </summary>
public class PokerTable : MonoBehaviour
{
	public PokerSpotLights spotLights;
	public PokerTween pokerTween;
	public DecisionInterface decisionInterface;
	public SkipButton skipButton;
	public RectTransform pot;
	public BetImage[] bets8;
	public BetImage[] bets5;
	public PokerRankingEntry rankingEntryPrefab;
	public Transform rankingList;
	public LastHandResult[] lastHandResults;

	private BetImage[] mBets;
	private PokerGameData mGameData;
	private List<PokerRankingEntry> mRankingEntries = new List<PokerRankingEntry>();

	void Awake()
	{
		PokerEventHandler.PokerRoomStartEvent += OnStart;
		PokerEventHandler.PokerRoomNewRoundEvent += OnNewRound;
		PokerEventHandler.PokerRoomDealPlayerCards += OnDealPlayerCards;
		PokerEventHandler.PokerRoomDealTableCards += OnDealTableCards;
		PokerEventHandler.PokerRoomWaitingForDecisionEvent += OnWaitingForDecision;
		PokerEventHandler.PokerRoomPlayerBettingActionEvent += OnBettingAction;
		PokerEventHandler.PokerRoomDivideChipsEvent += OnDivideChips;
		PokerEventHandler.PokerRoomEndRoundEvent += OnEndRound;
	}

	void OnDestroy()
	{
		PokerEventHandler.PokerRoomStartEvent -= OnStart;
		PokerEventHandler.PokerRoomNewRoundEvent -= OnNewRound;
		PokerEventHandler.PokerRoomDealPlayerCards -= OnDealPlayerCards;
		PokerEventHandler.PokerRoomDealTableCards -= OnDealTableCards;
		PokerEventHandler.PokerRoomWaitingForDecisionEvent -= OnWaitingForDecision;
		PokerEventHandler.PokerRoomPlayerBettingActionEvent -= OnBettingAction;
		PokerEventHandler.PokerRoomDivideChipsEvent -= OnDivideChips;
		PokerEventHandler.PokerRoomEndRoundEvent -= OnEndRound;
	}

	private void OnStart(PokerGameData _gameData, PokerMemory _pokerMemory, bool _startedFromSaveData)
	{
		mGameData = _gameData;
		spotLights.Init(_gameData.tableSize);
		mBets = (_gameData.tableSize == 8) ? bets8 : bets5;
		decisionInterface.Close();
		OnNewRound(_gameData);
		UpdateRanking();
	}

	private void OnNewRound(PokerGameData _gameData)
	{
		HideBets();
		skipButton.gameObject.SetActive(false);
	}

	private void OnDealPlayerCards(PokerPlayerInfo _playerInfo, List<CardInfo> _cards, int _playerCount)
	{
		for (int i = 0; i < _cards.Count; i++)
		{
			pokerTween.TweenCard(pot.anchoredPosition, Seat(_playerInfo), 0.1f * _playerCount + 0.8f * i);
		}
	}

	private void OnDealTableCards(PokerGameData _gameData, List<CardInfo> _cards, PokerPlayerInfo _user)
	{
		HideBets();
	}

	/// <summary>
	/// Lights the seat whose turn it is; the decision panel is open only on the user's turn.
	/// </summary>
	private void OnWaitingForDecision(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip)
	{
		spotLights.HideAllSpots();
		spotLights.ShowSpot(_playerInfo.SeatIndex);
		if (_playerInfo.IsHuman)
			decisionInterface.Open(_playerInfo, _gameData);
		else
			decisionInterface.Close();
	}

	/// <summary>
	/// The chips of a bet fly from the seat toward the pot and the seat's label shows its bet in
	/// this round. The user's decision closes the panel; a user who folds may skip the rest of the
	/// hand.
	/// </summary>
	private void OnBettingAction(PokerPlayerInfo _playerInfo, long _currentTotalChipsInPot, bool _skip)
	{
		if (_playerInfo.LastBet > 0 && !_skip)
			pokerTween.TweenChips(_playerInfo.LastBet, Seat(_playerInfo), pot.anchoredPosition, 0f, 0.5f, null, _playerInfo, _playerInfo.LastBet, _playerInfo.LastAction);

		BetImage bet = mBets[_playerInfo.SeatIndex];
		bet.gameObject.SetActive(_playerInfo.RoundBet > 0);
		bet.Init(_playerInfo.RoundBet);

		if (_playerInfo.IsHuman)
		{
			decisionInterface.Close();
			if (_playerInfo.Folded)
			{
				CanvasGroup canvasGroup = skipButton.GetComponent<CanvasGroup>();
				skipButton.gameObject.SetActive(true);
				canvasGroup.alpha = 0;
				canvasGroup.DOFade(1, 0.3f);
			}
		}
	}

	/// <summary>
	/// Each pot flies to its winners, and the players who showed down fill the rows of the last
	/// hand, the most chips won first.
	/// </summary>
	private void OnDivideChips(List<PokerPotInfo> _pots)
	{
		HideBets();
		spotLights.HideAllSpots(0.3f);
		Dictionary<int, long> chipsWon = new Dictionary<int, long>();
		foreach (PokerPotInfo pot in _pots)
		{
			foreach (PokerHandInfo winner in pot.Winners)
			{
				long chips = pot.PotAmount / pot.Winners.Count;
				Vector2 from = this.pot.anchoredPosition, to = Seat(winner.PlayerInfo);
				pokerTween.TweenChipsOverPath(chips, new Vector3[] { from, (from + to) / 2 + Vector2.up * 100, to }, 0f, 0.5f);
				chipsWon[winner.PlayerInfo.PlayerId] = ChipsWon(chipsWon, winner.PlayerInfo) + chips;
			}
		}

		List<PokerPlayerInfo> shownDown = _pots.SelectMany(p => p.EligiblePlayers).GroupBy(p => p.PlayerId).Select(p => p.First()).ToList();
		if (shownDown.Count < 2)
			shownDown.Clear();
		shownDown = shownDown.OrderByDescending(p => ChipsWon(chipsWon, p)).ThenByDescending(p => p.LastHandResult.HandValue).ToList();
		for (int i = 0; i < lastHandResults.Length; i++)
		{
			lastHandResults[i].gameObject.SetActive(i < shownDown.Count);
			if (i >= shownDown.Count)
				continue;
			PokerPlayerInfo player = shownDown[i];
			LastHandResultData data = new LastHandResultData { playerID = player.PlayerId, playerName = player.Name, handCards = player.HandCards, handValue = (HandValue)player.LastHandResult.HandValue, chipsWon = ChipsWon(chipsWon, player) };
			data.winningCards = player.LastHandResult.CardsForResult.Concat(player.LastHandResult.SideCards).ToList();
			lastHandResults[i].SetResultInfo(data, mGameData);
			lastHandResults[i].SetLineActive(i < shownDown.Count - 1);
		}
	}

	private long ChipsWon(Dictionary<int, long> _chipsWon, PokerPlayerInfo _playerInfo)
	{
		return _chipsWon.ContainsKey(_playerInfo.PlayerId) ? _chipsWon[_playerInfo.PlayerId] : 0;
	}

	private void OnEndRound(PokerGameData _gameData)
	{
		UpdateRanking();
	}

	/// <summary>
	/// One entry per player of the match, by live stack; busted players below, the last busted
	/// first.
	/// </summary>
	private void UpdateRanking()
	{
		List<PokerPlayerInfo> players = mGameData.TotalPlayers.OrderByDescending(p => p.Stack > 0).ThenByDescending(p => p.Stack).ThenByDescending(p => p.LastRoundPlayed).ToList();
		for (int i = 0; i < players.Count; i++)
		{
			if (mRankingEntries.Count <= i)
				mRankingEntries.Add(Instantiate(rankingEntryPrefab, rankingList));
			PokerRankingEntry entry = mRankingEntries[i];
			if (players[i].Stack > 0)
				entry.SetEntry(players[i], i + 1);
			else
				entry.SetInactive(players[i], i + 1);
			entry.canvasGroup.DOFade(entry.targetAlpha, 0.3f);
		}
	}

	private void HideBets()
	{
		for (int i = 0; i < mBets.Length; i++)
		{
			mBets[i].gameObject.SetActive(false);
		}
	}

	private Vector2 Seat(PokerPlayerInfo _playerInfo)
	{
		return mBets[_playerInfo.SeatIndex].GetComponent<RectTransform>().anchoredPosition;
	}
}
