/*
 * Keeps a saved list of counted items keyed by id. Start loads the JSON stored under a fixed key
 * and subscribes to shop purchases; purchases whose product type matches the spin-token currency
 * type are added. AddItem merges into an existing entry or appends a new one. RemoveItem subtracts
 * and drops entries at zero or below. Both save the whole list at once, and Load must have run
 * first, since _inventoryData stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemNames
{
	public const string SPINTOKEN_SUPER = "superSpinToken";
	public const string SPINTOKEN_MEGA = "megaSpinToken";
	public const string SPINTOKEN_ULTRA = "ultraSpinToken";
}

[System.Serializable]
public class InventoryItem
{
	public string id;
	public string type;
	public int amount;
}

[System.Serializable]
public class InventoryData
{
	public List<InventoryItem> items = new List<InventoryItem>();
}

public class Inventory : Singleton<Inventory>
{
	#region fields

	private InventoryData _inventoryData;
	
	private string SAVE_KEY = "saveKeyInventory";

	#endregion

	#region getters

	public InventoryData InventoryData
	{
		get { return _inventoryData; }
	}

	#endregion

	#region functions

	void Start ()
	{
		Load();
		ShopManager.OnShopProductBought += OnShopProductBought;
	}

	private void OnShopProductBought(ShopProduct shopProduct)
	{
		if (IsInventoryItem(shopProduct.productType))
		{
			AddItem(shopProduct.productId, shopProduct.productType, shopProduct.productAmount);
		}
	}

	private bool IsInventoryItem(string productType)
	{
		// Null, empty and "0" product types are rejected before the currency comparison.
		if (string.IsNullOrEmpty(productType) || productType == "0")
		{
			return false;
		}
		// The comparison is against the enum member's name as a string.
		if (ShopProductCurrencyType.SPIN_TOKEN.ToString() == productType)
		{
			return true;
		}
		return false;
	}

	public InventoryItem GetItem(string id)
	{
		// Find returns the first entry with that id, or null when none matches.
		if (_inventoryData.items != null && _inventoryData.items.Count > 0)
		{
			return _inventoryData.items.Find(s => s.id == id);
		}
		return null;
	}

	public void AddItem(string id, InventoryType type, int amount)
	{
		AddItem(id, type.ToString(), amount);
	}

	public void AddItem(string id, string type, int amount)
	{
		// The type is used only when a new entry is created; an existing entry keeps its type and
		// only its amount grows, e.g. 2 plus 3 gives 5.
		InventoryItem item = GetItem(id);

		if (item == null)
		{
			InventoryItem inventoryItem = new InventoryItem
			{
				id = id,
				amount = amount,
				type = type
			};

			_inventoryData.items.Add(inventoryItem);
		}
		else
		{
			item.amount += amount;
		}

		Save();
	}

	public void RemoveItem(string id, int amount = 1)
	{
		InventoryItem item = GetItem(id);

		if (item != null)
		{
			// For example, amount 1 minus 1 gives 0, so the entry is removed. An unknown id
			// changes nothing, but the list is still saved.
			item.amount -= amount;
			if (item.amount <= 0)
			{
				_inventoryData.items.Remove(item);
				Debug.Log("RemoveItem Remove " + _inventoryData.items.Count);
			}
		}

		Save();
	}

	private void Save()
	{
		if (_inventoryData != null)
		{
			string jsonString = JsonUtility.ToJson(_inventoryData);
			SaveAndLoadProxy.Instance.Save(SAVE_KEY, jsonString);
		}
	}

	private void Load()
	{
		if (SaveAndLoadProxy.Instance.HasKey(SAVE_KEY))
		{
			string jsonString = SaveAndLoadProxy.Instance.Load(SAVE_KEY);
			// A stored empty string is treated the same as no saved data.
			if (!string.IsNullOrEmpty(jsonString))
			{
				_inventoryData = JsonUtility.FromJson<InventoryData>(jsonString);
			}
			else
			{
				_inventoryData = new InventoryData();
			}
		}
		else
		{
			_inventoryData = new InventoryData();
		}
	}

	#endregion

}
