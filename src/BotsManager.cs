using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the computer players. Asked for a decision, a bot thinks a moment (none when the round is
/// skipped), then picks one of its available actions from its hand strength and PlayerType: loose
/// players call with weaker hands than tight ones, aggressive players bet and raise with weaker
/// hands than passive ones.
/// </summary>
public class BotsManager : MonoBehaviour
{
	private PokerHandData mHandData = new PokerHandData();

	void Awake() {
		PokerEventHandler.PokerRoomWaitingForDecisionEvent += handleWaitingForDecision;
	}

	void OnDestroy() {
		PokerEventHandler.PokerRoomWaitingForDecisionEvent -= handleWaitingForDecision;
	}

	private void handleWaitingForDecision(PokerPlayerInfo _playerInfo, float _decisionTime, PokerGameData _gameData, bool _skip) {
		if (!_playerInfo.IsHuman) {
			StartCoroutine(decide(_playerInfo, _gameData, _skip ? 0f : UnityEngine.Random.Range(0.5f, 1.5f) / PokerController.Instance.GetSpeed()));
		}
	}

	IEnumerator decide(PokerPlayerInfo _playerInfo, PokerGameData _gameData, float _thinkTime) {
		yield return new WaitForSeconds(_thinkTime);
		// The decision timer may have folded the player meanwhile.
		if (_playerInfo.LastAction != PokerAction.NONE) {
			yield break;
		}

		// Strength grows a third per hand value, plus the player's own two cards (ace-king 27/28),
		// with a little chance: 7-2 before the flop is about 0.1, two aces 0.67, trips 1 or more.
		PokerHandInfo hand = mHandData.GetHandValue(_gameData.TableCards, _playerInfo.HandCards);
		float strength = (hand.HandValue + (_playerInfo.HandCards[0].Value + _playerInfo.HandCards[1].Value) / 28f) / 3f + UnityEngine.Random.Range(-0.1f, 0.1f);
		bool loose = _playerInfo.PlayerType == PlayerTypes.loose_a || _playerInfo.PlayerType == PlayerTypes.loose_p;
		bool aggressive = _playerInfo.PlayerType == PlayerTypes.loose_a || _playerInfo.PlayerType == PlayerTypes.thight_a;
		long toCall = _gameData.CurrentHighestTotalBet - _playerInfo.TotalBet;
		// A call costing a larger share of the stack needs a stronger hand.
		float callStrength = (loose ? 0.1f : 0.25f) + 0.5f * toCall / _playerInfo.Stack;
		float raiseStrength = aggressive ? 0.4f : 0.6f;

		List<PokerAction> actions = _playerInfo.AvailableActions;
		PokerAction action = PokerAction.FOLD;
		long amount = 0;
		if (strength >= raiseStrength && (actions.Contains(PokerAction.BET) || actions.Contains(PokerAction.RAISE))) {
			// The call plus half the pot or more, at least the minimal bet; the engine makes a bet
			// of the whole stack or more all-in.
			action = actions.Contains(PokerAction.BET) ? PokerAction.BET : PokerAction.RAISE;
			amount = Math.Max(_gameData.MinimalBet, toCall + (long)(_gameData.CurrentTotalChipsInPot * (strength - raiseStrength + 0.5f)));
		} else if (actions.Contains(PokerAction.CHECK)) {
			action = PokerAction.CHECK;
		} else if (strength >= callStrength) {
			action = actions.Contains(PokerAction.CALL) ? PokerAction.CALL : PokerAction.ALLIN;
		}
		PokerEventHandler.PokerDecision(_playerInfo.PlayerId, action, amount);
	}
}
