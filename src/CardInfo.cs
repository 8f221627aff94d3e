using System;

public enum CardSuit { Clubs, Diamonds, Hearts, Spades }

/// <summary>
/// One playing card; Value runs from 2 to 14 (the ace).
/// </summary>
[Serializable]
public class CardInfo
{
	public CardSuit Suit;
	public int Value;
}
