/*
 * Animates cards and chip stacks between UI positions using fixed pools of GameObjects. Each tween
 * waits out its delay in a coroutine, takes the first inactive pool object and moves it with
 * DOTween. On completion it deactivates the object, returning it to the pool, and then calls the
 * caller's callback with the params it was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PokerTween : MonoBehaviour {

    public List<GameObject> cards;
    public List<GameObject> chips;

    /// <summary>
    /// Every pool object starts inactive, which marks it as free for GetElement.
    /// </summary>
    private void Awake() {
        for (int i = 0; i < cards.Count; i++) {
            cards[i].SetActive(false);
        }

        for (int i = 0; i < chips.Count; i++) {
            chips[i].SetActive(false);
        }
    }

    public void TweenChips(long amount, Vector2 from, Vector2 to, float delay = 0f, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams) {
        StartCoroutine(StartChipsTween(amount, from, to, delay, duration, callback, callbackParams));
    }

    IEnumerator StartChipsTween(long amount, Vector2 from, Vector2 to, float delay = 0f, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams) {

        yield return new WaitForSeconds(delay);

        RectTransform rt = GetChips().GetComponent<RectTransform>();
        rt.anchoredPosition = from;

        // Stack value, scale and sound are applied when the tween starts, and only for a positive
        // amount. The object is already active because GetElement switched it on.
        rt.DOAnchorPos(to, duration).SetEase(Ease.Linear).OnStart(() => {
            if(amount > 0) {
                // A third callback param, when present, must be a PokerAction; an all-in plays the
                // "Allin" sound.
                PokerAction action = (callbackParams.Length > 2) ? (PokerAction)callbackParams[2] : PokerAction.NONE;

                rt.gameObject.SetActive(true);

                FicheStack stack = rt.GetComponent<FicheStack>();

                stack.SetStackValue(FichesCalculator.GetFichesStackData(amount));

                rt.localScale = new Vector3(0.6f, 0.6f, 1);

                if (action == PokerAction.ALLIN) {
                    SoundManager.Instance.PlaySound("Allin");
                } else {
                    // Random.Range with ints excludes the maximum, so this plays "Bet1" or "Bet2",
                    // with a random last argument between 0.8 and 1.1.
                    SoundManager.Instance.PlaySound("Bet"+UnityEngine.Random.Range(1, 3), 0.0f, -1, UnityEngine.Random.Range(0.8f, 1.1f));
                }
            }
        }).OnComplete(() => {
            rt.gameObject.SetActive(false);
            if (callback != null) {
                callback(callbackParams);
            }
        });
    }

    public void TweenChipsOverPath(long amount, Vector3[] path, float delay = 0f, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams) {
        StartCoroutine(StartChipsTweenPath(amount, path, delay, duration, callback, callbackParams));
    }

    /// <summary>
    /// Timing runs as the delay, then a further 0.75 seconds before the path starts, then the
    /// path's duration, then a 0.25-second shrink. With delay 0 and duration 0.5, the callback runs
    /// about 1.5 seconds after the call.
    /// </summary>
    IEnumerator StartChipsTweenPath(long amount, Vector3[] path, float delay = 0f, float duration = 0.5f, Action<object[]> callback = null, params object[] callbackParams) {

        yield return new WaitForSeconds(delay);

        RectTransform rt = GetChips().GetComponent<RectTransform>();

        if (amount > 0) {
            rt.gameObject.SetActive(true);

            FicheStack stack = rt.GetComponent<FicheStack>();

            stack.SetStackValue(FichesCalculator.GetFichesStackData(amount));

            rt.localScale = new Vector3(0.6f, 0.6f, 1);

            // The stack grows from 0.6 to 0.8 while the path tween is still waiting to start.
            rt.transform.DOScale(0.8f, 0.25f).SetEase(Ease.InOutSine);
        }

        // Moves along a Catmull-Rom curve through the given points.
        rt.DOPath(path, duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.red).SetEase(Ease.InOutSine).OnComplete(() => {
            rt.transform.DOScale(0f, 0.25f).SetEase(Ease.OutSine).OnComplete(()=> { 
                rt.gameObject.SetActive(false);
                if (callback != null) {
                    callback(callbackParams);
                }
            });
        }).SetDelay(0.75f);
    }


    public void TweenCard(Vector2 from, Vector2 to, float delay = 0f, float duration = 0.3f, Action<object[]> callback = null, params object[] callbackParams) {
        StartCoroutine(StartTween(from, to, delay, duration, callback, callbackParams));
    }

    IEnumerator StartTween(Vector2 from, Vector2 to, float delay = 0f, float duration = 0.3f, Action<object[]> callback = null, params object[] callbackParams) {

        yield return new WaitForSeconds(delay);

        RectTransform rt = GetCard().GetComponent<RectTransform>();
        rt.anchoredPosition = from;

        rt.DOAnchorPos(to, duration).SetEase(Ease.Linear).OnComplete(() => {
            rt.gameObject.SetActive(false);
            if (callback != null) {
                callback(callbackParams);
            }
        });
    }

    private GameObject GetCard() {
        return GetElement(cards);
    }

    private GameObject GetChips() {
        return GetElement(chips);
    }

    /// <summary>
    /// Activates and returns the first inactive object, which stays reserved until its tween
    /// deactivates it. When every object is in use, it logs an error and returns null.
    /// </summary>
    private GameObject GetElement(List<GameObject> imageList) {
        for (int i = 0; i < imageList.Count; i++) {
            if (!imageList[i].activeSelf) {
                imageList[i].SetActive(true);
                return imageList[i];
            }
        }


        Debug.LogError("GetElement null?");

        return null;
    }
}
