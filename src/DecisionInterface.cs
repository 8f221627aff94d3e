using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The user's decision panel, open during the user's turn only. chipBet is the amount the bet
/// button sends, one of the raise bar's values: from the minimal bet or raise up to the user's
/// stack, which goes all-in. raiseStack is the chip stack of the raise bar, shown while a bet or
/// raise is possible. The call button calls or checks (all-in when the call takes the whole
/// stack), the fold button folds.
/// </summary>
public class DecisionInterface : MonoBehaviour
{
	public long chipBet;
	public GameObject raiseStack;
	public BetButton betButton;
	public Slider raiseBar;

	private RaiseValues mRaiseValues = new RaiseValues();
	private long mStack;

	public void Open(PokerPlayerInfo _playerInfo, PokerGameData _gameData)
	{
		gameObject.SetActive(true);
		mStack = _playerInfo.Stack;
		mRaiseValues.CreateSteps(_gameData.bigBlindAmount, Math.Min(_gameData.MinimalBet, mStack), mStack);
		betButton.ActivateButton(_playerInfo.AvailableActions);
		raiseBar.value = 0;
		RaiseBarChanged(raiseBar.value);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The raise bar's value changed (0 to 1).
	/// </summary>
	public void RaiseBarChanged(float _value)
	{
		chipBet = mRaiseValues.GetRaiseValue(_value);
		betButton.ShowAllIn(chipBet >= mStack);
	}

	public void CallClicked()
	{
		PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.CALL);
	}

	public void FoldClicked()
	{
		PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.FOLD);
	}
}
