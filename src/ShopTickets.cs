/*
 * Spreads a ticket count over two rows of ticket images. Both rows are first hidden at their
 * default positions. A count that fits in the back row is shown there alone, in the middle
 * position. A larger count fills the back row, and the remainder goes to the front row, capped at
 * that row's maximum. ResetTickets hides both rows again.
 */
using UnityEngine;

public class ShopTickets : MonoBehaviour
{
	[SerializeField] ShopTicketsRow m_BackRow;
	[SerializeField] ShopTicketsRow m_FrontRow;

	#region Public methods for prefab
	public void SetTickets(int ticketAmount, ShopTicketAlignment alignment)
	{
		m_BackRow.SetDefaultPositions(ShopTicketRowPosition.Back);
		m_FrontRow.SetDefaultPositions(ShopTicketRowPosition.Front);

		int count = ticketAmount;
		// For example, with a back-row maximum of 15, twenty tickets give 15 in the back row and 5
		// in the front row.
		if (ticketAmount > m_BackRow.maxTicketsInRow)
		{
			count -= m_BackRow.maxTicketsInRow;

			// Set position to back with max tickets
			m_BackRow.SetPosition(ShopTicketRowPosition.Back);
			m_BackRow.SetTicketCount(m_BackRow.maxTicketsInRow, alignment);
			
			// Set position to front with max tickets
			if (count > m_FrontRow.maxTicketsInRow)
			{
				m_FrontRow.SetTicketCount(m_FrontRow.maxTicketsInRow, alignment);
			}
			else
			{
				m_FrontRow.SetTicketCount(count, alignment);
			}
		}
		else
		{
			m_BackRow.SetPosition(ShopTicketRowPosition.Middle);
			// The single-row case raises the cap to the absolute 15 instead of the inspector
			// maximum.
			m_BackRow.SetTicketCount(count, alignment, true);
		}
	}

	public void ResetTickets()
	{
		m_BackRow.Reset(ShopTicketRowPosition.Back);
		m_FrontRow.Reset(ShopTicketRowPosition.Front);
	}
	#endregion
}
