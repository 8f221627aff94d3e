using UnityEngine;
using UnityEngine.UI;
public class RedeemButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Clicked()
    {
        // Opens the coupon menu with the localised redeem title.
        MenuManager.Instance.Show<CouponMenu>(LanguageManager.GetText("REDEEM_TITLE"));
    }
}
