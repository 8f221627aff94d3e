using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
	/// <summary>
	/// A hand found in a set of cards: foundHand[0] is its value (the index of HandValue),
	/// foundHandCards the best five cards, those that make the hand first, then the kickers.
	/// </summary>
	public class HandFunctionRO
	{
		public int[] foundHand;
		public List<CardInfo> foundHandCards;
	}
}
