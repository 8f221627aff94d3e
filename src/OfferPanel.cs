/*
 * Displays one shop offer and handles its purchase. SetOfferData fills the titles, value
 * multiplier, price, rewards and colours, and picks a downloaded image, the 3D chip and ticket
 * images or the spinner art. UseAsMenu then sizes that art for a menu or non-menu layout. While
 * enabled, the panel listens to TimeManager ticks for its countdown, to OfferMenu buy clicks to
 * start a purchase, and to ShopManager purchase results. A result that matches its product plays
 * the reward particles and raises the two static events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfferPanel : MonoBehaviour {

    [Header("Titles")]
    [SerializeField] private Text _titleText;
    [SerializeField] private Text _subTitleText;

    [Header("Images")]
    [SerializeField] private Image _backgroundImage;
    [SerializeField] private Image _backgroundGradientImage;
    [SerializeField] private Image _remoteImage;
    [SerializeField] private Image _3dChipsImage;
    [SerializeField] private Image _3dTicketsImage;
    [SerializeField] private SpinnersOfferHandler _spinnersOfferHandler;
    /// <summary>
    /// Rescaled and moved by SetBackgroundImageSize along with the other art.
    /// </summary>
    [SerializeField] private List<Image> _overlayListImages = new List<Image>();
    [SerializeField] private GameObject _spinImages;

    [Header("Info")]
    [SerializeField] private Text _timerText;
    [SerializeField] private Text _discountProcentageText;
    [SerializeField] private Text _priceText;


    [Header("Rewards")]
    [SerializeField] private OfferReward _chipReward;
    [SerializeField] private OfferReward _ticketReward;
    [SerializeField] private OfferReward _spinReward;

    [Space]
    [Header("Button")]
    [SerializeField] private Button[] _purchaseButtons;

    [Space]

    [Header("Particles")]
    [SerializeField] private MoveParticlesComp[] _rewardParticles;
    /// <summary>
    /// Element 0 is the chips holder and element 1 the tickets holder, so HandleRewardHolders needs
    /// at least two.
    /// </summary>
    [SerializeField] private GameObject[] _rewardHolders;
    [SerializeField] private GameObject _bottomLine;

    /// <summary>
    /// Static, so a downloaded image is reused by every panel and every later offer with the same
    /// image URL (_loadedRemoteImageUrl).
    /// </summary>
    private static Sprite _loadedRemoteImage;
    private static string _loadedRemoteImageUrl;

    /// <summary>
    /// Raised by OnPurchase after the wait that follows the particle launch.
    /// </summary>
    public static System.Action OnParticlesReachDestination;
    /// <summary>
    /// Raised as soon as a matching product is reported bought, before the particles start.
    /// </summary>
    public static Action OnPurchaseCompleted;

    private OfferData _offerData;
    public OfferData OfferData { get { return _offerData; } }
    /// <summary>
    /// True inside a menu: the art stays full size, the subtitle is shown and the bottom line is
    /// hidden.
    /// </summary>
    bool _useAsMenu;

    /// <summary>
    /// Subscriptions are made here and dropped in OnDisable, so only enabled panels react to ticks,
    /// buy clicks and purchases. Once an offer is set, the price is read again on each enable.
    /// </summary>
    private void OnEnable() {

        TimeManager.OnTimeValueUpdated += SetTimer;
        OfferMenu.BuyClickedAction += OnClickPurchase;

        ShopManager.OnShopProductBought += OnShopProductBought;

        SetButtonInteractable(true);

        if(_offerData != null) {
            _priceText.text = ShopManager.Instance.UpdatePrice(_offerData.product).priceString;
        }
    }

    private void OnDisable() {
        TimeManager.OnTimeValueUpdated -= SetTimer;
        OfferMenu.BuyClickedAction -= OnClickPurchase;
        ShopManager.OnShopProductBought -= OnShopProductBought;
        StopCoroutine(nameof(OnPurchase));

        // Stops a timer pulse that is still running so it does not carry on while the panel is
        // hidden.
        DG.Tweening.DOTween.Kill(_timerText, false);
        DG.Tweening.DOTween.Kill(_timerText.transform, false);
    }

    /// <summary>
    /// _offerData must be assigned first, because HandleRewardHolders reads its imageUrl and
    /// SetTimer does nothing while it is null.
    /// </summary>
    public void SetOfferData(OfferData offer) {
        _offerData = offer;

        //setup extra rewards
        HandleRewardHolders(offer.product.chips, offer.product.tickets);

        //show timer
        SetTimer();

        _titleText.text = _offerData.title.ToUpper();
        _subTitleText.text = _offerData.subTitle.ToUpper();
        // Integer division truncates the multiplier: an increasePercentage of 150 gives 250 / 100
        // = 2 and shows "2x", while 50 gives 150 / 100 = 1 and shows "1x".
        int percentage = (100 + _offerData.increasePercentage) / 100;
        _discountProcentageText.text = $"{percentage}x {LanguageManager.GetText("VALUE")}";

        // A colour with zero alpha counts as unset and falls back to opaque white.
        _titleText.color = (_offerData.titleTextColor.a != 0) ? _offerData.titleTextColor : new Color(1, 1, 1, 1);
        _subTitleText.color = (_offerData.subtitleTextColor.a != 0) ? _offerData.subtitleTextColor : new Color(1, 1, 1, 1);
        _discountProcentageText.color = (_offerData.freeTextColor.a != 0) ? _offerData.freeTextColor : new Color(1, 1, 1, 1);
        _priceText.text = ShopManager.Instance.UpdatePrice(_offerData.product).priceString;

        _chipReward.Show(_offerData.product.chips, ShopProductCurrencyType.CHIPS);
        _ticketReward.Show(_offerData.product.tickets, ShopProductCurrencyType.TICKET);
        _spinReward.Show(_offerData.productAmount, ShopProductCurrencyType.SPIN_TOKEN, _offerData.productId);
        _spinnersOfferHandler.ShowSpin(_offerData.productId);

        _backgroundGradientImage.color = _offerData.backGradientColor;
        _backgroundImage.color = _offerData.backgroundColor;
    }

    /// <summary>
    /// Uses the Button on this same GameObject; OnEnable turns it back on each time the panel is
    /// enabled.
    /// </summary>
    public void SetButtonInteractable(bool state) {
        GetComponent<Button>().interactable = state;
    }


    /// <summary>
    /// Sizes are applied at once, and ShowRemoteImage applies them again after its image step.
    /// </summary>
    public void UseAsMenu(bool useAsMenu) {
        _useAsMenu = useAsMenu;
        _subTitleText.gameObject.SetActive(useAsMenu);
        _bottomLine.gameObject.SetActive(!useAsMenu);
        SetBackgroundImageSize();
    }


    /// <summary>
    /// Outside menu mode each piece of art is shrunk and some are moved; in menu mode all return to
    /// scale 1. For example, a spinner child gets scale 0.9 at (-280, 150) outside the menu and
    /// scale 1 at (-280, 200) inside it.
    /// </summary>
    private void SetBackgroundImageSize() {
        _remoteImage.rectTransform.localScale = (!_useAsMenu) ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1, 1, 1);
        _3dChipsImage.rectTransform.localScale = (!_useAsMenu) ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1, 1, 1);
        _3dTicketsImage.rectTransform.localScale = (!_useAsMenu) ? new Vector3(0.95f, 0.95f, 1f) : new Vector3(1, 1, 1);

        for(int i = 0; i < _spinnersOfferHandler.transform.childCount; i++) {
            _spinnersOfferHandler.transform.GetChild(i).localScale = (!_useAsMenu) ? new Vector3(0.9f, 0.9f, 1f) : new Vector3(1, 1, 1);
            _spinnersOfferHandler.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = (!_useAsMenu) ? new Vector3(-280, 150) : new Vector3(-280, 200);
        }

        for(int i = 0; i < _overlayListImages.Count; i++) {
            _overlayListImages[i].rectTransform.localScale = (!_useAsMenu) ? new Vector3(0.9f, 0.9f, 1f) : new Vector3(1, 1, 1);
            _overlayListImages[i].rectTransform.GetComponent<RectTransform>().anchoredPosition = (!_useAsMenu) ? new Vector3(-25, 45) : new Vector3(-25, 65);
        }

        _spinImages.GetComponent<RectTransform>().localScale = (!_useAsMenu) ? new Vector3(0.8f, 0.8f, 1f) : new Vector3(1, 1, 1);
        _spinImages.GetComponent<RectTransform>().anchoredPosition = (!_useAsMenu) ? new Vector3(70, -85) : new Vector3(0, 0);
    }

    /// <summary>
    /// Hides every art variant and holder first, then shows only what the offer needs. A remote
    /// image replaces the 3D chip and ticket images, but the holders still follow the amounts:
    /// chips 5000, tickets 0 and no URL show the 3D chips image and holder 0, while the same offer
    /// with a URL shows holder 0 and, once it loads, the remote image. Spinner art appears only
    /// when there are no chips, no tickets and no URL.
    /// </summary>
    private void HandleRewardHolders(long chips, int tickets) {

        _3dChipsImage.gameObject.SetActive(false);
        _3dTicketsImage.gameObject.SetActive(false);
        _spinnersOfferHandler.gameObject.SetActive(false);
        _remoteImage.gameObject.SetActive(false);

        bool hasImageUrl = !string.IsNullOrEmpty(_offerData.imageUrl);

        // The download runs as a coroutine, so the remote image appears later than the rest of the
        // panel.
        if (hasImageUrl)
            StartCoroutine(ShowRemoteImage(_offerData.imageUrl));


        for(int i = 0; i < _rewardHolders.Length; i++) {
            _rewardHolders[i].SetActive(false);
        }

        if(chips > 0) {
            if (!hasImageUrl) _3dChipsImage.gameObject.SetActive(true);
            _rewardHolders[0].SetActive(true);
        }

        if (tickets > 0) {
            if (!hasImageUrl) _3dTicketsImage.gameObject.SetActive(true);
            _rewardHolders[1].SetActive(true);
        }

        if (chips == 0 && tickets == 0 && !hasImageUrl)
            _spinnersOfferHandler.gameObject.SetActive(true);
    }


    /// <summary>
    /// The image is downloaded once per address and cached. Only a fresh download fades in. On
    /// failure the panel is left without a remote image.
    /// </summary>
    IEnumerator ShowRemoteImage(string imageUrl) {
        // On a cache hit the image is shown at once, without a fade.
        if (_loadedRemoteImage != null && _loadedRemoteImageUrl == imageUrl) {
            _remoteImage.gameObject.SetActive(true);
            _remoteImage.sprite = _loadedRemoteImage;
            _remoteImage.SetNativeSize();
        } else {
            WWW www = new WWW(imageUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                _loadedRemoteImage = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0f, 0f));
                _loadedRemoteImageUrl = imageUrl;
                _remoteImage.gameObject.SetActive(true);
                _remoteImage.sprite = _loadedRemoteImage;
                _remoteImage.SetNativeSize();
                // A fresh image starts fully transparent and fades to opaque over 0.5 seconds.
                _remoteImage.color = new Color(1, 1, 1, 0);
                _remoteImage.DOFade(1f, 0.5f);
            } else {
                Debug.LogError("Could not load image, url= " + imageUrl);
            }
            // Dispose runs after both success and failure.
            www.Dispose();
        }

        // Runs in every case: cache hit, finished download or failed download.
        SetBackgroundImageSize();
    }

    /// <summary>
    /// Runs on each TimeManager tick and once from SetOfferData. Does nothing while the panel is
    /// inactive or has no offer.
    /// </summary>
    private void SetTimer() {

        if (gameObject.activeInHierarchy && _offerData != null) {

            if (Singleton<TimeManager>.Instance.RealTime <= _offerData.expireTime) {
                // Example: expireTime 1000 and RealTime 940 give 60 seconds left. At RealTime 1000
                // it shows 0, and from 1001 on the expired branch runs.
                int timeLeft = (int)_offerData.expireTime - Singleton<TimeManager>.Instance.RealTime;

                _timerText.text = UITools.FormatTimeSeconds(timeLeft);

                //animate
                _timerText.transform.localScale = Vector3.one;
                // Each tick snaps the text to full size and red, then shrinks it to 0.9 over 0.9
                // seconds and fades it to white over 0.5 seconds, giving one pulse per tick.
                _timerText.color = UITools.COLOR_RED;
                _timerText.transform.DOScale(0.9f, 0.9f);
                _timerText.DOColor(Color.white, 0.5f);

            } else {
                // Once the offer has expired the countdown stops updating and the text keeps its
                // last value. OnEnable subscribes again the next time the panel is enabled.
                TimeManager.OnTimeValueUpdated -= SetTimer;
            }
        }
    }

    /// <summary>
    /// Every enabled panel receives every purchase; only a panel whose product id, chips and
    /// tickets all match reacts.
    /// </summary>
    private void OnShopProductBought(ShopProduct shopProduct) {
        if (shopProduct.id == _offerData.product.id && shopProduct.chips == _offerData.product.chips && shopProduct.tickets == _offerData.product.tickets) {
            StartCoroutine(OnPurchase(shopProduct));

            if (OnPurchaseCompleted != null) {
                OnPurchaseCompleted();
            }
        }
    }

    /// <summary>
    /// Subscribed to OfferMenu.BuyClickedAction, so it runs for every enabled panel when that
    /// action fires.
    /// </summary>
    public void OnClickPurchase() {
        ShopManager.Instance.PurchaseProduct(_offerData.product);
    }

    /// <summary>
    /// Waits for the end of the frame, launches chip and ticket particles for non-zero amounts,
    /// then waits before announcing arrival: 0.25 seconds when productId contains "SpinToken", and
    /// 2.5 seconds otherwise, including when productId is null.
    /// </summary>
    private IEnumerator OnPurchase(ShopProduct product) {

        yield return new WaitForEndOfFrame();

        if (product.chips > 0) {
            _rewardParticles[0].MoveParticles(ParticleTarget.Chips, product.chips);
        }

        if (product.tickets > 0) {
            _rewardParticles[1].MoveParticles(ParticleTarget.Tickets, product.tickets);
        }

        if (product.productId == null) {
            yield return new WaitForSeconds(2.5f);
        } else if (product.productId.Contains("SpinToken")) {
            yield return new WaitForSeconds(0.25f);
        } else {
            yield return new WaitForSeconds(2.5f);
        }

        if (OnParticlesReachDestination != null) {
            OnParticlesReachDestination();
        }
    }
}
