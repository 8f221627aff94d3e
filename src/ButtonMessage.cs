using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public enum ShopButtonMessageType
{
	SHOP_UPDATE,
	OFFER_ADDED,
	REMOVE_ADS
}

/// <summary>
/// A speech bubble beside a button: a title and a message. Subclasses fill the texts and act on a
/// tap.
/// </summary>
public class ButtonMessage : MonoBehaviour
{
	[SerializeField] protected Text _titleText;
	[SerializeField] protected Text _messageText;

	public void Show()
	{
		transform.localScale = Vector3.one;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// With animate the bubble shrinks away before it is deactivated.
	/// </summary>
	public void Hide(bool animate)
	{
		if (animate)
			transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
		else
			gameObject.SetActive(false);
	}

	public virtual void OnClick()
	{
		GameEvents.ButtonClicked(name);
	}
}
