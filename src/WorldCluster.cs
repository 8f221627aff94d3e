using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The regions of the world map, counted from 1.
/// </summary>
public enum ClusterID { CLUSTER_1 = 1, CLUSTER_2, CLUSTER_3, CLUSTER_4, CLUSTER_5, CLUSTER_6 }

/// <summary>
/// One region of the world map and its spots.
/// </summary>
public class WorldCluster : MonoBehaviour
{
	public ClusterID clusterId;
	public List<Spot> spots = new List<Spot>();

	/// <summary>
	/// With activeOnly, only the spots shown on the map.
	/// </summary>
	public List<Spot> GetSpots(bool activeOnly)
	{
		return activeOnly ? spots.FindAll(s => s.gameObject.activeInHierarchy) : spots;
	}
}
