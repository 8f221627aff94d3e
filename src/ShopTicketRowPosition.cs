/// <summary>
/// Row placement for a shop ticket: back, front or middle.
/// </summary>
public enum ShopTicketRowPosition
{
	Back,
	Front,
	Middle
}
