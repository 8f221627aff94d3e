using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's event hub. The On... delegates are raised by whoever sees the event and heard by
/// the rest; the methods report a game action (to the log, standing in for analytics) and raise
/// the delegate that belongs to it.
/// </summary>
public static class GameEvents
{
	public static Action<SettingsData> OnSettingsUpdated;
	public static Action OnEscapeClicked;
	/// <summary>Seconds the game was inactive (paused, or closed since the last run).</summary>
	public static Action<int> OnGameActivated;
	public static Action OnClusterAnimationCompleted;
	public static Action OnSaveDataFound;
	public static Action OnUserAllin;
	public static Action OnUserBustedPlayer;
	public static Action OnPlayerIsBigStackBully;
	public static Action OnPlayerIsOnFire;
	public static Action<StatusSymbolInfo> OnStatusSymbolBought;
	public static Action<HandValue> OnUserHandWon;
	public static Action<HandValue> OnUserHandDefeated;
	/// <summary>Match info, number of ranked players, the user's placement.</summary>
	public static Action<MatchInfo, int, int> OnTournamentFinished;

	public static void EscapeClicked()
	{
		Report("EscapeClicked");
		if (OnEscapeClicked != null)
			OnEscapeClicked();
	}

	public static void WinHand(List<CardInfo> cardsForResult, HandValue handValue, List<CardInfo> handCards)
	{
		Report("WinHand", handValue);
		if (OnUserHandWon != null)
			OnUserHandWon(handValue);
	}

	public static void UserBustedPlayer()
	{
		Report("UserBustedPlayer");
		if (OnUserBustedPlayer != null)
			OnUserBustedPlayer();
	}

	public static void ButtonClicked(string buttonName) { Report("ButtonClicked", buttonName); }

	public static void GameActionDone(string action) { Report("GameActionDone", action); }

	public static void ShownShop(string source) { Report("ShownShop", source); }

	public static void DealUserCards(List<CardInfo> cards) { Report("DealUserCards", cards.Count); }

	public static void Bluff4() { Report("Bluff4"); }

	public static void Bust3() { Report("Bust3"); }

	public static void BustedPlayer(int count) { Report("BustedPlayer", count); }

	public static void UserChipsChanged(long previous, long current) { Report("UserChipsChanged", previous, current); }

	public static void UserTicketsChanged(int previous, int current) { Report("UserTicketsChanged", previous, current); }

	public static void UserReputationChanged(float previous, float current) { Report("UserReputationChanged", previous, current); }

	public static void UserAvatarChanged(Sprite avatar) { Report("UserAvatarChanged", avatar != null ? avatar.name : "none"); }

	private static void Report(string action, params object[] values)
	{
		Debug.Log("GameEvents: " + action + (values.Length > 0 ? " " + string.Join(" ", values) : string.Empty));
	}
}
