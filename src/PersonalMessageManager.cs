using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a personal message in its menu (named PersonalMessageMenu): the message text and a button
/// for each action that the message carries, labelled with its text key.
/// </summary>
public class PersonalMessageManager : Singleton<PersonalMessageManager>
{
	public BaseMenu personalMessageMenu;
	public Text messageText;
	public GameObject rightButton;
	public GameObject leftButton;

	private PersonalMessageParams _message;

	public void ForceShowMessage(PersonalMessageParams message)
	{
		_message = message;
		messageText.text = LanguageManager.GetText(message.messageKey);
		SetButton(rightButton, message.rightButtonText, message.rightButton);
		SetButton(leftButton, message.leftButtonText, message.leftButton);
		personalMessageMenu.Show();
	}

	private void SetButton(GameObject button, string textKey, System.Action action)
	{
		button.SetActive(action != null);
		if (action != null)
			button.GetComponentInChildren<Text>(true).text = LanguageManager.GetText(textKey);
	}

	public void OnClickRight()
	{
		_message.rightButton();
	}

	public void OnClickLeft()
	{
		_message.leftButton();
	}

	/// <summary>
	/// A tap on the message text itself.
	/// </summary>
	public void OnClickMessage()
	{
		if (_message.messageButton != null)
			_message.messageButton();
	}

	public void OnClickClose()
	{
		personalMessageMenu.Hide();
		if (_message.closeButton != null)
			_message.closeButton();
	}
}

public enum PersonalMessageType
{
	Buddy
}
