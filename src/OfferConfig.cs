using System;
using System.Collections.Generic;

/// <summary>
/// The offers that are set up in code: a starter pack for each cluster, each later cluster based
/// on the next dearer shop product.
/// </summary>
public class OfferConfig
{
	const int CLUSTER_PACK_INCREASE_PERCENTAGE = 100;
	const int CLUSTER_PACK_DURATION = 3600; // 1 HOUR IN SEC
	const int MAX_SHOP_PRODUCT_INDEX = 5;

	public Dictionary<OfferType, Dictionary<ClusterID, OfferData>> offerDict = new Dictionary<OfferType, Dictionary<ClusterID, OfferData>>();

	public OfferConfig()
	{
		Dictionary<ClusterID, OfferData> clusterPacks = new Dictionary<ClusterID, OfferData>();
		foreach (ClusterID clusterId in Enum.GetValues(typeof(ClusterID)))
		{
			clusterPacks[clusterId] = new OfferData() {
				type = OfferType.START_CLUSTER_PACK,
				titleKey = "START_CLUSTER_PACK",
				subTitleKey = "START_CLUSTER_PACK_SUBTITLE",
				increasePercentage = CLUSTER_PACK_INCREASE_PERCENTAGE,
				duration = CLUSTER_PACK_DURATION,
				maxActivations = 1,
				minShopProductIndex = Math.Min(clusterPacks.Count, MAX_SHOP_PRODUCT_INDEX),
			};
		}
		offerDict[OfferType.START_CLUSTER_PACK] = clusterPacks;
	}
}
