using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the status symbols by category, as set in the inspector, each with its owned state; a
/// bought symbol is kept owned across starts.
/// </summary>
public class StatusSymbolManager : Singleton<StatusSymbolManager>
{
	private const string SAVE_KEY = "StatusSymbolOwned_";

	[SerializeField]
	private List<StatusSymbolCategory> m_Categories = new List<StatusSymbolCategory>();

	public List<StatusSymbolCategory> CategoryList
	{
		get { return m_Categories; }
	}

	private void Awake()
	{
		foreach (StatusSymbolCategory category in m_Categories)
		{
			foreach (StatusSymbolInfo info in category.items)
			{
				if (SaveAndLoadProxy.Instance.HasKey(SAVE_KEY + info.id))
					info.state = StatusSymbolState.OWNED;
			}
		}
	}

	/// <summary>
	/// The buy button of a status symbol: with enough chips, pays its price and makes it owned.
	/// </summary>
	public void Buy(string id)
	{
		foreach (StatusSymbolCategory category in m_Categories)
		{
			StatusSymbolInfo info = category.items.Find(i => i.id == id);
			if (info != null && info.state == StatusSymbolState.AVAILABLE && PlayerManager.Instance.UserChips >= info.chips)
			{
				PlayerManager.Instance.UserChips -= info.chips;
				info.state = StatusSymbolState.OWNED;
				SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY + info.id, 1);
				if (GameEvents.OnStatusSymbolBought != null)
					GameEvents.OnStatusSymbolBought(info);
			}
		}
	}
}
