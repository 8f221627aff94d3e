/// <summary>
/// Kinds of inventory item; SPIN_TOKEN is the only one.
/// </summary>
public enum InventoryType
{
	SPIN_TOKEN
}
