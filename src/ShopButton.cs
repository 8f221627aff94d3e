/*
 * Shows a remove-ads message on the shop button at the first card deal after an interstitial whose
 * shown count is a perfect square, and a shop-update message whenever the shop updates.
 * Subscriptions made in Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopButton : MonoBehaviour
{
	public ShopButtonMessage shopButtonMessage;

	private bool _showRemoveAddsMessageOnPokerStart;

	private void Start()
	{
		ShopManager.OnShopUpdated += OnShopUpdated;
		AdManager.OnInterstitialFinished += OnInterstitialFinished;
		PokerEventHandler.PokerRoomDealPlayerCards += PokerRoomDealPlayerCards;
	}

	private void OnDestroy()
	{
		ShopManager.OnShopUpdated -= OnShopUpdated;
		AdManager.OnInterstitialFinished -= OnInterstitialFinished;
		PokerEventHandler.PokerRoomDealPlayerCards -= PokerRoomDealPlayerCards;
	}

	private void PokerRoomDealPlayerCards(PokerPlayerInfo arg1, List<CardInfo> arg2, int arg3)
	{
		if (_showRemoveAddsMessageOnPokerStart)
		{
			_showRemoveAddsMessageOnPokerStart = false;
			shopButtonMessage.Show(ShopButtonMessageType.REMOVE_ADS);
		}
	}

	private void OnInterstitialFinished(bool showedAd)
	{
		// Cleared on every finished interstitial, so the flag only survives until the next one; it
		// is set again only if an ad showed and the count is a perfect square.
		_showRemoveAddsMessageOnPokerStart = false;
		if (showedAd && IsPerfectSquare(Singleton<AdManager>.Instance.InterstitialShownCount))
		{
			_showRemoveAddsMessageOnPokerStart = true;
		}
	}

	private bool IsPerfectSquare(int numberToCheck)
	{
		// A square root with no fractional part: 9 gives 3 and passes, 10 gives about 3.16 and
		// fails.
		return Mathf.Sqrt(numberToCheck) % 1f == 0f;
	}

	private void OnShopUpdated(int rewardIncreasePercentage)
	{
		shopButtonMessage.Show(ShopButtonMessageType.SHOP_UPDATE, rewardIncreasePercentage);
	}
}
