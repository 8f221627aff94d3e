using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a settings row with a dropdown; the subclass fills it and listens to its value.
/// </summary>
public class DropdownSettings : MonoBehaviour
{
	public Dropdown dropdown;

	/// <summary>
	/// Replaces the dropdown's options with the given items, in order.
	/// </summary>
	protected void AddItemsToDropdown(List<string> items)
	{
		dropdown.ClearOptions();
		dropdown.AddOptions(items);
	}
}
