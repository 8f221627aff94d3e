using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coupon popup: shows the title that the caller passes, Show(title). Its close button calls
/// Hide.
/// </summary>
public class CouponMenu : BaseMenu
{
	public Text titleText;

	public override void Show(params object[] args)
	{
		base.Show(args);
		titleText.text = (string)args[0];
	}
}
