using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product slot of the shop: its amount, price, picture, the best-value mark and how much more
/// it gives per price than the first product of its currency. Tapping buy purchases it.
/// </summary>
public class ShopProductUI : MonoBehaviour
{
	public Text amountText;
	public Text priceText;
	public Text moreValueText;
	public Image image;
	public GameObject bestValueTag;

	private ShopProduct _product;

	public void UpdateInfo(ShopProduct product, Sprite sprite, bool isIndex0)
	{
		_product = product;
		long amount = AmountOf(product);
		amountText.text = UITools.ShortFormatNumber(amount, false);
		priceText.text = ShopManager.Instance.UpdatePrice(product).priceString;
		image.sprite = sprite;
		bestValueTag.SetActive(product.tag == ShopProductTag.BEST_VALUE);

		// The first product is the measure, so it shows no extra value.
		moreValueText.gameObject.SetActive(!isIndex0);
		if (!isIndex0)
		{
			ShopProduct first = ShopManager.Instance.GetProductList(1, product.currencyType)[0];
			float moreValue = (amount / product.price) / (AmountOf(first) / first.price) - 1f;
			moreValueText.text = "+" + Mathf.RoundToInt(moreValue * 100f) + "%";
		}
	}

	private long AmountOf(ShopProduct product)
	{
		return (product.currencyType == ShopProductCurrencyType.TICKET) ? product.tickets : product.chips;
	}

	public void OnClickBuy()
	{
		ShopManager.Instance.PurchaseProduct(_product);
	}
}
