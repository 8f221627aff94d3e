using System.Collections.Generic;

/// <summary>
/// Describes a players hand value
/// </summary>
public class PokerHandInfo
{
    /// <summary>
    /// Set by GetWinners after the hand is scored.
    /// </summary>
    public PokerPlayerInfo PlayerInfo;

    public int AmountPlayerGets;

    /// <summary>
    /// The result value of the hand
    /// </summary>
    public int HandValue;
    /// <summary>
    /// The cards used for the result
    /// </summary>
    public List<CardInfo> CardsForResult = new List<CardInfo>();
    /// <summary>
    /// The remaining cards not used for the result
    /// </summary>
    public List<CardInfo> SideCards = new List<CardInfo>();

    public PokerHandInfo() { }
}
