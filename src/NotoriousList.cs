using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of the world's top players, or the buddy.
/// </summary>
[Serializable]
public class NotoriousPlayer
{
	public string playerName;
	public int level;
	public PlayerTypes PlayerType;
	/// <summary>
	/// Place in the list, 0 the best; the player's id at a table is 1000 plus this.
	/// </summary>
	public int notoriousListPosition;
	/// <summary>
	/// Chance in percent, per cluster from cluster 1, to join a table there.
	/// </summary>
	public int[] percentagePerCluster;
	/// <summary>
	/// The notorious spot where the user challenges this player.
	/// </summary>
	public string spotId;
	public Sprite avatar;
}

/// <summary>
/// The world's ten top players, best first, and the user's place among them: the user starts
/// below them all and takes the place of each one beaten (1st place) at the player's spot.
/// </summary>
public class NotoriousList
{
	public enum NotoriousMessageType { CHALLENGE }

	private const string SAVE_KEY = "NotoriousUserPosition";

	private static NotoriousList _instance;

	public static NotoriousList Instance
	{
		get
		{
			if (_instance == null)
				_instance = new NotoriousList();
			return _instance;
		}
	}

	private readonly List<NotoriousPlayer> _players = new List<NotoriousPlayer>();

	private NotoriousList()
	{
		Add("Victor Vance", 95, PlayerTypes.thight_a, 0, 0, 0, 0, 10, 30);
		Add("Rosa Diamante", 90, PlayerTypes.thight_a, 0, 0, 0, 5, 15, 25);
		Add("Kenji Tanaka", 85, PlayerTypes.thight_p, 0, 0, 0, 10, 20, 20);
		Add("Big Sal", 80, PlayerTypes.loose_a, 0, 0, 5, 15, 20, 15);
		Add("Nadia Frost", 75, PlayerTypes.thight_a, 0, 5, 10, 20, 15, 10);
		Add("The Count", 70, PlayerTypes.thight_p, 0, 10, 15, 20, 10, 5);
		Add("Lucky Lou", 65, PlayerTypes.loose_a, 5, 15, 20, 15, 5, 0);
		Add("Tex Holloway", 60, PlayerTypes.loose_p, 10, 20, 20, 10, 0, 0);
		Add("Jade Monroe", 55, PlayerTypes.loose_a, 20, 25, 15, 5, 0, 0);
		Add("Mad Dog Miller", 50, PlayerTypes.loose_p, 30, 20, 10, 0, 0, 0);

		MatchManager.OnMatchPlayed += OnMatchPlayed;
	}

	/// <summary>
	/// The player at the next place owns the spot "NOTORIOUS_" + (place + 1), and the avatar at
	/// Resources "Avatars/notorious_" + (place + 1).
	/// </summary>
	private void Add(string playerName, int level, PlayerTypes playerType, params int[] percentagePerCluster)
	{
		int position = _players.Count;
		_players.Add(new NotoriousPlayer
		{
			playerName = playerName,
			level = level,
			PlayerType = playerType,
			notoriousListPosition = position,
			percentagePerCluster = percentagePerCluster,
			spotId = "NOTORIOUS_" + (position + 1),
			avatar = Resources.Load<Sprite>("Avatars/notorious_" + (position + 1))
		});
	}

	private int UserPosition
	{
		get { return SaveAndLoadProxy.Instance.LoadInt(SAVE_KEY, _players.Count); }
	}

	public List<NotoriousPlayer> GetList()
	{
		return _players;
	}

	public NotoriousPlayer GetPlayer(int position)
	{
		return _players[position];
	}

	public NotoriousPlayer GetPlayer(string spotId)
	{
		return _players.Find(p => p.spotId == spotId);
	}

	public NotoriousPlayer GetPlayerAboveUser()
	{
		return _players[UserPosition - 1];
	}

	/// <summary>
	/// A player is above the user and that player's spot is unlocked on the world map.
	/// </summary>
	public bool IsChallengeAvailable()
	{
		if (UserPosition == 0)
			return false;

		Spot spot = WorldManager.Instance.GetSpot(GetPlayerAboveUser().spotId);
		return spot != null && spot.state == SpotState.UNLOCKED;
	}

	/// <summary>
	/// The text of "NOTORIOUS_" + type with {playerName} replaced.
	/// </summary>
	public string GetMessage(NotoriousMessageType type, NotoriousPlayer player)
	{
		return LanguageManager.GetText("NOTORIOUS_" + type).Replace("{playerName}", player.playerName);
	}

	private void OnMatchPlayed(object sender, MatchResultEventArgs e)
	{
		Spot spot = MatchManager.Instance.CurrentSpot;
		if (e.position != 1 || spot.spotType != SpotType.NotoriousSpot)
			return;

		int position = GetPlayer(spot.spotId).notoriousListPosition;
		if (position < UserPosition)
			SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY, position);
	}
}
