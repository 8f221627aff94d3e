using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a card's face: _cardFaces holds the 52 faces by suit (CardSuit order), each from the two
/// to the ace.
/// </summary>
public class LastHandCardImage : MonoBehaviour
{
	[SerializeField] private Image _image;
	[SerializeField] private Sprite[] _cardFaces;

	public void SetCardInfo(CardSuit suit, int value) {
		_image.sprite = _cardFaces[(int)suit * 13 + value - 2];
	}
}
