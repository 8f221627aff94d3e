/*
 * Builds the shop each time it is shown: fills the chip and ticket slots from ShopManager, places
 * one instantiated OfferPanel per active offer among them by price, selects a tab and may animate
 * its items in. While enabled it listens for purchases and fades out the matching offer panel.
 * OnDisable unsubscribes, scrolls back to the top, clears the tab-animation flags, kills tweens
 * and destroys all offer panels, so each Show rebuilds its offers. activeTab and the two pressed
 * flags are shared by Show, the tab handlers and OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//Menu containing all consumable items of the shop
public class ShopMenu : BaseMenu
{
	public enum ShopTab
	{
		CHIPS,
		TICKETS
	}

	//Sprites for Item icons
	public List<Sprite> chipsPackImages;
	public List<Sprite> ticketsPackImages;

	//Scrollviews for both section
	public ScrollRectEx chipsScrollRect;
	public ScrollRectEx ticketsScrollRect;

	//RectTransforms for scrollviews
	public RectTransform chipsRectTransform;
	public RectTransform ticketsRectTransform;

	public Transform holderChipsProducts;
	public Transform holderTicketsProducts;

	public Text tabTicketsText;
	public Text tabChipsText;
	public Image tabLineChips;
	public Image tabLineTickets;

	public Color tabActiveColor;
	public Color tabInactiveColor;

    public Text removeAdsText;
	public Text loadingFailedText;

	[Space]
	[Header("Offer Panel")]
	public OfferPanel offerPanel;
	/// <summary>
	/// Holds the offer panels instantiated by Show, so a purchase can find its panel and OnDisable
	/// can destroy them all.
	/// </summary>
	private List<OfferPanel> _offerPanels = new List<OfferPanel>();

	//Used to prevent repeating the animation everytime we switch menu
	private bool chipsPressed = false;
	private bool ticketsPressed = false;

	/// <summary>
	/// OnDisable does not reset this, so a Show without arguments reuses the last tab; it starts as
	/// CHIPS, the enum's first value.
	/// </summary>
	private ShopTab activeTab;

	public ParticleSystem spinButtonParticles;

	/// <summary>
	/// Subscribes only while enabled; OnDisable removes the handler.
	/// </summary>
	private void OnEnable()
	{
		ShopManager.OnShopProductBought += OnShopProductBought;
	}

	/// <summary>
	/// Finds the first offer panel whose product matches the bought one on id, tickets and chips.
	/// It locks that panel's button at once so it can't be clicked again, then removes the panel
	/// after 2.5 s.
	/// </summary>
	private void OnShopProductBought(ShopProduct shopProduct)
	{
		if(_offerPanels == null)
		{
			return;
		}

		for (int i = 0; i < _offerPanels.Count; i++)
		{
			// Panels destroyed elsewhere stay in the list but compare equal to null in Unity, so
			// they are skipped.
			if (_offerPanels[i] == null || _offerPanels[i].OfferData == null || _offerPanels[i].OfferData.product == null)
			{
				continue;
			}

			ShopProduct offerProduct = _offerPanels[i].OfferData.product;
			if (shopProduct.id == offerProduct.id && shopProduct.tickets == offerProduct.tickets && shopProduct.chips == offerProduct.chips)
			{
				Button button = _offerPanels[i].GetComponent<Button>();
				if (button != null)
				{
					button.interactable = false;
				}

				if (_offerPanels[i].gameObject != null)
				{
					StartCoroutine(DestroyWithDelay(_offerPanels[i].gameObject, 2.5f));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Waits delay minus 0.5 s, then shrinks over 0.5 s, so the object is gone delay seconds after
	/// the call; with 2.5 the shrink starts at 2 s.
	/// </summary>
	private IEnumerator DestroyWithDelay(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay - 0.5f);
		if (obj != null)
		{
			obj.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).SetId("Animation").OnComplete(() =>
			{
				// The panel may already have been destroyed by DestroyAllOfferPanels during the
				// shrink.
				if (obj != null)
					GameObject.Destroy(obj);
			});
		}
	}

	public override void Show(params object[] args)
	{
		base.Show(args);

		// The remove-ads note appears only once ads are active and at least one interstitial has
		// been shown.
		if (AdManager.Instance.AreAdsActivated && AdManager.Instance.InterstitialShownCount > 0)
		{
			ShowRemoveAdsMessage(true);
		}
		else
		{
			ShowRemoveAdsMessage(false);
		}

		//Chips products
		List<ShopProduct> productList = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.CHIPS);
		if (productList != null)
		{
			// Slots are filled in reverse: the first child gets the last product and shopIndex
			// counts down. With 3 products and 5 slots that each have a ShopProductUI, children 0
			// to 2 show products 2, 1 and 0, and children 3 and 4 are hidden. Only the first
			// slot's product can gain BEST_VALUE, and only if it had NONE; every later shown
			// product loses it.
			int shopIndex = productList.Count - 1;
			bool bestValueSet = true;
			for (int i = 0; i < holderChipsProducts.childCount; i++)
			{
				var item = holderChipsProducts.GetChild(i);
				if (item.GetComponent<ShopProductUI>() != null && shopIndex >= 0)
				{
					item.gameObject.SetActive(true);
					if (bestValueSet)
					{
						if (productList[shopIndex].tag == ShopProductTag.NONE)
						{
							productList[shopIndex].tag = ShopProductTag.BEST_VALUE;
						}
					}
					else
					{
						if (productList[shopIndex].tag == ShopProductTag.BEST_VALUE)
						{
							productList[shopIndex].tag = ShopProductTag.NONE;
						}
					}
					// Pack sprites are indexed by product position, so chipsPackImages needs an
					// entry for each product; the last argument is true only for product 0.
					item.GetComponent<ShopProductUI>().UpdateInfo(productList[shopIndex], chipsPackImages[shopIndex], (shopIndex == 0) ? true : false);
				}
				else
				{
					item.gameObject.SetActive(false);
				}

				shopIndex--;
				bestValueSet = false;
			}
			// Both sections share loadingFailedText, so the tickets outcome, set afterwards,
			// decides whether it is finally visible.
			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderChipsProducts);
			loadingFailedText.gameObject.SetActive(true);
		}

		//Tickets products
		List<ShopProduct> productListTickets = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.TICKET);
		// Uses the same reverse fill and BEST_VALUE rule as the chips section.
		if (productListTickets != null)
		{
			int shopIndex = productListTickets.Count - 1;
			bool bestValueSet = true;
			for (int i = 0; i < holderTicketsProducts.childCount; i++)
			{
				var item = holderTicketsProducts.GetChild(i);
				if (item.GetComponent<ShopProductUI>() != null && shopIndex >= 0)
				{
					item.gameObject.SetActive(true);
					if (bestValueSet)
					{
						if (productListTickets[shopIndex].tag == ShopProductTag.NONE)
						{
							productListTickets[shopIndex].tag = ShopProductTag.BEST_VALUE;
						}
					}
					else
					{
						if (productListTickets[shopIndex].tag == ShopProductTag.BEST_VALUE)
						{
							productListTickets[shopIndex].tag = ShopProductTag.NONE;
						}
					}
					item.GetComponent<ShopProductUI>().UpdateInfo(productListTickets[shopIndex], ticketsPackImages[shopIndex], (shopIndex == 0) ? true : false);
				}
				else
				{
					item.gameObject.SetActive(false);
				}

				shopIndex--;
				bestValueSet = false;
			}
			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderTicketsProducts);
			loadingFailedText.gameObject.SetActive(true);
		}


		//Offer products
		if (OfferManager.Instance.Data != null && OfferManager.Instance.Data.activeOffers.Count > 0)
		{
			// Each offer is created under the menu, then moved into the chips holder for
			// SPIN_TOKEN and CHIPS offers or into the tickets holder for TICKET offers. An offer
			// with any other currency stays under the menu itself.
			for (int i = 0; i < OfferManager.Instance.Data.activeOffers.Count; i++)
			{
				GameObject offerPanelObj = GameObject.Instantiate(offerPanel.gameObject, this.transform, false);

				if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.SPIN_TOKEN)
				{
					offerPanelObj.transform.SetParent(holderChipsProducts, false);

					// The sibling index comes from matching the offer price against the same
					// product list used to fill that holder.
					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(productList, i));
				}
				else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.CHIPS)
				{
					offerPanelObj.transform.SetParent(holderChipsProducts, false);
					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(productList, i));
				}
				else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.TICKET)
				{
					offerPanelObj.transform.SetParent(holderTicketsProducts, false);
					offerPanelObj.transform.SetSiblingIndex(GetOfferIndexPlacement(productListTickets, i));
				}

				OfferPanel panel = offerPanelObj.GetComponent<OfferPanel>();
				panel.SetOfferData(OfferManager.Instance.Data.activeOffers[i]);
				panel.UseAsMenu(false);

				// Registered here so purchase handling and OnDisable can find it.
				_offerPanels.Add(panel);
			}
		}


		// args[0] must be a ShopTab and args[1] a source string. The source, not the tab, picks
		// which holder animates, and any other source animates nothing. Setting the pressed flag
		// stops the matching tab click from replaying the animation.
		if (args.Length > 0)
		{
			activeTab = (ShopTab)args[0];

			GameEvents.ShownShop((string)args[1]);

			if ((string)args[1] == "hudChip" || (string)args[1] == "dealSpinShopMenu")
			{
				StartCoroutine(Animate(holderChipsProducts));
				chipsPressed = true;
			}
			else if ((string)args[1] == "hudTicket")
			{
				StartCoroutine(Animate(holderTicketsProducts));
				ticketsPressed = true;
			}
		}


		// Applies activeTab, which keeps its earlier value when no arguments were given.
		UpdateSections();
	}

	/// <summary>
	/// The scroll views sit 100 units lower (-253 instead of -153) to leave room for the remove-ads
	/// note.
	/// </summary>
	void ShowRemoveAdsMessage(bool show)
	{
		removeAdsText.gameObject.SetActive(show);
		if (show)
		{
			chipsRectTransform.anchoredPosition = new Vector2(chipsRectTransform.anchoredPosition.x, -253f);
			ticketsRectTransform.anchoredPosition = new Vector2(ticketsRectTransform.anchoredPosition.x, -253f);
		}
		else
		{
            chipsRectTransform.anchoredPosition = new Vector2(chipsRectTransform.anchoredPosition.x, -153f);
            ticketsRectTransform.anchoredPosition = new Vector2(ticketsRectTransform.anchoredPosition.x, -153f);
        }
    }

	//Deppending on different offer price we need to choose new placement of it in shop
	private int GetOfferIndexPlacement(List<ShopProduct> _productList, int activeOfferIndex)
	{
		// Works on a reversed copy to match the last-to-first display order without changing the
		// caller's list. Without a product list the offer goes to the top.
		if (_productList == null)
		{
			return 0;
		}
		List<ShopProduct> productList = new List<ShopProduct>(_productList);
		productList.Reverse();

		// Returns the first position whose product price equals the offer's. E.g. products priced
		// [1, 2, 5] reverse to [5, 2, 1], so an offer priced 2 gets index 1. That places it just
		// before the slot showing that product, since Show fills slots in the same reversed order.
		for (int i = 0; i < productList.Count; i++)
		{
			if (productList[i].price == OfferManager.Instance.Data.activeOffers[activeOfferIndex].product.price)
			{
				return i;
			}
		}

		// With no price match, the offer also goes to the top.
		return 0;
	}

	/// <summary>
	/// Resets state so the next Show starts fresh: both lists scroll to the top, both tabs can
	/// animate again, tweens stop and all offer panels are destroyed.
	/// </summary>
	private void OnDisable()
	{
		ShopManager.OnShopProductBought -= OnShopProductBought;

		spinButtonParticles.gameObject.SetActive(false);

		chipsScrollRect.verticalNormalizedPosition = 1f;
		ticketsScrollRect.verticalNormalizedPosition = 1f;
		chipsPressed = false;
		ticketsPressed = false;

		KillTweens();
		StopCoroutine("Animate");
		StopCoroutine("DestroyWithDelay");

		DestroyAllOfferPanels();
	}

	/// <summary>
	/// Null entries come from panels already destroyed after a purchase. Clearing the list keeps
	/// the next Show from tracking stale panels.
	/// </summary>
	private void DestroyAllOfferPanels()
	{
		for (int i = 0; i < _offerPanels.Count; i++)
		{
			if (_offerPanels[i] != null)
			{
				Destroy(_offerPanels[i].gameObject);
			}
		}
		_offerPanels.Clear();
	}

	/// <summary>
	/// Used when a product list fails to load, so no slot shows stale data.
	/// </summary>
	private void HideProducts(Transform holder)
	{
		for (int i = holder.childCount - 1; i >= 0; i--)
		{
			holder.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clicks on the already active tab do nothing. The pop-in plays only if this tab's flag is
	/// clear. Clearing the other tab's flag and scroll means that going back there replays its
	/// animation from the top.
	/// </summary>
	public void OnTabChipsClicked()
	{
		if (activeTab != ShopTab.CHIPS)
		{
			activeTab = ShopTab.CHIPS;
			UpdateSections();
			HUD.Instance.SetUserInfoManual(PlayerManager.Instance.UserInfo);

			// We need the additional check to make sure the animation is not repeating.
			if (!chipsPressed)
			{
				StopCoroutine("Animate");
				KillTweens();
				StartCoroutine(Animate(holderChipsProducts));

				chipsPressed = true;
				ticketsPressed = false;
				ticketsScrollRect.verticalNormalizedPosition = 1f;
			}
		}
	}

	/// <summary>
	/// Mirrors OnTabChipsClicked for the tickets tab.
	/// </summary>
	public void OnTabTicketsClicked()
	{
		if (activeTab != ShopTab.TICKETS)
		{
			activeTab = ShopTab.TICKETS;
			UpdateSections();
			HUD.Instance.SetUserInfoManual(PlayerManager.Instance.UserInfo);

			// We need the additional check to make sure the animation is not repeating.
			if (!ticketsPressed)
			{
				StopCoroutine("Animate");
				KillTweens();
				StartCoroutine(Animate(holderTicketsProducts));

				ticketsPressed = true;
				chipsPressed = false;
				chipsScrollRect.verticalNormalizedPosition = 1f;
			}
		}
	}

	/// <summary>
	/// Snapshots the children, offer panels included, and scales them to zero. After 0.1 s it pops
	/// each to full size over 0.3 s, starting them 0.05 s apart. With 6 children the last starts at
	/// 0.35 s and the particles turn on at 0.4 s. Children destroyed in the meantime are skipped
	/// without a wait.
	/// </summary>
	private IEnumerator Animate(Transform holder)
	{
		List<Transform> tempHolder = new List<Transform>();

		for (int i = 0; i < holder.childCount; i++)
		{
			var tempChild = holder.GetChild(i);
			tempHolder.Add(tempChild);
			tempChild.localScale = Vector2.zero;
		}

		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < tempHolder.Count; i++)
		{
			if (tempHolder[i] != null)
			{
				tempHolder[i].DOScale(1, 0.3f).SetEase(Ease.OutBack).SetId("Animation");
				yield return new WaitForSeconds(0.05f);
			}
		}

		spinButtonParticles.gameObject.SetActive(true);
	}

	/// <summary>
	/// Also scrolls both lists back to the top on every call.
	/// </summary>
	private void UpdateSections()
	{
		chipsScrollRect.verticalNormalizedPosition = 1;
		ticketsScrollRect.verticalNormalizedPosition = 1;

		if (activeTab == ShopTab.CHIPS)
		{
			holderChipsProducts.gameObject.SetActive(true);
			holderTicketsProducts.gameObject.SetActive(false);
			tabLineChips.gameObject.SetActive(true);
			tabLineTickets.gameObject.SetActive(false);
			tabChipsText.color = tabActiveColor;
			tabTicketsText.color = tabInactiveColor;
		}
		else
		{
			holderChipsProducts.gameObject.SetActive(false);
			holderTicketsProducts.gameObject.SetActive(true);
			tabLineChips.gameObject.SetActive(false);
			tabLineTickets.gameObject.SetActive(true);
			tabChipsText.color = tabInactiveColor;
			tabTicketsText.color = tabActiveColor;
		}
	}

	/// <summary>
	/// Stops every tween tagged "Animation": both the item pop-ins and the shrink of bought offer
	/// panels.
	/// </summary>
	private void KillTweens()
	{
		DOTween.Kill("Animation");
	}

	public void OnClickSpinButton()
	{
		MenuManager.Instance.Show<SpinShopMenu>();
	}
}
