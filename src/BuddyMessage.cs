using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One buddy tip in the buddy messages menu: Init shows the tip's text and keeps it hidden until
/// Animate pops it in.
/// </summary>
public class BuddyMessage : MonoBehaviour
{
	public Text messageText;

	public void Init(string messageKey)
	{
		messageText.text = LanguageManager.GetText(messageKey);
		transform.localScale = Vector3.zero;
	}

	public void Animate()
	{
		transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
	}
}
