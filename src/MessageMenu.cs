using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup that shows the title and the message that the caller passes: Show(title, message). Its
/// close button calls Hide.
/// </summary>
public class MessageMenu : BaseMenu
{
	public Text titleText;
	public Text messageText;

	public override void Show(params object[] args)
	{
		base.Show(args);
		titleText.text = (string)args[0];
		messageText.text = (string)args[1];
	}
}
