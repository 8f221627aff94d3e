/*
 * Shows a positive ticket count as images plus a localized label, using "TICKET" for exactly one
 * and "TICKETS" otherwise. A count of zero or less deactivates the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITicketReward : MonoBehaviour
{
    public TicketRewardImages images;
    public Text value;

    public void Show(int amount)
    {
        if (amount > 0)
        {
            gameObject.SetActive(true);
            images.Show(amount);
            if (amount == 1)
            {
                value.text = amount + " " + LanguageManager.GetText("TICKET");
            }
            else
            {
                value.text = amount + " " + LanguageManager.GetText("TICKETS");
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
