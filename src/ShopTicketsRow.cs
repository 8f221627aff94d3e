/*
 * Controls one row of ticket Images: their spacing, the row's vertical offset and which tickets
 * are visible. Hidden tickets stay in the list with zero alpha, and showing a ticket sets it to
 * opaque white. SetPosition moves the parent of the first ticket, so the tickets are expected to
 * share that parent and the list must not be empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopTicketsRow
{
	// Private defaults
	float m_TicketOffset = 20f;
	
	#region Inspector Fields
	[Tooltip("Maximum amount of tickets in the row.")]
	[Range(0, 15)]
	[SerializeField]
	int m_MaxTicketsInRow	= 15;
	
	[SerializeField]
	List<Image> m_Tickets = new List<Image>();
	#endregion

	public int maxTicketsInRow { get { return m_MaxTicketsInRow; } }
	
	public void SetDefaultPositions(ShopTicketRowPosition position)
	{
		SetPosition(position);

		for (int i = 0; i < m_Tickets.Count; i++)
		{
			// Tickets are spaced 20 units apart on x; for example, index 3 sits at x = 60.
			m_Tickets[i].transform.localPosition = new Vector2(i * m_TicketOffset, 0);
			m_Tickets[i].color = new Color(1f, 1f, 1f, 0f);
		}
	}

	public void SetPosition(ShopTicketRowPosition position)
	{
		switch (position)
		{
			case ShopTicketRowPosition.Back:
				m_Tickets[0].transform.parent.localPosition = new Vector2(0, 10);
				break;

			case ShopTicketRowPosition.Front:
				m_Tickets[0].transform.parent.localPosition = new Vector2(0, -30);
				break;

			case ShopTicketRowPosition.Middle:
				m_Tickets[0].transform.parent.localPosition = Vector2.zero;
				break;
		}
	}

	public void SetTicketCount(int ticketAmount, ShopTicketAlignment alignment, bool overwriteMaxTicketsInRowToAbsoluteMax = false)
	{
		// When the flag is set, the cap becomes 15 regardless of the inspector value.
		int maxTickets = overwriteMaxTicketsInRowToAbsoluteMax ? 15 : m_MaxTicketsInRow;

		switch (alignment)
		{
			case ShopTicketAlignment.Left:
				for (int i = 0; i < (ticketAmount < maxTickets ? ticketAmount : maxTickets); i++)
				{
					m_Tickets[i].color = Color.white;
				}
				break;
			
			case ShopTicketAlignment.Right:

				// Right alignment fills from the end of the row; with a cap of 15 and 4 tickets,
				// indices 14 down to 11 are shown.
				for (int i = maxTickets - 1; i >= maxTickets - ticketAmount; i--)
				{
					m_Tickets[i].color = Color.white;
				}
				break;

			case ShopTicketAlignment.Center:

				// Center alignment uses the inspector maximum with integer division; a maximum of
				// 15 gives middle index 7.
				int middleIndex = Mathf.RoundToInt((m_MaxTicketsInRow / 2));

				if (ticketAmount > 1)
				{
					int ticketsPerSide = Mathf.RoundToInt((ticketAmount / 2));
					// Option is 1 for an odd count. Its extra ticket goes on the left. For
					// example, 5 tickets give 2 per side and option 1, so the first loop lights 7
					// and 8 and the second lights 7 down to 4, showing indices 4 to 8.
					int option = ticketAmount - (ticketsPerSide * 2);

					for (int i = middleIndex; i < Mathf.Max(middleIndex + ticketsPerSide, ticketAmount); i++)
					{
						m_Tickets[i].color = Color.white;
					}

					for (int i = middleIndex; i >= (middleIndex - ticketsPerSide > 0 ? middleIndex - (ticketsPerSide + option) : 0); i--)
					{
						m_Tickets[i].color = Color.white;
					}
				}
				else if (ticketAmount == 1)
				{
					// A single ticket lights the index just left of the middle, which is 6 for a
					// maximum of 15.
					m_Tickets[middleIndex - 1].color = Color.white;
				}
				break;
		}
	}

	public void Reset(ShopTicketRowPosition resetToPos = ShopTicketRowPosition.Middle)
	{
		SetPosition(resetToPos);

		for (int i = 0; i < m_Tickets.Count; i++)
		{
			m_Tickets[i].color = new Color(1f, 1f, 1f, 0f);
		}
	}
}
