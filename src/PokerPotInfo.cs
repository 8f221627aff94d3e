using System;
using System.Collections.Generic;

/// <summary>
/// A single pot
/// </summary>
[Serializable]
public class PokerPotInfo
{
    /// <summary>
    /// The players eligible for this pot
    /// </summary>
    public List<PokerPlayerInfo> EligiblePlayers = new List<PokerPlayerInfo>();

    /// <summary>
    /// Amound in this pot
    /// </summary>
    public long PotAmount;
    /// <summary>
    /// The amount needed to equal the pot
    /// </summary>
    public long AmountToMatch;
    /// <summary>
    /// The winner or winners
    /// </summary>
    public List<PokerHandInfo> Winners;
    /// <summary>
    /// Not set or read by any code here; callers fill it.
    /// </summary>
    public int winnersHandValue;

    public PokerPotInfo() { }
}
