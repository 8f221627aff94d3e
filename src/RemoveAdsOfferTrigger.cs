/*
 * Adds a remove-ads offer to the shop after interstitial ads, with settings read from the remote
 * value stored under the offer type's name. When an ad was shown, no offer is active and the ad
 * count fits the remote interval, the offer is activated without a popup. The popup follows on the
 * next world scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Filled from the JSON remote setting whose key is the offer type's name.
/// </summary>
public class RemoveAdsOfferRemoteSetting {
	public int minShopProductIndex;
	public int increasePercentage;
	public int intervalShowAds;	
}

[RequireComponent(typeof(OfferManager))]
public class RemoveAdsOfferTrigger : MonoBehaviour {
    [SerializeField]
    OfferData _offerData;
    
    OfferManager _offerManager;

	RemoveAdsOfferRemoteSetting _remoteSetting;
	
	/// <summary>
	/// Set when the offer is added silently and cleared on every scene load, so the popup appears
	/// only if the very next scene is the world scene.
	/// </summary>
	bool _offerAddedToShopButNotShownYet;

    // Use this for initialization
    void Start()
    {
		_offerManager = GetComponent<OfferManager>();

        _offerData.title = LanguageManager.GetText(_offerData.titleKey);
        _offerData.subTitle = LanguageManager.GetText(_offerData.subTitleKey);

		// Using the type name as the id lets ShowOffer find the offer again by the same string.
		_offerData.id = _offerData.type.ToString();
		
		HandleListeners(true);
        
		GetRemoteData();
    }
	
	void OnDestroy() {
		HandleListeners(false);
	}
	
    void HandleListeners(bool add) {
        if (add) {
            AdManager.OnInterstitialFinished += OnInterstitialFinished;
            SceneManager.sceneLoaded += OnSceneLoaded;
			RemoteSettings.Updated += RemoteSettings_Updated;
        }
        else {
            AdManager.OnInterstitialFinished -= OnInterstitialFinished;
            SceneManager.sceneLoaded -= OnSceneLoaded;
			RemoteSettings.Updated -= RemoteSettings_Updated;
        }
    }
	
    void RemoteSettings_Updated() {
		GetRemoteData();
    }
    void GetRemoteData() {
		// Cleared first, so a missing or empty remote value turns the trigger off; _offerData
		// keeps its last values.
		_remoteSetting = null;
		
        string json = RemoteSettings.GetString(_offerData.type.ToString());
        if (!string.IsNullOrEmpty(json)) {
			_remoteSetting = JsonUtility.FromJson<RemoveAdsOfferRemoteSetting>(json);

            _offerData.minShopProductIndex = _remoteSetting.minShopProductIndex;
            _offerData.increasePercentage = _remoteSetting.increasePercentage;
        }
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode arg1) {
        if (scene.name == SceneNames.WORLD_SCENE && _offerAddedToShopButNotShownYet) {
            ShowOffer();
        }
        _offerAddedToShopButNotShownYet = false;
    }
    void OnInterstitialFinished(bool showedAd) {
		if (_remoteSetting == null) {
			return;
		}
        if (!showedAd) {
            return;
        }
        // IF THE USER DIDN'T CLOSE THE OFFER (TILL THE END OF THE SESSION)
        if (_offerManager.HasActiveOffer()) {
            // Any active offer, of any type, blocks this one.
            return;
        }

		// The offer fires after the 1st interstitial and every intervalShowAds after it. With an
		// interval of 3, that is after the 1st, 4th and 7th; an interval of 0 or 1 fires after each.
		if ((AdManager.Instance.InterstitialShownCount - 1) % Mathf.Max(_remoteSetting.intervalShowAds, 1) == 0) {
            CreateOfferAndAddToShop();
        }
    }
    void CreateOfferAndAddToShop() {
        _offerAddedToShopButNotShownYet = true;
        // Passing false makes ActivateOffer skip the popup; OnSceneLoaded shows it later.
        _offerManager.ActivateOffer(_offerData, false);
    }
    void ShowOffer() {
        _offerManager.ShowOfferPopup(_offerData.type.ToString());
    }
}
