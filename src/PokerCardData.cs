using System;
using System.Collections.Generic;

/// <summary>
/// The deck of a table; saved with PokerGameData, so a resumed game deals on from the same deck.
/// </summary>
[Serializable]
public class PokerCardData
{
	/// <summary>
	/// The cards still to deal, the next one first.
	/// </summary>
	public List<CardInfo> Deck = new List<CardInfo>();

	/// <summary>
	/// Fills the deck with the given number of full 52-card decks, shuffled; every poker type plays
	/// with full decks.
	/// </summary>
	public void ShuffleDecks(PokerType _pokerType, int _decks) {
		Deck.Clear();
		for (int i = 0; i < _decks * 52; i++) {
			Deck.Add(new CardInfo { Suit = (CardSuit)(i / 13 % 4), Value = i % 13 + 2 });
		}
		for (int i = Deck.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			CardInfo card = Deck[i];
			Deck[i] = Deck[j];
			Deck[j] = card;
		}
	}

	/// <summary>
	/// Takes the next cards off the deck.
	/// </summary>
	public List<CardInfo> GetCards(int _amount) {
		List<CardInfo> cards = Deck.GetRange(0, _amount);
		Deck.RemoveRange(0, _amount);
		return cards;
	}
}
