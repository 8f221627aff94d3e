using System;

/// <summary>
/// Shows one offer (Show(OfferData)) through its OfferPanel. Buy tells the shown offer panels to
/// purchase; the menu closes once a purchased reward has reached its counter.
/// </summary>
public class OfferMenu : BaseMenu
{
	public static Action BuyClickedAction;

	public OfferPanel offerPanel;

	public override void Show(params object[] args)
	{
		base.Show(args);
		offerPanel.SetOfferData((OfferData)args[0]);
		offerPanel.UseAsMenu(true);

		OfferPanel.OnParticlesReachDestination -= Hide;
		OfferPanel.OnParticlesReachDestination += Hide;
	}

	public override void Hide()
	{
		OfferPanel.OnParticlesReachDestination -= Hide;
		base.Hide();
	}

	public void OnClickBuy()
	{
		if (BuyClickedAction != null)
			BuyClickedAction();
	}
}
