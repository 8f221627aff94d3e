using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map of the world scene: its clusters and their spots. Instance is null outside the
/// world scene.
/// </summary>
public class WorldManager : MonoBehaviour
{
	/// <summary>
	/// While set, spot labels are hidden.
	/// </summary>
	public static bool UserInputLocked;

	public List<WorldCluster> clusters = new List<WorldCluster>();

	private static WorldManager _instance;

	public static WorldManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		clusters.ForEach(c => c.spots.ForEach(s => s.ShowOnMap()));
	}

	public WorldCluster GetCluster(ClusterID clusterId)
	{
		return clusters.Find(c => c.clusterId == clusterId);
	}

	public Spot GetSpot(string spotId)
	{
		foreach (WorldCluster cluster in clusters)
		{
			Spot spot = cluster.spots.Find(s => s.spotId == spotId);
			if (spot != null)
				return spot;
		}
		return null;
	}

	/// <summary>
	/// The furthest cluster with an unlocked spot; the first one when none is unlocked.
	/// </summary>
	public ClusterID GetActiveCluster()
	{
		ClusterID active = ClusterID.CLUSTER_1;
		foreach (WorldCluster cluster in clusters)
		{
			if (cluster.clusterId > active && cluster.spots.Exists(s => s.state == SpotState.UNLOCKED))
				active = cluster.clusterId;
		}
		return active;
	}
}
