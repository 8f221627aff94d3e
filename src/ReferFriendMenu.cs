using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The refer-a-friend popup: Show(title, subTitle, message, buttonAction, chipsReward, exception)
/// shows the texts and the chips (hidden when 0); its button hides it, pays the chips and runs buttonAction.
/// </summary>
public class ReferFriendMenu : BaseMenu
{
	public Text titleText;
	public Text subTitleText;
	public Text messageText;
	public Text chipsText;

	private System.Action _buttonAction;
	private int _chips;

	public override void Show(params object[] args)
	{
		base.Show(args);
		titleText.text = (string)args[0];
		subTitleText.text = (string)args[1];
		messageText.text = (string)args[2];
		_buttonAction = (System.Action)args[3];
		_chips = (int)args[4];
		chipsText.gameObject.SetActive(_chips > 0);
		chipsText.text = UITools.ShortFormatNumber(_chips, true);
	}

	public void OnClickButton()
	{
		Hide();
		PlayerManager.Instance.UserChips += _chips;
		if (_buttonAction != null)
			_buttonAction();
	}
}
