using System.Collections.Generic;

/// <summary>
/// How far the user is on the world map, read from the world scene's spots.
/// </summary>
public class GameProgressInfo
{
	private static readonly GameProgressInfo _instance = new GameProgressInfo();

	public static GameProgressInfo Instance
	{
		get { return _instance; }
	}

	public ClusterID ClusterID
	{
		get { return WorldManager.Instance.GetActiveCluster(); }
	}

	/// <summary>
	/// Percentage of that cluster's spots with a rewarded place.
	/// </summary>
	public int RegionProgress
	{
		get
		{
			List<Spot> spots = WorldManager.Instance.GetCluster(ClusterID).GetSpots(false);
			return spots.FindAll(s => s.data.finishedAtPosition > 0).Count * 100 / spots.Count;
		}
	}
}
