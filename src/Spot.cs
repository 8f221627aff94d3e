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
	/// <summary>
	/// Set by a finish better than the best before, until the user taps the trophy.
	/// </summary>
	public bool trophyToCollect;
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
	public GameObject trophy;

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
	/// Names the spot's label (with the ticket sprite for a ticket spot) and shows its trophy if one waits.
	/// </summary>
	public void ShowOnMap()
	{
		GetComponent<SpotText>().SetSpotName(spotId, matchInfo.buyinTickets > 0);
		trophy.SetActive(data.trophyToCollect);
	}

	/// <summary>
	/// A tap on the spot: enters its match.
	/// </summary>
	public void ClickedSpot()
	{
		MatchManager.Instance.StartMatch(this);
	}

	/// <summary>
	/// A tap on the spot's trophy collects it; without one it does nothing.
	/// </summary>
	public void ClickedTrophy()
	{
		if (!data.trophyToCollect)
			return;
		data.trophyToCollect = false;
		SaveData();
		trophy.SetActive(false);
		if (MapEvents.OnClickedTrophy != null)
			MapEvents.OnClickedTrophy(this);
	}
}
