/*
 * While enabled, scales the object to 1.25 and back every 0.4 seconds in an endless sine yoyo.
 */
using DG.Tweening;
using UnityEngine;

public class Pulse : MonoBehaviour {

    void OnEnable()
    {
        transform.DOScale(1.25f, 0.4f).SetLoops(-1, LoopType.Yoyo).
                                       SetEase(Ease.InOutSine).
                                       SetId("LoopPulse" + this.GetInstanceID());
    }

    void OnDisable()
    {
        // The id includes the instance id, so only this component's pulse is killed before scale
        // resets.
        DOTween.Kill("LoopPulse" + this.GetInstanceID());
        transform.localScale = Vector3.one;
    }

}
