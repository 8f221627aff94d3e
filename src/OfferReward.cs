/*
 * Fills one reward display from an amount and a currency type. Chips choose a picture by amount
 * threshold, tickets go to a ShopTickets display, and spin tokens choose a sprite by product id
 * and a two- or three-icon group by count. Any other currency type clears the text and the
 * tickets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfferReward : MonoBehaviour
{
    /// <summary>
    /// Parallel to amounts: images[i] is used when amounts[i] is the chosen threshold.
    /// </summary>
    [SerializeField] private List<Sprite> images;
    [SerializeField] private long[] amounts;
    [SerializeField] private Image image;
    [SerializeField] private Text text;
    [SerializeField] private ShopTickets tickets;
    [SerializeField] private Sprite[] spinSprites;
    [SerializeField] private GameObject buyTwoAmount;
    [SerializeField] private Image[] buyTwoAmountImages;
    [SerializeField] private GameObject buyThreeAmount;
    [SerializeField] private Image[] buyThreeAmountImages;

    public void Show(long amount, ShopProductCurrencyType currencyType, string productId = "")
    {
        switch (currencyType)
        {
            case ShopProductCurrencyType.CHIPS:
                text.text = UITools.ShortFormatNumber(amount, false) + " " + LanguageManager.GetText("CHIPS").ToUpper();

                // Scans from the last threshold down and takes the first one not above amount;
                // with ascending thresholds that is the largest one reached. Example: amounts {0,
                // 1000, 10000} with amount 5000 stops at i = 1 and uses images[1]. If none match,
                // the sprite is left as it was.
                for (int i = amounts.Length - 1; i >= 0; i--)
                    if (amount >= amounts[i]) {
                        image.sprite = images[i];
                        image.SetNativeSize();
                        break;
                    }
                break;
            case ShopProductCurrencyType.TICKET:
                text.text = amount + " " + LanguageManager.GetText("TICKETS").ToUpper();
                // The amount is cast to int for the ticket display.
                tickets.SetTickets((int)amount, ShopTicketAlignment.Center);
                break;
            case ShopProductCurrencyType.SPIN_TOKEN:
                // Everything is hidden first, so a zero or negative amount leaves the whole reward
                // hidden.
                this.gameObject.SetActive(false);
                buyTwoAmount.SetActive(false);
                buyThreeAmount.SetActive(false);
                if (amount > 0)
                {
                    this.gameObject.SetActive(true);
                    text.text = LanguageManager.GetText("BUY_SPINS_OFFER").Replace("{x}", (amount/amount) + string.Empty).Replace("{y}", amount + string.Empty).ToUpper();
                    Sprite cashToken = new Sprite();
                    // The three product ids map to spinSprites entries 0, 1 and 2.
                    switch (productId)
                    {
                        case "superSpinToken":
                            cashToken = spinSprites[0];
                            break;
                        case "megaSpinToken":
                            cashToken = spinSprites[1];
                            break;
                        case "ultraSpinToken":
                            cashToken = spinSprites[2];
                            break;
                    }
                                        
                    image.sprite = cashToken;

                    // An amount of two uses the two-icon group. Three and any other positive
                    // amount use the three-icon group.
                    switch (amount)
                    {
                        case 2:
                            for (int j = 0; j < buyTwoAmountImages.Length; j++)
                            {
                                buyTwoAmountImages[j].sprite = cashToken;
                            }
                            buyTwoAmount.SetActive(true);
                            break;
                        case 3:
                            for (int j = 0; j < buyThreeAmountImages.Length; j++)
                            {
                                buyThreeAmountImages[j].sprite = cashToken;
                            }
                            buyThreeAmount.SetActive(true);
                            break;
                        default:
                            for (int j = 0; j < buyThreeAmountImages.Length; j++)
                            {
                                buyThreeAmountImages[j].sprite = cashToken;
                            }
                            buyThreeAmount.SetActive(true);
                            break;
                    }
                }
                break;
            default:
                // The image is left as it was.
                text.text = string.Empty;
                tickets.ResetTickets();
                break;
        }
    }
}
