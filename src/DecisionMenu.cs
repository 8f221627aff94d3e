using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no popup for the decision that the caller passes, Show(DecisionMenuType); it shows the
/// decision's name. Its buttons call Hide.
/// </summary>
public class DecisionMenu : BaseMenu
{
	public Text titleText;

	public override void Show(params object[] args)
	{
		base.Show(args);
		titleText.text = args[0].ToString();
	}
}

public enum DecisionMenuType
{
	RESET_PROGRESS,
	NEW_AVATARS_INFO
}
