/*
 * Fills the shop button's message with text for an update, an added offer or a remove-ads prompt.
 * Clicking it opens the shop on its chips tab, and opening any menu closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonMessage : ButtonMessage
{
	public Button shopChipButton;

	private void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable means only a visible message
		// reacts to menus opening.
		BaseMenu.OnMenuOpened += Close;
	}

	private void OnDisable()
	{
		BaseMenu.OnMenuOpened -= Close;
	}

	public void Show(ShopButtonMessageType type, int increasePercentage = 0)
	{
		// The base Show runs first and the texts are filled in afterwards.
		Show();
		switch (type)
		{
		case ShopButtonMessageType.SHOP_UPDATE:
			_titleText.text = LanguageManager.GetText("SHOP_UPDATED");
			// Puts the number in place of the "{percentage}" placeholder; e.g. 15 gives "15" in
			// the text.
			_messageText.text = LanguageManager.GetText("SHOP_UPDATED_MESSAGE").Replace("{percentage}", increasePercentage.ToString());
			break;
		case ShopButtonMessageType.OFFER_ADDED:
			_titleText.text = LanguageManager.GetText("OFFER_ADDED");
			_messageText.text = LanguageManager.GetText("OFFER_ADDED_MESSAGE");
			break;
		case ShopButtonMessageType.REMOVE_ADS:
			_titleText.text = LanguageManager.GetText("REMOVE_ADS");
			_messageText.text = LanguageManager.GetText("REMOVE_ADS_MESSAGE");
			break;
		}
	}

	private void Close(string obj)
	{
		base.gameObject.SetActive(false);
	}

	public override void OnClick()
	{
		base.OnClick();
		// Opens the chips tab, passing "ShopButtonMessage" as the source, then hides the message.
		MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "ShopButtonMessage");
		Hide(true);
	}
}
