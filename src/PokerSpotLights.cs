/*
 * Highlights table seats. Init picks the 8-seat or 5-seat light group and hides all of its lights.
 * ShowSpot pops in one light by seat index, and HideAllSpots either switches the lights off at
 * once or fades them out.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;


public class PokerSpotLights : MonoBehaviour {

    public Transform seats8;
    public Transform seats5;

    private Transform seats;

    /// <summary>
    /// Only a size of exactly 8 selects seats8; every other size uses seats5. Init must run before
    /// the other methods, which all read seats.
    /// </summary>
    public void Init(int tableSize) {
        seats5.gameObject.SetActive(false);
        seats8.gameObject.SetActive(false);

        if (tableSize == 8) {
            seats = seats8;
        } else {
            seats = seats5;
        }

        seats.gameObject.SetActive(true);

        HideAllSpots();
    }

    public void HideAllSpots() {
        for (int i = 0; i < seats.childCount; i++) {
            seats.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades alpha to zero but leaves the lights active. ShowSpot sets alpha back to 0 before its
    /// own fade.
    /// </summary>
    public void HideAllSpots(float duration) {
        for (int i = 0; i < seats.childCount; i++) {
            seats.GetChild(i).GetComponent<CanvasGroup>().DOFade(0f, duration);
        }
    }

    public void ShowSpot(int seatIndex) {

        for (int i = 0; i < seats.childCount; i++) {
            Transform seat = seats.GetChild(i);
            // Seats are matched by child name, so seat 3 needs a child named "3".
            if (seat.name == seatIndex.ToString()) {
                seat.gameObject.SetActive(true);

                var canvasGroup = seat.GetComponent<CanvasGroup>();
                canvasGroup.alpha = 0;

                canvasGroup.DOFade(1, 0.3f);

                //pop in
                // A pop-in still running is completed first, so its full scale is the target.
                seat.DOKill(true);
                Vector3 scaleTo = seat.localScale;
                // The seat starts at 80% of its scale and grows back to it.
                Vector3 scaleFrom = new Vector3(scaleTo.x, seat.localScale.y, seat.localScale.z);

                seat.localScale = scaleFrom * 0.8f;
                seat.DOScale(scaleTo, 0.2f);
            }
        }
    }
}
