/// <summary>
/// Horizontal alignment for a shop ticket: left, right or center.
/// </summary>
public enum ShopTicketAlignment
{
	Left,
	Right,
	Center
}
