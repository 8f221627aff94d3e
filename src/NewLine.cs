using DG.Tweening;
using UnityEngine;

/// <summary>
/// The marker above the first buddy tip not yet seen in the menu; Animate pops it in.
/// </summary>
public class NewLine : MonoBehaviour
{
	public void Animate()
	{
		transform.localScale = Vector3.zero;
		transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
	}
}
