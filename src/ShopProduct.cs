using System;

public enum ShopProductCurrencyType
{
	CHIPS,
	TICKET,
	SPIN_TOKEN
}

public enum ShopProductTag
{
	NONE,
	BEST_VALUE
}

/// <summary>
/// A product of the shop: the store id and price, and what it gives. Offer products also carry
/// the offer type name in type and, for spin tokens, the item they add to the inventory.
/// </summary>
[Serializable]
public class ShopProduct
{
	public string id;
	public float price;
	public string priceString;
	public ShopProductCurrencyType currencyType;
	public ShopProductTag tag;
	public long chips;
	public int tickets;
	public string type;
	public string productType;
	public string productId;
	public int productAmount;
}
