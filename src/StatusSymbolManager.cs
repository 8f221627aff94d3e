using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the status symbols by category, as set in the inspector, each with its owned state.
/// </summary>
public class StatusSymbolManager : Singleton<StatusSymbolManager>
{
	[SerializeField]
	private List<StatusSymbolCategory> m_Categories = new List<StatusSymbolCategory>();

	public List<StatusSymbolCategory> CategoryList
	{
		get { return m_Categories; }
	}
}
