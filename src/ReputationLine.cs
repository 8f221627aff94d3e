/*
 * Moves a reputation label to a new height while its number counts from the previous value to the
 * new one. The last value and height are static, so every instance starts its tween from whatever
 * any instance last set. The RepTween setter writes the truncated value to the text on each tween
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReputationLine : MonoBehaviour
{
    private static double _lastReputationValue;
    private static float _lastReputationPosY;
    public Text reputationText;
    private RectTransform _rectTransform;

    private double _repTween;

    private RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    public void UpdateReputation(long newReputation, float newPosY, float duration)
    {
        // The left side is evaluated first, so the property fills _rectTransform before the right
        // side reads the field directly.
        RectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, _lastReputationPosY);
        RectTransform.DOAnchorPosY(newPosY, duration).SetEase(Ease.OutBack);

        RepTween = _lastReputationValue;
        // Going from 1200 to 1500 counts up over the given duration; OutBack overshoots, so the
        // text can briefly show more than 1500.
        DOTween.To(() => RepTween, x => RepTween = x, newReputation, duration).SetEase(Ease.OutBack);

        _lastReputationValue = newReputation;
        _lastReputationPosY = newPosY;
    }

    private double RepTween
    {
        get
        {
            return _repTween;
        }
        set
        {
            _repTween = value;
            reputationText.text = ((long)_repTween).ToString();
        }
    }
}
