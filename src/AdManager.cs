using System;
using Ads;
using UnityEngine.SceneManagement;

/// <summary>
/// Ads: an interstitial through the ad network each time a poker match is entered, until the
/// player pays for any purchase (kept under "AdsRemoved").
/// </summary>
public class AdManager : Singleton<AdManager>
{
	public static Action<bool> OnInterstitialFinished;

	const string SAVE_KEY_ADS_REMOVED = "AdsRemoved";

	public bool AreAdsActivated
	{
		get { return SaveAndLoadProxy.Instance.LoadInt(SAVE_KEY_ADS_REMOVED, 0) == 0; }
	}

	/// <summary>
	/// Interstitials shown in this session.
	/// </summary>
	public int InterstitialShownCount { get; private set; }

	void Awake()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		ShopManager.OnShopProductBought += OnShopProductBought;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		ShopManager.OnShopProductBought -= OnShopProductBought;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == SceneNames.POKER_SCENE && AreAdsActivated)
			AdNetwork.ShowInterstitial(OnAdFinished);
	}

	void OnAdFinished(bool showedAd)
	{
		if (showedAd)
			InterstitialShownCount++;

		if (OnInterstitialFinished != null)
			OnInterstitialFinished(showedAd);
	}

	void OnShopProductBought(ShopProduct shopProduct)
	{
		SaveAndLoadProxy.Instance.SaveInt(SAVE_KEY_ADS_REMOVED, 1);
	}
}
