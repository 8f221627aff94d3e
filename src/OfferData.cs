using System;
using UnityEngine;

public enum OfferType
{
	OUT_OF_CHIPS,
	OUT_OF_TICKETS,
	START_CLUSTER_PACK,
	SCHEDULED_OFFER,
	SPIN_TOKEN,
	REMOVE_ADS
}

/// <summary>
/// One promotion: its texts and colours, how long and how often it runs, and the product that
/// ShopManager.GetOffer builds for it (minShopProductIndex picks the product it is based on).
/// </summary>
[Serializable]
public class OfferData
{
	public string id;
	public OfferType type;
	public string title;
	public string subTitle;
	public string titleKey;
	public string subTitleKey;
	public string imageUrl;
	public int duration;
	public int maxActivations;
	public int activations;
	public double expireTime;
	public int increasePercentage;
	public int minShopProductIndex;
	public string productType;
	public string productId;
	public int productAmount;
	public ShopProduct product;
	public Color titleTextColor;
	public Color subtitleTextColor;
	public Color freeTextColor;
	public Color backGradientColor;
	public Color backgroundColor;
}
