using System;
using System.Collections.Generic;

/// <summary>
/// One player's result of the last hand, shown in a LastHandResult row; playerID 0 is the user.
/// </summary>
[Serializable]
public class LastHandResultData
{
	public int playerID;
	public string playerName;
	public List<CardInfo> handCards = new List<CardInfo>();
	public List<CardInfo> winningCards = new List<CardInfo>();
	public HandValue handValue;
	public long chipsWon;
}
