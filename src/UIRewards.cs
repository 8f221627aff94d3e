using UnityEngine;
using UnityEngine.UI;

public class UIRewards : MonoBehaviour
{
    public UIChipReward chipReward;
    public UITicketReward ticketReward;
    public UIReputationReward reputationReward;

    /// <summary>
    /// Passes each amount to its own display; the reputation display is optional.
    /// </summary>
    public void Show(long chipAmount, int ticketAmount, float reputationAmount)
    {
        chipReward.Show(chipAmount);
        ticketReward.Show(ticketAmount);
        if (reputationReward != null)
            reputationReward.Show(reputationAmount);
    }

    void Animate()
    {
    }
}
