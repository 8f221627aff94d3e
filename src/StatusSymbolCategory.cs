using System.Collections.Generic;

/// <summary>
/// A group of status symbols, listed in order.
/// </summary>
[System.Serializable]
public class StatusSymbolCategory
{
	public List<StatusSymbolInfo> items = new List<StatusSymbolInfo>();
}
