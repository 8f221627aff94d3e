using System;
using UnityEngine;

public enum SpotType { Normal, MainSpot, NotoriousSpot, DailyChallengeSpot }

public enum SpotState { LOCKED, UNLOCKED }

/// <summary>
/// What the game keeps of a spot between sessions.
/// </summary>
[Serializable]
public class SpotData
{
	/// <summary>
	/// Best rewarded place reached at this spot; 0 until there is one.
	/// </summary>
	public int finishedAtPosition;
}

/// <summary>
/// A place on the world map with its match. Its data is saved under "Spot_" + spotId.
/// </summary>
public class Spot : MonoBehaviour
{
	public string spotId;
	public SpotType spotType;
	public ClusterID clusterId;
	public SpotState state;
	public MatchInfo matchInfo;

	private SpotData _data;

	public SpotData data
	{
		get
		{
			if (_data == null)
				_data = JsonUtility.FromJson<SpotData>(SaveAndLoadProxy.Instance.Load("Spot_" + spotId)) ?? new SpotData();
			return _data;
		}
	}

	public void SaveData()
	{
		SaveAndLoadProxy.Instance.Save("Spot_" + spotId, JsonUtility.ToJson(data));
	}

	/// <summary>
	/// A tap on the spot: enters its match.
	/// </summary>
	public void ClickedSpot()
	{
		MatchManager.Instance.StartMatch(this);
	}

	/// <summary>
	/// A tap on the spot's trophy.
	/// </summary>
	public void ClickedTrophy()
	{
		if (MapEvents.OnClickedTrophy != null)
			MapEvents.OnClickedTrophy(this);
	}
}
