/*
 * Shows a discount popup in one of two forms and keeps its countdown current while open. Show
 * picks the remote sprite or the local percentage panel from its arguments and subscribes to
 * TimeManager updates, each of which rewrites the timer from ScheduledDiscountManager. Hide
 * removes that subscription, and both buttons close through Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScheduledDiscountMenu : BaseMenu
{

    [Header("Remote Visuals")]
    [SerializeField] Image discountImage;

    [Header("Local Visuals")]
    [SerializeField] GameObject localDiscountPanel;
    [SerializeField] Text localDiscountPercentage;

    [SerializeField] Text discountTimerText;

    public override void Show(params object[] args)
    {
        base.Show();

        // Two or more arguments mean a remote image in args[1], which must be a Sprite; args[0] is
        // then unused.
        if (args.Length > 1)
        {
            discountImage.sprite = (Sprite)args[1];
            discountImage.SetNativeSize();
            discountImage.gameObject.SetActive(true);
            localDiscountPanel.SetActive(false);

            AnimateInFromCenter();
        }
        else
        {
            // With a single argument only its value is shown, e.g. 25 becomes "25%".
            localDiscountPercentage.text = args[0] + "%";
            discountImage.gameObject.SetActive(false);
            localDiscountPanel.SetActive(true);
        }

        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnTimeValueUpdated()
    {
        discountTimerText.text = UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
    }

    public override void Hide()
    {
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;

        base.Hide();
    }

    public void OnClickExit()
    {
        Hide();
    }

    public void OnClickCheckItOut()
    {
        Hide();
        // With no arguments, ShopMenu keeps its previous tab and skips its opening animation.
        MenuManager.Instance.Show<ShopMenu>();

        if (HUD.Instance != null)
            HUD.Instance.chipsButton.SetActive(true);
    }

}
