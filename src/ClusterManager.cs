using UnityEngine;

/// <summary>
/// The colours of each cluster of the world map, used on the map and at its poker tables.
/// </summary>
public class ClusterManager
{
	private enum Part { Land, Sea, Halo, Spot, Table, PokerBackground }

	/// <summary>
	/// One row per cluster, from cluster 1: land, sea, halo, spot, table, poker background.
	/// </summary>
	private static readonly string[] COLORS =
	{
		"#6BB554 #2980BF #8CD9FF #FFCC40 #21733F #12381F",
		"#D9AB61 #2199B3 #FFD98C #F27333 #8C4026 #451F14",
		"#D9EBF5 #335999 #B3E6FF #59BFF2 #264D80 #122440",
		"#9973BF #403380 #D9B3FF #F266B3 #592673 #2B1238",
		"#BF594D #4D2633 #FF9973 #FF4D40 #80191F #40080F",
		"#4D4D59 #141A33 #FFE680 #FFD94D #33333B #1A1A1C",
	};

	private static readonly ClusterManager _instance = new ClusterManager();

	public static ClusterManager Instance
	{
		get { return _instance; }
	}

	private Color GetColor(ClusterID clusterId, Part part)
	{
		Color color;
		ColorUtility.TryParseHtmlString(COLORS[(int)clusterId - 1].Split(' ')[(int)part], out color);
		return color;
	}

	public Color GetLandColorOfCluster(ClusterID clusterId) { return GetColor(clusterId, Part.Land); }
	public Color GetSeaColorOfClusterId(ClusterID clusterId) { return GetColor(clusterId, Part.Sea); }
	public Color GetHaloColorOfClusterId(ClusterID clusterId) { return GetColor(clusterId, Part.Halo); }
	public Color GetSpotColorOfClusterId(ClusterID clusterId) { return GetColor(clusterId, Part.Spot); }
	public Color GetTableColorOfClusterId(ClusterID clusterId) { return GetColor(clusterId, Part.Table); }
	public Color GetPokerBackgroundColorOfClusterId(ClusterID clusterId) { return GetColor(clusterId, Part.PokerBackground); }
}
