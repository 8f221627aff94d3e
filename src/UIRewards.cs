/*
 * Passes chip, ticket and reputation amounts to their reward widgets, and skips reputation when
 * that widget is not assigned. While enabled it listens for MatchManager.OnMatchPlayed. It then
 * shows only a positive chip prize, with zero tickets and zero reputation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewards : MonoBehaviour
{
    public UIChipReward chipReward;
    public UITicketReward ticketReward;
    public UIReputationReward reputationReward;

    void OnEnable()
    {
        MatchManager.OnMatchPlayed += OnMatchPlayed;
    }

    void OnDisable()
    {
        MatchManager.OnMatchPlayed -= OnMatchPlayed;
    }

    // Back on the map after a match that paid a prize, the prize is shown.
    void OnMatchPlayed(object sender, MatchResultEventArgs e)
    {
        if (e.chipsPrize > 0)
            Show(e.chipsPrize, 0, 0f);
    }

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
