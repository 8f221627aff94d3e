using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A match in play as saved: the table, the memory of the players' actions and the spot.
/// </summary>
[Serializable]
public class TournamentSaveData
{
	public PokerGameData gameData;
	public PokerMemory pokerMemory;
	public string spotId;
	public SpotType spotType;
	public ClusterID clusterId;
	public MatchInfo matchInfo;
}

/// <summary>
/// Keeps the match in play through SaveAndLoadProxy at every phase that the engine saves, and
/// forgets it when the match ends, so that the next launch resumes it.
/// </summary>
public class TournamentManager : Singleton<TournamentManager>
{
	private const string SAVE_KEY = "SavedTournament";

	void Awake()
	{
		PokerEventHandler.SaveGameEvent += OnSaveGame;
		PokerEventHandler.PokerRoomEndGameEvent += OnEndGame;
	}

	void OnDestroy()
	{
		PokerEventHandler.SaveGameEvent -= OnSaveGame;
		PokerEventHandler.PokerRoomEndGameEvent -= OnEndGame;
	}

	private void OnSaveGame(PokerGameData gameData, PokerMemory pokerMemory)
	{
		Spot spot = MatchManager.Instance.CurrentSpot;
		TournamentSaveData saveData = new TournamentSaveData { gameData = gameData, pokerMemory = pokerMemory, spotId = spot.spotId, spotType = spot.spotType, clusterId = spot.clusterId, matchInfo = spot.matchInfo };
		SaveAndLoadProxy.Instance.Save(SAVE_KEY, JsonUtility.ToJson(saveData));
	}

	private void OnEndGame(List<PokerPlayerInfo> rankings, bool leftTable)
	{
		SaveAndLoadProxy.Instance.Delete(SAVE_KEY);
	}

	/// <summary>
	/// With a saved match: sets its spot, loads the Poker scene and resumes the match there, and
	/// answers true. Without one: false.
	/// </summary>
	public bool StartSavedTournament()
	{
		if (!SaveAndLoadProxy.Instance.HasKey(SAVE_KEY))
			return false;

		TournamentSaveData saveData = JsonUtility.FromJson<TournamentSaveData>(SaveAndLoadProxy.Instance.Load(SAVE_KEY));
		Spot spot = new GameObject(saveData.spotId).AddComponent<Spot>();
		spot.spotId = saveData.spotId;
		spot.spotType = saveData.spotType;
		spot.clusterId = saveData.clusterId;
		spot.matchInfo = saveData.matchInfo;

		MatchManager.Instance.LoadPoker(spot, () =>
		{
			if (GameEvents.OnSaveDataFound != null)
				GameEvents.OnSaveDataFound();
			PokerController.Instance.StartPoker(saveData.gameData, saveData.pokerMemory);
		});
		return true;
	}
}
