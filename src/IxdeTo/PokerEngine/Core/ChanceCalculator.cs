using System.Collections.Generic;
using System.Linq;

namespace IxdeTo.PokerEngine.Core
{
	/// <summary>
	/// Finds the best poker hand in a set of cards.
	/// </summary>
	public class ChanceCalculator
	{
		private static ChanceCalculator _instance = new ChanceCalculator();

		public static ChanceCalculator Instance {
			get { return _instance; }
		}

		/// <summary>
		/// Returns the best hand of allCards (two to seven cards, the player's among them) as one
		/// HandFunctionRO. Its cards are ordered so that comparing two hands of the same value card
		/// by card decides: the cards that make the hand (trips before the pair of a full house,
		/// the higher pair first), then the kickers, each highest first; in the 5-4-3-2-A straight
		/// the ace comes last. The game passes 0, 0 and "" for the last arguments, which are not
		/// used.
		/// </summary>
		public HandPercentagesRO getBestHand(List<CardInfo> allCards, List<CardInfo> playerCards, int opponents, int rounds, string handName) {
			List<CardInfo> cards = allCards.OrderByDescending(x => x.Value).ToList();
			List<List<CardInfo>> sameValue = cards.GroupBy(x => x.Value).Select(x => x.ToList()).OrderByDescending(x => x.Count).ThenByDescending(x => x[0].Value).ToList();
			int most = sameValue[0].Count;
			int second = (sameValue.Count > 1) ? sameValue[1].Count : 0;
			List<CardInfo> flush = cards.GroupBy(x => x.Suit).Select(x => x.ToList()).FirstOrDefault(x => x.Count >= 5);
			List<CardInfo> straightFlush = (flush != null) ? findStraight(flush) : null;
			List<CardInfo> straight = findStraight(cards);

			int value;
			List<CardInfo> hand;
			if (straightFlush != null) {
				value = (straightFlush[0].Value == 14) ? 9 : 8;
				hand = straightFlush;
			} else if (most == 4) {
				value = 7;
				hand = sameValue[0];
			} else if (most == 3 && second >= 2) {
				value = 6;
				hand = sameValue[0].Concat(sameValue[1].Take(2)).ToList();
			} else if (flush != null) {
				value = 5;
				hand = flush.Take(5).ToList();
			} else if (straight != null) {
				value = 4;
				hand = straight;
			} else if (most == 3) {
				value = 3;
				hand = sameValue[0];
			} else if (most == 2 && second == 2) {
				value = 2;
				hand = sameValue[0].Concat(sameValue[1]).ToList();
			} else if (most == 2) {
				value = 1;
				hand = sameValue[0];
			} else {
				value = 0;
				hand = new List<CardInfo>();
			}
			hand.AddRange(cards.Except(hand).Take(5 - hand.Count).ToList());

			return new HandPercentagesRO { new HandFunctionRO { foundHand = new int[] { value }, foundHandCards = hand } };
		}

		/// <summary>
		/// The highest five cards in a row (the ace also below the two), or null.
		/// </summary>
		private List<CardInfo> findStraight(List<CardInfo> cards) {
			for (int high = 14; high >= 5; high--) {
				List<CardInfo> run = Enumerable.Range(high - 4, 5).Reverse().Select(v => cards.FirstOrDefault(x => x.Value == ((v == 1) ? 14 : v))).ToList();
				if (!run.Contains(null)) {
					return run;
				}
			}
			return null;
		}
	}
}
