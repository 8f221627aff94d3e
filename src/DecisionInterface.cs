using UnityEngine;

/// <summary>
/// The user's decision panel. chipBet is the amount the bet button sends: 0 calls or checks, more
/// bets or raises by that amount, the whole stack or more goes all-in. raiseStack is the chip
/// stack of the raise bar, shown while a bet or raise is possible.
/// </summary>
public class DecisionInterface : MonoBehaviour
{
	public long chipBet;
	public GameObject raiseStack;
}
