using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's top bar: the user's chips and tickets (kept up to date from
/// PlayerManager.OnUserInfoChanged), the shop alert badges, the close button of full-screen menus,
/// the poker ranking panel and the logo that only screenshots show. Instance is null in scenes
/// without a HUD.
/// </summary>
public class HUD : MonoBehaviour
{
	public static HUD Instance { get; private set; }

	public Text chipsText;
	public Text ticketsText;
	public GameObject chipsButton;
	public GameObject chipsAlert;
	public GameObject ticketsAlert;
	public GameObject closeButton;
	public GameObject rankingPanel;
	public Image screenshotLogoImage;

	private readonly List<BaseMenu> _fullScreenMenus = new List<BaseMenu>();

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void OnEnable()
	{
		PlayerManager.OnUserInfoChanged += SetUserInfoManual;
		if (PlayerManager.Instance != null)
			SetUserInfoManual(PlayerManager.Instance.UserInfo);
	}

	private void OnDisable()
	{
		PlayerManager.OnUserInfoChanged -= SetUserInfoManual;
	}

	public void SetUserInfoManual(UserInfo userInfo)
	{
		chipsText.text = UITools.ShortFormatNumber(userInfo.TotalChips, true);
		ticketsText.text = userInfo.TotalTickets.ToString();
	}

	public void SetAlertActive(ShopProductCurrencyType currency, bool active)
	{
		if (currency == ShopProductCurrencyType.CHIPS)
			chipsAlert.SetActive(active);
		else if (currency == ShopProductCurrencyType.TICKET)
			ticketsAlert.SetActive(active);
	}

	/// <summary>
	/// The close button shows for the full-screen menu unless that menu asks to hide it.
	/// </summary>
	public void FullScreenMenuOpened(BaseMenu menu)
	{
		_fullScreenMenus.Remove(menu);
		_fullScreenMenus.Add(menu);
		closeButton.SetActive(!menu.hideCloseButton);
	}

	public void FullScreenMenuClosed(BaseMenu menu)
	{
		_fullScreenMenus.Remove(menu);
		if (_fullScreenMenus.Count == 0)
			HideCloseButton();
		else
			closeButton.SetActive(!_fullScreenMenus[_fullScreenMenus.Count - 1].hideCloseButton);
	}

	public void HideCloseButton()
	{
		closeButton.SetActive(false);
	}

	/// <summary>
	/// The close button's tap: hides the full-screen menu opened last.
	/// </summary>
	public void CloseButtonClicked()
	{
		if (_fullScreenMenus.Count > 0)
			_fullScreenMenus[_fullScreenMenus.Count - 1].Hide();
	}

	public void PokerRankingClicked()
	{
		rankingPanel.SetActive(!rankingPanel.activeSelf);
	}
}
