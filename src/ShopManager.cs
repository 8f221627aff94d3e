using System;
using System.Collections;
using System.Collections.Generic;
using AppStore;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class ShopProductList
{
	public List<ShopProduct> products;
}

/// <summary>
/// The shop's products (Resources/ShopProducts) and their purchase through the app store. A paid
/// purchase gives its chips and tickets and raises OnShopProductBought; an unpaid one gives
/// nothing. The remote setting SHOP_INCREASE_PERCENTAGE adds to every product's chips and tickets,
/// and so does a running scheduled discount's percentage, until it ends; a new remote value is
/// announced once through OnShopUpdated when the world is entered.
/// </summary>
public class ShopManager : Singleton<ShopManager>
{
	public static Action<ShopProduct> OnShopProductBought;
	public static Action<int> OnShopUpdated;

	const string PRODUCTS_RESOURCE = "ShopProducts";
	const string INCREASE_KEY = "SHOP_INCREASE_PERCENTAGE";
	const string SAVE_KEY_BOUGHT_AMOUNT = "ShopProductBoughtAmount";

	List<ShopProduct> _products;
	int _increasePercentage;
	int _discountPercentage;

	void Awake()
	{
		LoadProducts();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void LoadProducts()
	{
		int.TryParse(RemoteSettings.GetString(INCREASE_KEY), out _increasePercentage);
		TextAsset data = Resources.Load<TextAsset>(PRODUCTS_RESOURCE);
		_products = (data == null) ? null : JsonUtility.FromJson<ShopProductList>(data.text).products;
		if (_products == null)
			return;

		foreach (ShopProduct product in _products)
		{
			product.currencyType = (product.tickets > 0) ? ShopProductCurrencyType.TICKET : ShopProductCurrencyType.CHIPS;
			product.chips = product.chips * (100 + _increasePercentage + _discountPercentage) / 100;
			product.tickets = product.tickets * (100 + _increasePercentage + _discountPercentage) / 100;
			Store.AddProduct(product.id, product.price);
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == SceneNames.WORLD_SCENE)
			StartCoroutine(CheckShopUpdate());
	}

	IEnumerator CheckShopUpdate()
	{
		// One frame later, so that the world's shop button has started and listens.
		yield return null;

		LoadProducts();
		if (_increasePercentage != SaveAndLoadProxy.Instance.LoadInt(INCREASE_KEY, 0))
		{
			SaveAndLoadProxy.Instance.SaveInt(INCREASE_KEY, _increasePercentage);
			if (_increasePercentage > 0 && OnShopUpdated != null)
				OnShopUpdated(_increasePercentage);
		}
	}

	/// <summary>
	/// The first count products of that currency, cheapest first; null when loading failed.
	/// </summary>
	public List<ShopProduct> GetProductList(int count, ShopProductCurrencyType currencyType)
	{
		// A scheduled discount that started or ended since the last load changes the products.
		int discountPercentage = ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0 ? ScheduledDiscountManager.Instance.GetDiscountPercentage : 0;
		if (discountPercentage != _discountPercentage)
		{
			_discountPercentage = discountPercentage;
			LoadProducts();
		}
		if (_products == null)
			return null;

		List<ShopProduct> list = _products.FindAll(product => product.currencyType == currencyType);
		return list.GetRange(0, Mathf.Min(count, list.Count));
	}

	public int GetProductBoughtAmount()
	{
		return SaveAndLoadProxy.Instance.LoadInt(SAVE_KEY_BOUGHT_AMOUNT, 0);
	}

	/// <summary>
	/// The paying segment is the number of paid purchases, so 0 is a player who never paid.
	/// </summary>
	public int GetUserPayingSegment()
	{
		return GetProductBoughtAmount();
	}

	/// <summary>
	/// The offer's product: the shop product at minShopProductIndex (its store id and price) with
	/// its chips or tickets raised by increasePercentage. The currency is the offer's productType,
	/// else tickets for OUT_OF_TICKETS and chips for the rest; a spin-token offer gives only its
	/// productAmount of productId and is priced as a chips product.
	/// </summary>
	public ShopProduct GetOffer(OfferData offer)
	{
		ShopProductCurrencyType currencyType;
		if (!Enum.TryParse(offer.productType, out currencyType))
			currencyType = (offer.type == OfferType.OUT_OF_TICKETS) ? ShopProductCurrencyType.TICKET : ShopProductCurrencyType.CHIPS;

		bool tickets = currencyType == ShopProductCurrencyType.TICKET;
		ShopProduct basis = GetProductList(_products.Count, tickets ? ShopProductCurrencyType.TICKET : ShopProductCurrencyType.CHIPS)[offer.minShopProductIndex];
		ShopProduct product = new ShopProduct() {
			id = basis.id,
			price = basis.price,
			currencyType = currencyType,
			type = offer.type.ToString(),
			productType = offer.productType,
			productId = offer.productId,
			productAmount = offer.productAmount,
		};

		if (currencyType == ShopProductCurrencyType.CHIPS)
			product.chips = basis.chips * (100 + offer.increasePercentage) / 100;
		else if (tickets)
			product.tickets = basis.tickets * (100 + offer.increasePercentage) / 100;
		return product;
	}

	/// <summary>
	/// Sets the store's price text on the product and hands it back.
	/// </summary>
	public ShopProduct UpdatePrice(ShopProduct product)
	{
		product.priceString = Store.GetPriceString(product.id);
		return product;
	}

	public void PurchaseProduct(ShopProduct product)
	{
		Store.Purchase(product.id, paid => {
			if (!paid)
			{
				Debug.Log("ShopManager: the purchase of " + product.id + " was not paid");
				return;
			}

			if (product.chips > 0)
				PlayerManager.Instance.UserChips += product.chips;
			if (product.tickets > 0)
				PlayerManager.Instance.UserTickets += product.tickets;
			SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_BOUGHT_AMOUNT, GetProductBoughtAmount() + 1);

			if (OnShopProductBought != null)
				OnShopProductBought(product);
		});
	}
}
