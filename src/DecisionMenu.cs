using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no popup for the decision that the caller passes, Show(DecisionMenuType); it shows the
/// decision's text. Yes on RESET_PROGRESS resets the player's progress; No only hides.
/// </summary>
public class DecisionMenu : BaseMenu
{
	public Text titleText;

	private DecisionMenuType _type;

	public override void Show(params object[] args)
	{
		base.Show(args);
		_type = (DecisionMenuType)args[0];
		titleText.text = LanguageManager.GetText(_type.ToString());
	}

	public void OnClickYes()
	{
		if (_type == DecisionMenuType.RESET_PROGRESS)
		{
			PlayerManager.Instance.Reset();
			PlayerManager.Instance.SetDefaultAvatar();
		}
		Hide();
	}
}

public enum DecisionMenuType
{
	RESET_PROGRESS,
	NEW_AVATARS_INFO
}
